// Stand-in for TouchScript's TapGesture component: the host calls Tap() to fire Tapped.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TouchScript.Gestures
{
    public class TapGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Tapped;

        // Fires Tapped when the object can be hit: active, enabled, its collider (or GraphicCast child) enabled.
        public bool Tap()
        {
            if (!isActiveAndEnabled) return false;
            Collider c = GetComponent<Collider>();
            Transform cast = transform.Find("GraphicCast");
            if (c != null ? !c.enabled : cast != null && cast.GetComponent<Graphic>() != null && !cast.GetComponent<Graphic>().enabled) return false;
            Tapped?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
