/*
 * Keeps at most one lasso effect linking the player's right hand to the selected object, and picks
 * its prefab from the active weapon. Selection, deselection, death and disabling all destroy the
 * current lasso and rebuild it when that is needed. Update rebuilds it when the weapon changes and
 * drives its intensity each frame. OnModelInitialized has to run before a lasso is built, because
 * it supplies the hand and arm bones that each new lasso uses.
 */
using System;
using UnityEngine;

[Serializable]
public class LassoController : MonoBehaviour
{
	public Transform liftLasso;
	public Transform pushLasso;
	public Transform puntLasso;
	public Transform pullLasso;
	public Transform burnLasso;
	private Transform lassoInstance;
	private Lasso lassoComponent;
	private PlayerAttributes player;
	private PlayerAttributes.WeaponStates currentActiveWeapon;
	private Transform modelHand;
	private Transform modelArm;
	private Transform target;
	
	public virtual void  Start()
	{
		player = (PlayerAttributes) GetComponent(typeof(PlayerAttributes));
	}
	
	public virtual Transform ChooseActiveLasso()
	{
		// Storing the weapon here is what lets Update notice a later weapon change.
		currentActiveWeapon = player.activeWeapon;
		Transform newLasso = null;
		switch (currentActiveWeapon)
		{
			case PlayerAttributes.WeaponStates.PUSH:
				newLasso = pushLasso;
				break;
			case PlayerAttributes.WeaponStates.PULL:
				newLasso = pullLasso;
				break;
			case PlayerAttributes.WeaponStates.LIFT:
				newLasso = liftLasso;
				break;
			case PlayerAttributes.WeaponStates.BURN:
				newLasso = burnLasso;
				break;
			case PlayerAttributes.WeaponStates.PUNT:
				newLasso = puntLasso;
				break;
			// Any weapon without a prefab gives null, and InstantiateLasso then builds nothing.
			default:
				newLasso = null;
				break;
		}
		return newLasso;
	}
	
	public virtual void  OnModelInitialized()
	{
		// Both bones are looked up by their full hierarchy path under the character, so a renamed
		// joint would leave them null.
		modelArm = player.character.Find(("neuroboy_Skeleton_grp/" + "neuroboy_spine_low_jnt/" + "neuroboy_spine_mid_jnt/" + "neuroboy_spine_hi_jnt/" + "neuroboy_spine_end_jnt/" + "neuroboy_rt_clavicle_jnt/" + "neuroboy_rt_upArm_jnt/" + "neuroboy_rt_upArmSplit1_jnt/" + "neuroboy_rt_upArmSplit2_jnt/" + "neuroboy_rt_elbow_jnt/" + "neuroboy_rt_foreArmSplit1_jnt"));
		modelHand = player.character.Find(("neuroboy_Skeleton_grp/" + "neuroboy_spine_low_jnt/" + "neuroboy_spine_mid_jnt/" + "neuroboy_spine_hi_jnt/" + "neuroboy_spine_end_jnt/" + "neuroboy_rt_clavicle_jnt/" + "neuroboy_rt_upArm_jnt/" + "neuroboy_rt_upArmSplit1_jnt/" + "neuroboy_rt_upArmSplit2_jnt/" + "neuroboy_rt_elbow_jnt/" + "neuroboy_rt_foreArmSplit1_jnt/" + "neuroboy_rt_foreArmSplit2_jnt/" + "neuroboy_rt_wrist_jnt/" + "neuroboy_rt_hand_jnt/" + "neuroboy_rt_middle_a_jnt"));
	}
	
	public virtual void  OnPlayerSelectedObject(Transform @object)
	{
		target = @object;
		DestroyLasso();
		InstantiateLasso();
	}
	
	public virtual void  OnPlayerDeselectedObject()
	{
		DestroyLasso();
	}
	
	public virtual void  PlayerDied()
	{
		DestroyLasso();
	}
	
	public virtual void  Update()
	{
		// On a weapon change the old lasso always goes, and a new one is built only while an
		// object is selected. Building one calls ChooseActiveLasso, which records the new weapon,
		// so the rebuild happens once per change.
		if (currentActiveWeapon != player.activeWeapon)
		{
			DestroyLasso();
			if (player.selectedObject)
				InstantiateLasso();
		}
		if (lassoInstance)
		{
			// Both branches map a reading of 40–100 onto 0–1. For example, a reading of 70 gives
			// (70 − 40) / 60 = 0.5, and anything at or below 40 gives 0.
			if (player.activeWeapon == PlayerAttributes.WeaponStates.PUNT)
				lassoComponent.intensity = (Mathf.Clamp((player.chargeValue - 40), 0, 60) / 60);
			else
				lassoComponent.intensity = (Mathf.Clamp((player.eSenseValue - 40), 0, 60) / 60f);
		}
		if (lassoInstance)
		{
			// If the hand or the target has been destroyed, the lasso is removed rather than left
			// pointing at nothing.
			if (!lassoComponent.source || !lassoComponent.target)
			{
				UnityEngine.Object.Destroy(lassoInstance.gameObject);
			}
		}
	}
	
	private  void  InstantiateLasso()
	{
		var newLasso = ChooseActiveLasso();
		if (newLasso)
		{
			// The prefab is spawned at the origin, and the lasso is then positioned through its
			// source and target.
			lassoInstance = (Transform) UnityEngine.Object.Instantiate(newLasso, Vector3.zero, Quaternion.identity);
			lassoComponent = (Lasso) lassoInstance.GetComponent(typeof(Lasso));
			lassoComponent.source = modelHand;
			lassoComponent.target = target;
			lassoComponent.model = modelArm;
			// Intensity starts at zero, and Update sets the real value from the next frame on.
			lassoComponent.intensity = 0;
		}
	}
	
	private  void  DestroyLasso()
	{
		if (lassoInstance)
		{
			UnityEngine.Object.Destroy(lassoInstance.gameObject);
		}
	}
	
	public virtual void  OnDisable()
	{
		DestroyLasso();
	}
}
