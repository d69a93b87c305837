using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

// Test double of an interface, built from member-name/answer pairs: an answer is returned, or called
// if it is a Func<object[], object> (which sets out/ref values in the arguments). Other members give
// their default. Calls records every call; Arg reads the last call of a member.
public class Fake<T> : RealProxy
{
    readonly Dictionary<string, object> m_answers = new Dictionary<string, object>();
    readonly Dictionary<string, object[]> m_last = new Dictionary<string, object[]>();
    public readonly List<object[]> Calls = new List<object[]>();

    public Fake(params object[] answers) : base(typeof(T))
    {
        for (int i = 0; i < answers.Length; i += 2) m_answers[(string)answers[i]] = answers[i + 1];
    }

    public T Object { get { return (T)GetTransparentProxy(); } }

    public A Arg<A>(string member, int index = 0) { return (A)m_last[member][index]; }

    public override IMessage Invoke(IMessage msg)
    {
        IMethodCallMessage call = (IMethodCallMessage)msg;
        MethodInfo method = (MethodInfo)call.MethodBase;
        object[] args = call.Args;
        for (int i = 0; i < args.Length; i++)
        {
            Type type = method.GetParameters()[i].ParameterType.GetElementType();
            if (args[i] == null && type != null && type.IsValueType) args[i] = Activator.CreateInstance(type);
        }
        lock (Calls) { Calls.Add(args); m_last[method.Name] = args; }
        object answer, result = method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        if (m_answers.TryGetValue(method.Name, out answer)) result = answer is Func<object[], object> ? ((Func<object[], object>)answer)(args) : answer;
        return new ReturnMessage(method.ReturnType == typeof(void) ? null : result, args, args.Length, call.LogicalCallContext, call);
    }
}
