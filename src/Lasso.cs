using System;
using UnityEngine;

/// <summary>
/// The energy tether between the character's hand and the selected object; LassoController sets its
/// ends and intensity.
/// </summary>
[Serializable]
public class Lasso : MonoBehaviour
{
	public Transform source;
	public Transform target;
	public Transform model;
	public float intensity;
	
	public void LateUpdate ()
	{
		if (!source || !target) return;
		// The forearm points at the target, then the tether leaves the hand.
		if (model) model.rotation = Quaternion.LookRotation(target.position - model.position);
		Vector3 start = source.position;
		Vector3 end = target.position;
		// Spans the ends: placed midway, facing the target, stretched to the distance.
		transform.position = (start + end) / 2;
		transform.rotation = Quaternion.LookRotation(end - start);
		Vector3 scale = transform.localScale;
		scale.z = Vector3.Distance(start, end);
		transform.localScale = scale;
		if (renderer)
		{
			Color color = renderer.material.color;
			color.a = intensity;
			renderer.material.color = color;
		}
	}
}
