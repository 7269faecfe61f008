/*
 * Each frame it projects the camera's forward onto the ground and builds a move direction from the
 * input axes. Only grounded frames take new input and may start a jump; in the air the last
 * direction and speed carry on while gravity lowers the vertical speed. The combined motion, plus
 * the fading slam velocity, goes to CharacterController.Move, whose Below flag decides grounded
 * for the next frame.
 */
using System;
using UnityEngine;

/// <summary>
/// Moves the character relative to the main camera's heading: walks, runs with Left Shift, jumps with
/// Jump, falls under gravity, and is knocked back by slams.
/// </summary>
[Serializable]
[RequireComponent(typeof(CharacterController))]
public class ThirdPersonController : MonoBehaviour
{
	public float walkSpeed = 3.0f;
	public float runSpeed = 6.0f;
	public float jumpHeight = 1.0f;
	public float gravity = 20.0f;
	public float groundedTimeout = 0.25f;
	// How fast the knock-back of a slam eases off.
	public float slamDamping = 3.0f;
	
	public MovementState movement = MovementState.idle;
	
	private CharacterController controller;
	private Vector3 moveDirection = Vector3.forward;
	private Vector3 slamVelocity;
	private float moveSpeed;
	private float verticalSpeed;
	private bool jumping;
	private bool jumpingReachedApex;
	private float lastGroundedTime = -1;
	private bool grounded;
	
	void Awake ()
	{
		controller = GetComponent(typeof(CharacterController)) as CharacterController;
		moveDirection = transform.forward;
	}
	
	void Update ()
	{
		Vector3 forward = Camera.main.transform.forward;
		forward.y = 0;
		forward = forward.normalized;
		// Perpendicular to forward on the ground: forward (0,0,1) gives right (1,0,0).
		Vector3 right = new Vector3(forward.z, 0, -forward.x);
		Vector3 targetDirection = Input.GetAxis("Horizontal") * right + Input.GetAxis("Vertical") * forward;
		
		if (grounded)
		{
			bool running = Input.GetKey(KeyCode.LeftShift);
			if (targetDirection != Vector3.zero) moveDirection = targetDirection.normalized;
			// Caps diagonal input: axes 1 and 1 give a length of about 1.41, capped to 1, so
			// walking stays at 3.
			moveSpeed = Mathf.Min(targetDirection.magnitude, 1) * (running ? runSpeed : walkSpeed);
			movement = moveSpeed == 0 ? MovementState.idle : running ? MovementState.running : MovementState.walking;
			verticalSpeed = 0;
			if (Input.GetButtonDown("Jump"))
			{
				// The speed that rises exactly jumpHeight against gravity: the square root of 2 ×
				// 1 × 20, about 6.32.
				verticalSpeed = Mathf.Sqrt(2 * jumpHeight * gravity);
				jumping = true;
				jumpingReachedApex = false;
				SendMessage("OnPlayerJumped", SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			movement = MovementState.in_air;
			verticalSpeed -= gravity * Time.deltaTime;
			if (jumping && verticalSpeed <= 0) jumpingReachedApex = true;
		}
		
		Vector3 motion = moveDirection * moveSpeed + Vector3.up * verticalSpeed + slamVelocity;
		// The slam counts fully this frame, then eases off: at 60 frames a second a damping of 3
		// removes about 5% a frame.
		slamVelocity = Vector3.Lerp(slamVelocity, Vector3.zero, slamDamping * Time.deltaTime);
		grounded = (controller.Move(motion * Time.deltaTime) & CollisionFlags.Below) != 0;
		
		if (grounded)
		{
			lastGroundedTime = Time.time;
			if (jumping)
			{
				jumping = false;
				SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
			}
		}
		if (moveSpeed > 0) transform.rotation = Quaternion.LookRotation(moveDirection);
	}
	
	/// <summary>
	/// A hit: the character is knocked along the momentum, and the player takes its size as damage.
	/// </summary>
	public void Slam (Vector3 momentum)
	{
		slamVelocity += momentum;
		SendMessageUpwards("OnPlayerDamaged", momentum.magnitude, SendMessageOptions.DontRequireReceiver);
	}
	
	public float GetSpeed ()
	{
		return moveSpeed;
	}
	
	public bool IsJumping ()
	{
		return jumping;
	}
	
	public bool HasJumpReachedApex ()
	{
		return jumpingReachedApex;
	}
	
	public bool IsGroundedWithTimeout ()
	{
		// True until 0.25 seconds after the last grounded frame; the start value of -1 makes it
		// false before the first landing.
		return lastGroundedTime + groundedTimeout > Time.time;
	}
}
