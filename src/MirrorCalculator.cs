/*
 * Keeps this object at the camera's height. Each frame it turns to face the camera, then negates
 * the pitch and yaw and restores the starting roll.
 */
using UnityEngine;

public class MirrorCalculator : MonoBehaviour {
	
	public GameObject playerCamera;
	
	internal Vector3 initialLocalRotation;
	
	internal void Start () {
		initialLocalRotation = transform.localEulerAngles;
		transform.position = new Vector3(transform.position.x, playerCamera.transform.position.y, transform.position.z);
	}
	
	void Update () {
		
		transform.LookAt(playerCamera.transform);
		
		transform.localEulerAngles = new Vector3(-transform.localEulerAngles.x, -transform.localEulerAngles.y, initialLocalRotation.z);
	}
}
