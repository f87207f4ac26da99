/*
 * Any trigger entry by this object tells the player controller it has landed.
 */
using UnityEngine;

public class JumpCheck : MonoBehaviour {
	
	public MyCharacterController playerController;
	
	void OnTriggerEnter() {
		playerController.Landed();
	}
}
