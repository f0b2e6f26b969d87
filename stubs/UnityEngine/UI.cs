// Stand-in for Unity's uGUI (UnityEngine.UI), UnityEvent (UnityEngine.Events) and UnityEngine.Sprites.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    // A call set in the inspector: on target, the first MonoBehaviour with a method of that name.
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
        public object arg;

        public void Invoke(object[] eventArgs)
        {
            if (target == null) return;
            const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (var mb in target.GetComponents<MonoBehaviour>())
            {
                var m = mb.GetType().GetMethods(F).FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                if (m == null) continue;
                var ps = m.GetParameters();
                object[] a = ps.Length == 0 ? null : new[] { Convert.ChangeType(arg ?? (eventArgs.Length > 0 ? eventArgs[0] : null), ps[0].ParameterType) };
                try { m.Invoke(mb, a); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
            Debug.LogError("No method " + method + " on " + target.name);
        }
    }

    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only inspector-style calls are kept here; there is no AddListener or RemoveListener,
        /// which Unity's UnityEvent offers for runtime listeners.
        /// </summary>
        public List<PersistentCall> calls = new List<PersistentCall>();
        protected void InvokeCalls(object[] args) { foreach (var c in calls.ToArray()) c.Invoke(args); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => InvokeCalls(new object[0]);
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 v) => InvokeCalls(new object[] { v });
    }
}

namespace UnityEngine.Sprites
{
    /// <summary>
    /// Empty here; Unity's DataUtility offers sprite UV, padding and minimum-size queries.
    /// </summary>
    public static class DataUtility { }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public int currentVertCount;
        public void Clear() => currentVertCount = 0;
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// Only sets the vertex count to 4 and adds no vertices; Unity's Graphic fills a coloured
        /// quad over its rect here.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper v) { v.Clear(); v.currentVertCount = 4; }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Nothing here invokes onClick; Unity's Button raises it on a pointer click or submit
        /// while active and interactable.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        bool live;

        void Awake() { live = true; if (m_Group != null) m_Group.Register(this); }

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.Unregister(this); m_Group = value; value?.Register(this); }
        }

        // Before Awake (while a scene or prefab is loaded) the value is only stored.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (!live) { m_IsOn = value; return; }
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled
                    && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        List<Toggle> toggles = new List<Toggle>();

        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) => toggles.Remove(t);
        List<Toggle> Live => toggles.Where(t => t != null && t.group == this).ToList();

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var t in Live) if (t != on) t.isOn = false;
        }
        public bool AnyTogglesOn() => Live.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => Live.Where(t => t.isOn);
    }
}
