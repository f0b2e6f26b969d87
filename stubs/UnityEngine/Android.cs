// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject) as far as VibrateScript calls it,
// and for the device behind it: the activity's "vibrator" service, whose vibrate(ms) logs and counts a vibration.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string name;

        internal AndroidJavaObject(string name) { this.name = name; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (name != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity") throw new NotSupportedException(name + "." + fieldName);
            return (FieldType)(object)new AndroidJavaObject("currentActivity");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (name != "currentActivity" || methodName != "getSystemService") throw new NotSupportedException(name + "." + methodName);
            return (ReturnType)(object)new AndroidJavaObject("" + args[0]);
        }

        public void Call(string methodName, params object[] args)
        {
            if (name != "vibrator" || methodName != "vibrate") throw new NotSupportedException(name + "." + methodName);
            Debug.Log("[Vibrator] vibrate " + args[0] + " ms");
            Engine.Vibrations++;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
