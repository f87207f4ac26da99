/*
 * Tints a targeted part red and restores regularMaterial on this object and its children.
 * Destruction removes the listed triggers, retags the object and its descendants as Destroyed, and
 * makes their rigidbodies non-kinematic so physics takes over. Explosions calls Destruction on any
 * collider whose root is tagged Destructible. Destruction resets the colours through NotTarget
 * before the pieces fall.
 */
using UnityEngine;
using System.Collections.Generic;

public class Destructible : MonoBehaviour {
	
	public Material regularMaterial;
	public List<GameObject> triggersToBeDisabled;
	
	internal GameObject lastTarget;
	
	
	/// <summary>
	/// Only parts with a Renderer are tinted and stored in lastTarget. The part's own material
	/// instance is recoloured, so NotTarget reassigns regularMaterial to undo it.
	/// </summary>
	internal void Targeted (GameObject targetedPart) {
		if(targetedPart.GetComponent<Renderer>()) {
			targetedPart.GetComponent<Renderer>().material.color = Color.red;
			lastTarget = targetedPart;
		}
	}
	
	internal void NotTarget () {
		
		if(GetComponent<Renderer>()){
			GetComponent<Renderer>().material = regularMaterial;
		}
		
		// The loops reach three levels below this object; renderers nested deeper keep whatever
		// material they had.
		foreach(Transform child in transform) {
			if(child.GetComponent<Renderer>()){
				child.GetComponent<Renderer>().material = regularMaterial;
			}
			
			foreach(Transform innerChild in child.transform) {
			    if(innerChild.GetComponent<Renderer>()){
					innerChild.GetComponent<Renderer>().material = regularMaterial;
				}			
				
				foreach(Transform deepChild in innerChild.transform) {
				    if(deepChild.GetComponent<Renderer>()){
						deepChild.GetComponent<Renderer>().material = regularMaterial;
					}
				}
			}
			
			
		}
	}
	
	internal void Destruction(GameObject explosion) {
		foreach(GameObject trigger in triggersToBeDisabled) {
			Destroy(trigger);
		}
		NotTarget();
		// Once the root is tagged Destroyed, a later explosion no longer matches the Destructible
		// tag, so Destruction does not run on it again.
		gameObject.tag = "Destroyed";
		if(GetComponent<Rigidbody>()) {
			GetComponent<Rigidbody>().isKinematic = false;
		}
		foreach(Transform child in transform) {
			child.gameObject.tag = "Destroyed";
			if(child.GetComponent<Rigidbody>()) {
				child.GetComponent<Rigidbody>().isKinematic = false;
			}
			
			foreach(Transform innerChild in child.transform) {
				innerChild.gameObject.tag = "Destroyed";
			    if(innerChild.GetComponent<Rigidbody>()){
					innerChild.GetComponent<Rigidbody>().isKinematic = false;
				}
				
				foreach(Transform deepChild in innerChild.transform) {
					deepChild.gameObject.tag = "Destroyed";
				    if(deepChild.GetComponent<Rigidbody>()){
						deepChild.GetComponent<Rigidbody>().isKinematic = false;
					}
				}
			}
		}
	}
}
