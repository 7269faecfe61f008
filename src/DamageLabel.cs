/*
 * Shows a floating damage number. The label stays hidden and inactive until OnDisplayDamage sets
 * its text and size. It then rises each frame and fades from red to clear over the last
 * fadeDuration seconds. It destroys its object once disappearDuration has passed. LateUpdate turns
 * it every frame along the line from the main camera.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(TextMesh))]
public class DamageLabel : MonoBehaviour
{
	public float disappearDuration = 2.0f;
	public float fadeDuration = 1.0f;
	public float floatSpeed = 0.5f;
	public float textScale = 0.5f;
	private TextMesh textMesh;
	private MeshRenderer meshRenderer;
	private bool activated = false;
	private float activationTime;
	
	public void Awake ()
	{
		textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
		meshRenderer = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		textMesh.font.material.color = Color.red;
		meshRenderer.enabled = false;
		// A disabled component gets no Update, so the lifetime clock starts only when
		// OnDisplayDamage enables it.
		enabled = false;
	}

	public void OnDisplayDamage (int damage)
	{
		enabled = true;
		textMesh.text = damage.ToString();
		// Size grows with damage up to 1.5: 100 damage gives (30+70)/100 = 1.0, and 200 gives 1.7,
		// clamped to 1.5. Both are then multiplied by textScale.
		transform.localScale = Vector3.one * Mathf.Clamp((30 + damage*0.7f)/100, 0, 1.5f) * textScale;
		meshRenderer.enabled = true;
		activationTime = Time.time;
	}

	public void Update ()
	{
		var elapsedTime = Time.time - activationTime;
		if (elapsedTime < disappearDuration)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y + Time.deltaTime * floatSpeed, transform.position.z);
			// With defaults of 2 and 1, the fade runs from 1 s to 2 s after activation.
			if (Time.time > (activationTime + (disappearDuration - fadeDuration)))
			{
				var lerpPercent = (Time.time - activationTime - (disappearDuration - fadeDuration))/fadeDuration;
				// The renderer's own copy of the material fades, so other labels keep their colour.
				meshRenderer.material.color = Color.Lerp(Color.red, Color.clear, lerpPercent);
			}
		}
		else
			Destroy(gameObject);
	}

	public void LateUpdate ()
	{
		transform.localRotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
	}
}
