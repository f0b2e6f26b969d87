// Stand-in for Unity's Animator: the controller and the state played; the state length comes from the controller.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public string state;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => state = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { length = runtimeAnimatorController != null ? runtimeAnimatorController.length : 0f };
    }
}
