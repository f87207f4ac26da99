/*
 * BreakLeg turns this object into a loose physics body with mass 3 and drag 0.2, unparents it,
 * then removes this component.
 */
using UnityEngine;

public class DetachLegs : MonoBehaviour {
	
	public DetachLegs () {}

	#region Methods     
    
    internal void BreakLeg () {
        gameObject.AddComponent<Rigidbody>();
        GetComponent<Rigidbody>().mass = 3.0f;
        GetComponent<Rigidbody>().drag = 0.2f;
        transform.parent = null;
        Destroy(gameObject.GetComponent<DetachLegs>());
    }
	#endregion
}
