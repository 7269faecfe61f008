using UnityEngine;

public class NSUtil {

	/// <summary>
	/// Brings the angle within -360 to 360, then clamps it.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) {
		if (angle < -360) angle += 360;
		if (angle > 360) angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}

	/// <summary>
	/// The longest edge of the bounds around all of the object's renderers.
	/// </summary>
	public static float LongestSide (GameObject target) {
		Component[] renderers = target.GetComponentsInChildren(typeof(Renderer));
		if (renderers.Length == 0) return 0;
		Vector3 min = ((Renderer) renderers[0]).bounds.min, max = ((Renderer) renderers[0]).bounds.max;
		foreach (Renderer r in renderers) {
			min = new Vector3(Mathf.Min(min.x, r.bounds.min.x), Mathf.Min(min.y, r.bounds.min.y), Mathf.Min(min.z, r.bounds.min.z));
			max = new Vector3(Mathf.Max(max.x, r.bounds.max.x), Mathf.Max(max.y, r.bounds.max.y), Mathf.Max(max.z, r.bounds.max.z));
		}
		Vector3 size = max - min;
		return Mathf.Max(size.x, Mathf.Max(size.y, size.z));
	}
}
