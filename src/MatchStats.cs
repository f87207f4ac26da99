/*
 * Shows the score as kills minus suicides. Each frame it raycasts from the camera and asks the
 * root of whatever it hits to write its health into targetHealth.
 */
using UnityEngine;

public class MatchStats : MonoBehaviour {

	internal int kills;
	internal int deaths;
	internal int suicides;
	
	public GameObject playerCamera;
	internal RaycastHit playerHit;	
	public GUIText targetHealth;
	public LayerMask mask;
	
	public GUIText score;
	public int scoreYOffset;
	public int scoreXOffset;
	
	void Start () {
		kills = 0;
		deaths = 0;
		targetHealth.pixelOffset = new Vector2(0,-Screen.height/8);
		targetHealth.enabled = false;
	}
	
	void Update () {
		score.pixelOffset = new Vector2(-Screen.width/4 + scoreXOffset, -Screen.height/2 + scoreYOffset);
		score.text = "Score: " + (kills-suicides);
		
		if(Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out playerHit, 1000, mask)){
			// No SendMessageOptions are passed, so the hit root is expected to have a
			// GetHealthInfo receiver, as HealthManager and the turret do.
			playerHit.collider.transform.root.gameObject.SendMessage("GetHealthInfo", targetHealth);
			targetHealth.enabled = true;
		} else {
			targetHealth.enabled = false;
		}
	}
}
