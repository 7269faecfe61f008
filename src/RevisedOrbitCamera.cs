using System;

using UnityEngine;

/// <summary>
/// Orbits behind the target each LateUpdate; with a selected object it turns to face that object
/// instead, and a right-drag adds an offset that decays back to zero.
/// </summary>
[System.Serializable]
[AddComponentMenu("Camera-Control/Revised Mouse Orbit")]
public class RevisedOrbitCamera : MonoBehaviour {

	Transform target;
	public float yOffset = 1;
	
	float targetDistance = 4.5f;
	float lerpedDistance = 4.5f;
	float distanceVelocity;
	
	// Various settings
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	public float zoomSpeed = 1.0f;
	public int yMinLimit = -20;
	public int yMaxLimit = 80;
	public float minDistance = 2;
	public float maxDistance = 10;
	
	// Initial Screen Coordinates
	float x = 0.0f;
	float y = 10.0f;
	
	// Other threadish stuff
	float snapModifierX = 0;
	float snapModifierXVelocity;
	float targetX;
	float targetY;
	float xVelocity;
	float yVelocity;

	int yPos = 0;

	bool sawRightClickDown = false;
	bool sawFullClick = false;
	bool sawDrag = false;

	PlayerAttributes attributes;
	
	// Run quick! Interrupt this to break out of SnapToBehind()
	bool doneSnapping = false;

	// Rect that contains the entire screen
	Rect screenRect;
	
	public virtual void  Start () {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
     
        // Make the rigid body not change rotation if this script is attached to it - no physics for orbiting
        if(rigidbody){
			rigidbody.freezeRotation = true;
		}
		
		// Close your eyes if you want... :P
		if(target) OrbitCamera();
		
		screenRect = new Rect(0, 0, Screen.width, Screen.height);
	}

	// GameManager is initiating a new spawn request
	public virtual void SetRagdollTarget( Transform newTarget )
	{
		target = newTarget;
	}

	// Switching to a new target means we want to snap behind
	public virtual void SetTarget( Transform newTarget )
	{
		target = newTarget;

		// The local attributes script is a decent place to store the persistent info about our turrets in multiplayer			
		attributes = (PlayerAttributes) target.parent.GetComponent(typeof(PlayerAttributes));
	
		// Done snapping flag is false when snapping behind initially
		doneSnapping = false;
		
		// Throws if the target has no CharacterController. The offset puts the look point just
		// under the top of the capsule, e.g. height 2 gives 1.9.
		CharacterController heightInfo = (CharacterController) target.GetComponent(typeof(CharacterController));
		yOffset = heightInfo.height - 0.1f;
	}
	
	public virtual void Update() {
		// If we are in a rect of the entire screen, allow zooming via mouse scroll see OnGUI() for right-click mouse orbiting
		float zoomAmt = screenRect.Contains(Input.mousePosition) ? Input.GetAxis("Mouse ScrollWheel") : 0;
	
		// Any input from the zoom interrupts a running snapping operation
		if(!doneSnapping && !Mathf.Approximately(zoomAmt,0)) doneSnapping = true;
		
		// Smooth our distance changes - hard mouse movements are bad when it comes to camera control
		targetDistance = Mathf.Clamp(targetDistance - (zoomAmt * 15), minDistance, maxDistance);
		// The scroll value is scaled by 15 before clamping, so one notch of 0.1 moves the goal
		// distance 1.5 units, while the camera eases there over about 0.2 seconds.
		lerpedDistance = Mathf.SmoothDamp(lerpedDistance, targetDistance, ref distanceVelocity, 0.2f);
	}
	
	public virtual void LateUpdate () {
		if(target) OrbitCamera();
	}
	
	/// <summary>
	/// This is a gross greasy mess to clean up.
	/// I'm sorry.
	/// </summary>
	public virtual void OnGUI() {
		// IMGUI runs several times a frame; these flags only latch what happened and are consumed
		// in OrbitCamera during LateUpdate.
		if(Event.current != null) {
			EventType eventType = Event.current.type;
			
			if( eventType == EventType.MouseDown ) {
				if( Event.current.button == 1 ) {
					sawRightClickDown = true;
				}
			} else if( eventType == EventType.MouseDrag ) {
				sawDrag = true;
			} else if( eventType == EventType.MouseUp ) {
				// A right press followed by release with no drag in between counts as a click; any
				// drag cancels the click.
				if( sawRightClickDown && !sawDrag ) {
					sawFullClick = true;
				}
				
				sawDrag = false;
				sawRightClickDown = false;
			}
		}
	}
	
	public virtual void  OrbitCamera () {
		// Bail out if we are missing some vital component
		if(!target || !attributes) return;
		
		// Snap behind the target if we have a selected object
		if(attributes.selectedObject) {
			Vector3 targetDirection = attributes.selectedObject.transform.position - target.position;
			targetDirection.y = 0;
			
			// Vector3.Angle is unsigned, so mirror it for directions on the left
			if(targetDirection.x < 0) targetX = 360 - Vector3.Angle(Vector3.forward, targetDirection);
			else targetX = Vector3.Angle(Vector3.forward, targetDirection);
			
			// Keep track of lerped x-value
			x = Mathf.SmoothDampAngle(x, targetX, ref xVelocity, 0.10f);
		}
		
		// Super elegant logic to break turret mode snapping
		if(sawRightClickDown && sawDrag) {
			// A Right-Button *drag* means orbit the camera...
			if(attributes.selectedObject) {
				// Adding onto current around xdelta so that... whatever...
				snapModifierX +=  Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			} else {
				// With no selected object the drag turns the base heading itself, so nothing pulls
				// it back.
				x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			}

			y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

			doneSnapping = true;
		} 
		// Right-Button *click* means snap or unsnap the camera...
		else if(sawFullClick) {
			// A click restarts snapping behind; the click flag is cleared so it fires once.
			doneSnapping = false;
			sawFullClick = false;
		}
		// Keep recentering the camera until we get to the default location or until the user interrupts the action
		else if(sawRightClickDown && !doneSnapping) {
			doneSnapping = true;
		}
		else {
			snapModifierX = Mathf.SmoothDamp(snapModifierX, 0.0f, ref snapModifierXVelocity, 0.2f);
		}
	
		// Keep snapping behind until done
		if(!doneSnapping) doneSnapping = SnapToBehind();
	   
        // Lerped Y and X
        y = NSUtil.ClampAngle(y, yMinLimit, yMaxLimit);        
        // The yaw is the base heading plus the decaying drag offset, so a selected-object view
        // springs back after a drag.
        Quaternion rotation = Quaternion.Euler(y, x + snapModifierX, 0);
     
     	// Get distance for next camera frame
        Vector3 position = rotation * new Vector3(0.0f, 0.0f, -lerpedDistance) + target.position + new Vector3(0, yOffset, 0);
     
     	// Simple movement
        transform.rotation = rotation;
        transform.position = position;
	}
	
	/// <summary>
	/// Moves X and Y of the camera towards the end of the target object
	/// Returns true if it is done with the operation, false otherwise
	/// </summary>
	public virtual bool SnapToBehind() {
		// Also resets the zoom goal to 3, so every snap overrides the player's zoom.
		targetX = target.rotation.eulerAngles.y;
		targetY = 10;
		targetDistance = 3.0f;
		
		// Nice smooth motion
		x = Mathf.SmoothDampAngle(x, targetX, ref xVelocity, 0.2f) % 360;
		y = Mathf.SmoothDampAngle(y, targetY, ref yVelocity, 0.2f);
		
		// Convert floats to int to avoid precision errors
		int localXRot = (int) y;
		int targetXRot = (int) targetY;
		// x may sit just below zero while targetX is near 360, so it is compared by its offset
		// from targetX.
		int localRot = (int) (targetX + Mathf.DeltaAngle(targetX, x));
		int targetRot = (int) targetX;
		
		// Done once all values are the same
		return (localRot == targetRot) && (localXRot == targetXRot);
	}
}
