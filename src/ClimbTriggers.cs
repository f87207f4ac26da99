/*
 * Toggles climbing on the player's root controller each time a collider tagged PlayerTrigger
 * enters or leaves this trigger, so passing fully through switches it on and back off.
 */
using UnityEngine;

public class ClimbTriggers : MonoBehaviour {
	
	void OnTriggerEnter (Collider other) {
		if(other.gameObject.tag.Equals("PlayerTrigger")) {
			 other.transform.root.gameObject.GetComponent<MyCharacterController>().ClimbTrigger();
		}
		
	}
	
	void OnTriggerExit (Collider other) {
		if(other.gameObject.tag.Equals("PlayerTrigger")) {
			 other.transform.root.gameObject.GetComponent<MyCharacterController>().ClimbTrigger();
		}
	}
}
