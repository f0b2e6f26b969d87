/*
 * On each left-button release, moves the tap particle system to the pointer's world position and
 * emits 100 particles there.
 */
using UnityEngine;

public class TapEffectManager : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem tapEffect;

    [SerializeField]
    Camera _camera;

	// Update is called once per frame
	void Update ()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // The forward vector's z gives ScreenToWorldPoint its depth, which is 10 units for a
            // camera facing +z.
            var pos = _camera.ScreenToWorldPoint(Input.mousePosition + _camera.transform.forward * 10);

            tapEffect.transform.position = pos;

            tapEffect.Emit(100);
        }
    }
}
