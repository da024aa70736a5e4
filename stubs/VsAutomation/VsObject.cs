// Stand-in for Visual Studio's automation objects (_DTE, Solution, Projects, Project, ProjectItems,
// ProjectItem, VSProject2, References and the like), which only a running Visual Studio hands out.
// A VsObject answers any interface by member name: a member given to Set answers with its value, or
// with what its function computes from the call's arguments; any other member answers with the
// default of its type. Every call is recorded in Calls, shared by the objects made together.
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VsAutomation
{
    public class VsObject : RealProxy
    {
        public readonly List<string> Calls;
        private readonly string name;
        private readonly Dictionary<string, Func<object[], object>> members = new Dictionary<string, Func<object[], object>>();

        public VsObject(Type type, string name, List<string> calls) : base(type)
        {
            this.name = name;
            Calls = calls;
        }

        /// <summary>
        /// Answers the member (a method, or get_X for a property) with a fixed value.
        /// </summary>
        public VsObject Set(string member, object value)
        {
            members[member] = args => value;
            return this;
        }

        /// <summary>
        /// Answers the member with what the function computes from the call's arguments.
        /// </summary>
        public VsObject Set(string member, Func<object[], object> answer)
        {
            members[member] = answer;
            return this;
        }

        public T As<T>()
        {
            return (T)GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            Calls.Add(name + "." + call.MethodName + "(" + string.Join(", ", call.Args) + ")");
            object result = null;
            Func<object[], object> answer;
            if (members.TryGetValue(call.MethodName, out answer))
            {
                result = answer(call.Args);
            }
            else
            {
                Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                if (returnType.IsValueType && returnType != typeof(void))
                {
                    result = Activator.CreateInstance(returnType);
                }
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
