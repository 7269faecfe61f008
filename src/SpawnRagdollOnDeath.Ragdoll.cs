using UnityEngine;

public partial class SpawnRagdollOnDeath
{
	/// <summary>
	/// Puts the ragdoll where the model stands, in the model's pose.
	/// </summary>
	public Transform SpawnRagdoll ()
	{
		Transform instance = (Transform)Instantiate(ragdoll, transform.position, transform.rotation);
		CopyPose(transform, instance);
		return instance;
	}
	
	static void CopyPose (Transform source, Transform copy)
	{
		for (int i = 0; i < copy.childCount; i++)
		{
			Transform child = copy.GetChild(i);
			Transform joint = source.Find(child.name);
			if (!joint) continue;
			child.localPosition = joint.localPosition;
			child.localRotation = joint.localRotation;
			CopyPose(joint, child);
		}
	}
}
