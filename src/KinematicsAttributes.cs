using UnityEngine;
using System;
[Serializable]

public class KinematicsAttributes : MonoBehaviour
{
	public Vector3 velocity;
	
	private Vector3 lastPosition;
	
	// Use this for initialization
	void Start () {
		lastPosition = transform.position;
		velocity = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		// Velocity is measured from frame-to-frame position change, so it covers movement from any
		// source.
		velocity = (transform.position - lastPosition)/Time.deltaTime;
		lastPosition = transform.position;
	}
}
