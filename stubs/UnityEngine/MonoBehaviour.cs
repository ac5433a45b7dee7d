// Part of the stand-in for the Unity engine: MonoBehaviour (messages, coroutines, Invoke), yield instructions
// and the script attributes.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_EnableCalled;
        [NonSerialized] bool m_Releasing;
        [NonSerialized] MessageTable m_Messages;

        internal MessageTable Messages
        {
            get
            {
                if (m_Messages == null) m_Messages = MessageTable.Get(GetType());
                return m_Messages;
            }
        }

        internal void SendDisable()
        {
            if (!m_EnableCalled) return;
            m_EnableCalled = false;
            EngineHost.Call(this, Messages.OnDisable, null);
        }

        internal override void OnEnabledChanged()
        {
            if (m_GameObject == null || !m_Awoken || !m_GameObject.IsLive) return;
            if (m_Enabled && !m_EnableCalled)
            {
                m_EnableCalled = true;
                EngineHost.Call(this, Messages.OnEnable, null);
            }
            else if (!m_Enabled)
            {
                SendDisable();
            }
        }

        internal override void ReleaseComponent(bool withGameObject)
        {
            if (m_Destroyed || m_Releasing) return;
            m_Releasing = true;
            if (m_Awoken) EngineHost.Call(this, Messages.OnDestroy, null);
            EngineHost.StopCoroutines(this, null);
            EngineHost.CancelInvokes(this, null);
            base.ReleaseComponent(withGameObject);
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine routine is null");
                return null;
            }
            if (m_Destroyed || m_GameObject == null || !m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (m_GameObject != null ? m_GameObject.name : "") + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, routine); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Finish();
        }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }

        // ---- invoke ----
        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }

        public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName ?? ""); }

        public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName ?? ""); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// In this stub isDone is fixed at true and progress at 1, while in Unity they follow the
        /// operation until it completes.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_WaitKind;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal void Finish()
        {
            m_Done = true;
            m_Stack.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Header, Tooltip and Range derive straight from Attribute in this stub, whereas Unity derives
    /// them from PropertyAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// These fields are internal in this stub, while Unity exposes m_Type0, m_Type1 and m_Type2
        /// as public fields.
        /// </summary>
        internal Type m_Type0;
        internal Type m_Type1;
        internal Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped in this stub, while Unity keeps it for the attribute's
        /// componentMenu property.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    // The messages a script type declares, found by name (private ones too); the most derived declaration wins.
    internal sealed class MessageTable
    {
        internal sealed class Message
        {
            internal MethodInfo Method;
            internal bool HasArg;
        }

        static readonly System.Collections.Generic.Dictionary<Type, MessageTable> s_Cache = new System.Collections.Generic.Dictionary<Type, MessageTable>();

        /// <summary>
        /// Only these twelve messages are looked up here; Unity also sends others, such as
        /// OnTriggerExit and OnCollisionStay.
        /// </summary>
        internal Message Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnDestroy;
        internal Message OnApplicationFocus, OnApplicationPause, OnTriggerEnter, OnCollisionEnter;

        internal static MessageTable Get(Type type)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(type, out MessageTable table)) return table;
                table = new MessageTable
                {
                    Awake = Find(type, "Awake", null),
                    OnEnable = Find(type, "OnEnable", null),
                    OnDisable = Find(type, "OnDisable", null),
                    Start = Find(type, "Start", null),
                    Update = Find(type, "Update", null),
                    FixedUpdate = Find(type, "FixedUpdate", null),
                    LateUpdate = Find(type, "LateUpdate", null),
                    OnDestroy = Find(type, "OnDestroy", null),
                    OnApplicationFocus = Find(type, "OnApplicationFocus", typeof(bool)),
                    OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool)),
                    OnTriggerEnter = Find(type, "OnTriggerEnter", typeof(Collider)),
                    OnCollisionEnter = Find(type, "OnCollisionEnter", typeof(Collision)),
                };
                s_Cache[type] = table;
                return table;
            }
        }

        static Message Find(Type type, string name, Type argType)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo noArg = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) noArg = m;
                    else if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType))
                        return new Message { Method = m, HasArg = true };
                }
                if (noArg != null) return new Message { Method = noArg, HasArg = false };
            }
            return null;
        }
    }
}
