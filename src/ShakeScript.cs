/*
 * Shakes a UI element. Shake records the RectTransform's current position and rotation and sets
 * the intensity to 0.2 and the decay to 0.002. Each Update then offsets both by random amounts
 * scaled by the intensity and lowers it, restoring the recorded values once it reaches zero.
 */
using UnityEngine;

public class ShakeScript : MonoBehaviour {
	
	Vector3 originPosition;
	Quaternion originRotation;
	public float shake_decay;
	public float shake_intensity;
	
	void Update(){
		if ( shake_intensity > 0){
			GetComponent<RectTransform>().position = originPosition + Random.insideUnitSphere * shake_intensity;
			GetComponent<RectTransform>().rotation = new Quaternion(
				originRotation.x + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.y + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.z + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.w + Random.Range(-shake_intensity,shake_intensity) * .2f);
			// The decay is applied per frame, not per second: 0.2 / 0.002 gives about 100 frames
			// of shaking.
			shake_intensity -= shake_decay;
			if ( shake_intensity <= 0){
				GetComponent<RectTransform>().position = originPosition;
				GetComponent<RectTransform>().rotation = originRotation;
			}
		}
	}
	
	public void Shake() {
		originPosition = GetComponent<RectTransform>().position;
		originRotation = GetComponent<RectTransform>().rotation;
		shake_intensity = .2f;
		shake_decay = 0.002f;
	}
}
