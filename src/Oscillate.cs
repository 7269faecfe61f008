/*
 * Bobs the object up and down around its starting height along a sine wave.
 */
using UnityEngine;

[System.Serializable]
public class Oscillate : MonoBehaviour {
	
	public float amplitude = 2f;
	public float period = 3f;
	public float phaseShift;
	
	private float yInit;
	
	public void Start() {
		yInit = transform.position.y;
	}
	
	public void Update() {
		// With amplitude 2, period 3 and no phase shift, the object is at time 0.75 a quarter
		// period in, so y = 2.
		float y = amplitude * Mathf.Sin(phaseShift + 2 * Mathf.PI * (Time.time / period));
		Vector3 position = transform.position;
		position.y = yInit + y;
		transform.position = position;
	}
}
