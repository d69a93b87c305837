using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

/// <summary>
/// Test double of an interface: answers the members named in On (by method name; out/ref values are
/// set in the argument array), every other member returns its default. Records each call.
/// </summary>
public class Fake<T> : RealProxy, IRemotingTypeInfo
{
    public readonly Dictionary<string, Func<object[], object>> On = new Dictionary<string, Func<object[], object>>();
    public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

    public Fake() : base(typeof(T)) { }

    public T Object { get { return (T)GetTransparentProxy(); } }

    public string TypeName { get { return typeof(T).FullName; } set { } }

    public bool CanCastTo(Type fromType, object o) { return true; }

    public override IMessage Invoke(IMessage msg)
    {
        IMethodCallMessage call = (IMethodCallMessage)msg;
        MethodInfo method = (MethodInfo)call.MethodBase;
        object[] args = call.Args;
        ParameterInfo[] parameters = method.GetParameters();
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType.GetElementType();
            if (args[i] == null && type != null && type.IsValueType) args[i] = Activator.CreateInstance(type);
        }
        lock (Calls) Calls.Add(new KeyValuePair<string, object[]>(method.Name, args));

        Func<object[], object> handler;
        object result;
        if (method.Name == "GetHashCode") result = GetHashCode();
        else if (method.Name == "Equals") result = ReferenceEquals(args[0], GetTransparentProxy());
        else if (On.TryGetValue(method.Name, out handler)) result = handler(args);
        else result = method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
    }
}
