/*
 * Drives the character model's Animation from ThirdPersonController movement and the owning
 * player's active weapon. Start sets up the layers: idle1 at -2, run and walk at -1, weapon states
 * at 1, ledgefall at 9 and jump states at 10. Weapon clips are mixed over the upper body only.
 * Update does nothing until OnModelInitialized, broadcast by FindModelParent, supplies the
 * parent's PlayerAttributes. Each frame it then crossfades the weapon, locomotion and air states
 * and sends SyncAnimation with the clip name to this GameObject.
 */
using UnityEngine;
using System;
[Serializable]

public class PlayerAnimation : MonoBehaviour
{
	public float runSpeedScale = 1.0f;
	public float walkSpeedScale = 1.0f;
	
	private Animation modelAnimation;
	private PlayerAttributes playerAttributes;
	private ThirdPersonController playerController;
	
	void Start () {
		modelAnimation = GetComponent(typeof(Animation)) as Animation;
		playerController = GetComponent(typeof(ThirdPersonController)) as ThirdPersonController;
		modelAnimation.wrapMode = WrapMode.Loop;
		// The idle copies share the weapon clips but get no mixing transform below. They therefore
		// pose the whole body while the player stands still, whereas the originals affect only the
		// upper body.
		modelAnimation.AddClip(modelAnimation["push"].clip,"pushIdle");
		modelAnimation.AddClip(modelAnimation["pull"].clip,"pullIdle");
		modelAnimation.AddClip(modelAnimation["lift"].clip,"floatIdle");
		modelAnimation.AddClip(modelAnimation["shoot"].clip,"shootIdle");
		
		
		// Locomotion sits above idle1, so fading run and walk out reveals the idle; SyncLayer
		// keeps run and walk in step while they blend.
		modelAnimation["run"].layer = -1;
		modelAnimation["walk"].layer = -1;
		modelAnimation["idle1"].layer = -2;
		
		modelAnimation.SyncLayer(-1);
		
		modelAnimation["ledgefall"].layer = 9;
		modelAnimation["ledgefall"].wrapMode = WrapMode.Loop;
		modelAnimation["jump"].layer = 10;
		// ClampForever holds the last frame of jump and jumpfall until another state replaces
		// them.
		modelAnimation["jump"].wrapMode = WrapMode.ClampForever;
		modelAnimation["jumpfall"].layer = 10;
		modelAnimation["jumpfall"].wrapMode = WrapMode.ClampForever;
		modelAnimation["jumpland"].layer = 10;
		modelAnimation["jumpland"].wrapMode = WrapMode.Once;

		modelAnimation["push"].layer = 1;
		modelAnimation["pull"].layer = 1;
		modelAnimation["lift"].layer = 1;
		modelAnimation["shoot"].layer = 1;
		
		modelAnimation["pushIdle"].layer = 1;
		modelAnimation["pullIdle"].layer = 1;
		modelAnimation["floatIdle"].layer = 1;
		modelAnimation["shootIdle"].layer = 1;
		
		modelAnimation["shoot"].wrapMode = WrapMode.ClampForever;
		modelAnimation["shootIdle"].wrapMode = WrapMode.ClampForever;
		
		// -- use spine transform for layering --
		Transform upperBody = transform.Find("neuroboy_Skeleton_grp/"
			+ "neuroboy_spine_low_jnt/"
			+ "neuroboy_spine_mid_jnt/"
			+ "neuroboy_spine_hi_jnt/"
			+ "neuroboy_spine_end_jnt");
		
		// Restricts these states to the spine end joint and its children, so the legs keep playing
		// the locomotion layers beneath.
		modelAnimation["push"].AddMixingTransform(upperBody);
		modelAnimation["pull"].AddMixingTransform(upperBody);
		modelAnimation["lift"].AddMixingTransform(upperBody);
		modelAnimation["shoot"].AddMixingTransform(upperBody);
		
		modelAnimation.Stop();
		modelAnimation.Play("idle1");
		SendMessage ("SyncAnimation", "idle1");
	}
	
	void OnModelInitialized ()
	{
		// Relies on FindModelParent having made this model a child of the PlayerAttributes object.
		playerAttributes = transform.parent.GetComponent(typeof(PlayerAttributes)) as PlayerAttributes;
	}
	
	void Update () {
		if (!playerAttributes) return;

		var speed = playerController.GetSpeed();
		
		if (playerAttributes.selectedObject && playerAttributes.activeWeapon != PlayerAttributes.WeaponStates.NONE)
		{
			
			switch(playerAttributes.activeWeapon)
			{
				case PlayerAttributes.WeaponStates.PUSH:
					// Standing still selects the full-body idle copy, and any other movement uses
					// the upper-body version; SHIELD reuses the push clips.
					if(playerController.movement == MovementState.idle)
						modelAnimation.CrossFade("pushIdle");
					else
						modelAnimation.CrossFade("push");
					break;
				case PlayerAttributes.WeaponStates.SHIELD:
					if(playerController.movement == MovementState.idle)
						modelAnimation.CrossFade("pushIdle");
					else
						modelAnimation.CrossFade("push");
					break;
				case PlayerAttributes.WeaponStates.PULL:
					if(playerController.movement == MovementState.idle)
						modelAnimation.CrossFade("pullIdle");
					else
						modelAnimation.CrossFade("pull");
					break;
				case PlayerAttributes.WeaponStates.LIFT:
					if(playerController.movement == MovementState.idle)
						modelAnimation.CrossFade("floatIdle");
					else
						modelAnimation.CrossFade("lift");
					break;
				case PlayerAttributes.WeaponStates.BURN:
					if(playerController.movement == MovementState.idle)
						modelAnimation.CrossFade("shootIdle");
					else
						modelAnimation.CrossFade("shoot");
					break;
			}
		}
		else
		{
			// With no target or no weapon, every weapon state fades to zero weight.
			modelAnimation.Blend("push",0.0f);
			modelAnimation.Blend("pull",0.0f);
			modelAnimation.Blend("lift",0.0f);
			modelAnimation.Blend("shoot",0.0f);
			modelAnimation.Blend("pushIdle",0.0f);
			modelAnimation.Blend("pullIdle",0.0f);
			modelAnimation.Blend("floatIdle",0.0f);
			modelAnimation.Blend("shootIdle",0.0f);
		}
		
		
		MovementState movement = playerController.movement;
		if (movement == MovementState.running) {
			modelAnimation.CrossFade("run");
			SendMessage ("SyncAnimation", "run");
			modelAnimation.Blend("jumpland",0.0f);
		}
		else if (movement == MovementState.walking) {
			modelAnimation.CrossFade("walk");
			SendMessage ("SyncAnimation", "walk");
			modelAnimation.Blend("jumpland",0.0f);

		}
		else if (movement == MovementState.idle) {
			// Stops this object's AudioSource, which PlayerSounds also uses for footsteps.
			audio.Stop();
			modelAnimation.Blend("walk",0.0f,0.3f);
			modelAnimation.Blend("run",0.0f,0.3f);		
			modelAnimation.Blend("run",0.0f,0.3f);
			modelAnimation.Blend("jumpland",0.0f);
			SendMessage ("SyncAnimation", "idle1");
		}
			
		modelAnimation["run"].normalizedSpeed = runSpeedScale;
		modelAnimation["walk"].normalizedSpeed = walkSpeedScale;
		
		// While airborne, the jump states on layer 10 and ledgefall on layer 9 outrank the
		// locomotion and weapon layers. Reaching the apex switches jump to jumpfall.
		if (playerController.IsJumping())
		{
			if(playerController.HasJumpReachedApex())
			{
				modelAnimation.CrossFade("jumpfall",0.2f);
				SendMessage ("SyncAnimation", "jumpfall");
			}
			else
			{
				modelAnimation.CrossFade("jump",0.2f);
				SendMessage ("SyncAnimation", "jump");
			}
		}
		else
		{
			if (!playerController.IsGroundedWithTimeout())
			{
				modelAnimation.CrossFade("ledgefall",0.2f);
				SendMessage ("SyncAnimation", "ledgefall");
			}
			else
			{
				modelAnimation.Blend("ledgefall",0.0f,0.2f);
			}
		}
	}
	
	/// <summary>
	/// Plays jumpland once on landing; the movement branches above fade it out again.
	/// </summary>
	void DidLand () {
		modelAnimation.Play("jumpland");
		SendMessage ("SyncAnimation", "jumpland");
	}
	
}
