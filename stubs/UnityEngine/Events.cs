// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener) and persistent calls,
// the Inspector wiring of a scene, which the host adds with AddPersistentListener and which Instantiate
// copies with their targets pointed into the copy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] protected List<Delegate> listeners = new List<Delegate>();

        /// <summary>The scene's wiring: calls target.methodName with the argument, or else with the event's value.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent(object value, bool hasValue)
        {
            foreach (PersistentCall call in persistentCalls.ToList())
            {
                if (call.target == null) continue;
                MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == call.methodName && m.GetParameters().Length <= 1)
                    .OrderByDescending(m => m.GetParameters().Length == ((call.argument != null || hasValue) ? 1 : 0))
                    .FirstOrDefault();
                if (method == null) continue;
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { call.argument ?? value };
                try
                {
                    method.Invoke(call.target, arguments);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
        }
    }
}
