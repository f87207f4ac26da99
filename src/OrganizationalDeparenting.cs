using UnityEngine;

public class OrganizationalDeparenting : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Children become scene roots, so their transform.root checks no longer find this object.
		transform.DetachChildren();
	}
}
