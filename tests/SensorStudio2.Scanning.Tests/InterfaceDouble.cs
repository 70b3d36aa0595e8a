using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace SensorStudio2.Scanning.Tests
{
    /// <summary>
    /// Test double of a frame service interface: each call is answered by the given function (by
    /// member name and arguments); events are accepted and never raised; a call the function leaves
    /// unanswered returns the member type's default.
    /// </summary>
    internal sealed class InterfaceDouble<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;

        public InterfaceDouble(Func<string, object[], object> answer)
            : base(typeof(T))
        {
            _answer = answer;
        }

        public T Instance => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            try
            {
                object result = null;
                if (!call.MethodName.StartsWith("add_", StringComparison.Ordinal) && !call.MethodName.StartsWith("remove_", StringComparison.Ordinal))
                {
                    result = _answer(call.MethodName, call.InArgs);
                }

                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                if (result == null && returnType.IsValueType && returnType != typeof(void))
                {
                    result = Activator.CreateInstance(returnType);
                }

                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception exception)
            {
                return new ReturnMessage(exception, call);
            }
        }
    }
}
