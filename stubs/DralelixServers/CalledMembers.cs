// Stand-in for the services the business model server hands its business model (the general
// services manager and the reference data store of the server's own client layer; not in the
// tree): the interface's calls go to the same-named methods of a stand-in object, so only the
// members the model calls are written; any other member is not supported.
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace DralelixServers
{
    public class CalledMembers<T> : RealProxy
    {
        private readonly object m_target;

        public CalledMembers(object target) : base(typeof(T))
        {
            m_target = target;
        }

        public T Interface
        {
            get { return (T)GetTransparentProxy(); }
        }

        public override IMessage Invoke(IMessage message)
        {
            IMethodCallMessage call = (IMethodCallMessage)message;
            Type[] parameterTypes = Array.ConvertAll(call.MethodBase.GetParameters(), parameter => parameter.ParameterType);
            MethodInfo method = m_target.GetType().GetMethod(call.MethodName, parameterTypes);
            if (method == null)
            {
                return new ReturnMessage(new NotSupportedException(typeof(T).Name + "." + call.MethodName), call);
            }
            object[] arguments = call.Args;
            try
            {
                object result = method.Invoke(m_target, arguments);
                return new ReturnMessage(result, arguments, arguments.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }
}
