// Stand-in for Unity's Camera and Screen: screen <-> world as a plain orthographic mapping.
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first active enabled camera named "Main Camera" (or tagged MainCamera).
        public static Camera main =>
            Engine.Roots.Where(r => r != null && r.activeInHierarchy)
                .SelectMany(r => r.GetComponentsInChildren<Camera>())
                .FirstOrDefault(c => c != null && c.isActiveAndEnabled && (c.name == "Main Camera" || c.name == "MainCamera" || c.tag == "MainCamera"));

        // World units per screen pixel: the screen height spans 2 * orthographicSize.
        float Unit => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Quaternion r = transform.rotation;
            float k = Unit;
            return transform.position + r * new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float k = Unit;
            return new Vector3(l.x / k + Screen.width / 2f, l.y / k + Screen.height / 2f, l.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * Vector3.forward);
    }
}
