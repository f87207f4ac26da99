/*
 * Moves one player from input axes suffixed with playerNumber, using either ground movement with a
 * sprint meter or gravity-free climbing. Jumps set grounded to false; Landed sets it back, called
 * from JumpCheck or when vertical speed reaches zero. ClimbTrigger toggles climbing. Yaw turns the
 * body and pitch turns the head, clamped just short of straight up.
 */
using UnityEngine;

public class MyCharacterController : MonoBehaviour {
	public int playerNumber;
	public float moveSpeed = 300.0f;
    public float sprintSpeed = 1000.0f;
	public float currentSpeed;
	public float rotationSpeed = 100.0f;
	public float jumpForce = 500.0f;			
	public float maxSprintTime = 3.0f;
	public float currentSprintTime;
    public GameObject head;								//head object for up/down rotation
    internal float headAngle;							//head up/down angle
    float hInput;										//left/right player rotation
    float vInput;										//forward/backward input
    float sInput;										//strafe left/right input
	
	float lookInput;									//up/down input
	
    bool grounded = true;								//grounded check
	
	public Sniper sniper;
	

	
	float moveHorizontal;
	float moveVertical;
	float moveStrafe;
	
	public bool climbing;
	
	public GameObject guiToDetach;
	
	void Start () {
		head.transform.localEulerAngles = Vector3.zero;
		currentSpeed = moveSpeed;
		currentSprintTime = maxSprintTime;
		// The GUI object is unparented and reset to the world origin, so it stops following this
		// player's transform.
		guiToDetach.transform.parent = null;
		guiToDetach.transform.position = Vector3.zero;
		guiToDetach.transform.eulerAngles = Vector3.zero;
	}
	
	void Update () {
		
		hInput = Input.GetAxis("HorizontalLook" + transform.root.GetComponent<MyCharacterController>().playerNumber);
		vInput = Input.GetAxis("Vertical" + transform.root.GetComponent<MyCharacterController>().playerNumber);
		sInput = Input.GetAxis("Horizontal" + transform.root.GetComponent<MyCharacterController>().playerNumber);
		lookInput = Input.GetAxis("VerticalLook" + transform.root.GetComponent<MyCharacterController>().playerNumber);
		
		moveHorizontal = hInput;
		lookInput *= rotationSpeed;
		moveVertical = vInput;
		moveStrafe = sInput;
		
		if(!climbing) {
			// An empty meter forces normal speed. Starting a sprint needs more than a third of
			// maxSprintTime in the meter, for example over 1 second when the maximum is 3.
			if(currentSprintTime <= 0) {
				currentSpeed = moveSpeed;
			}
			if(Input.GetButtonDown("Sprint" + transform.root.GetComponent<MyCharacterController>().playerNumber) && currentSprintTime > maxSprintTime/3) {
				if(currentSpeed == moveSpeed) {
					currentSpeed = sprintSpeed;
				} else if(currentSpeed == sprintSpeed) {
					currentSpeed = moveSpeed;
				}
			} 
			// Releasing all movement input cancels a sprint.
			if(moveVertical == 0 && moveStrafe == 0) {
				currentSpeed = moveSpeed;
			}
			
			if(currentSpeed == moveSpeed) {
				// Sprint time recovers at a third of real time, so an empty 3-second meter refills
				// in about 9 seconds. It can pass maxSprintTime by up to one frame's gain.
				if(currentSprintTime <= maxSprintTime) {
					currentSprintTime += Time.deltaTime/3;
				}
				
			} else if(currentSpeed == sprintSpeed) {
				currentSprintTime -= Time.deltaTime;
			} 
				
			if(grounded){				
				if(Input.GetButtonDown("Jump" + transform.root.GetComponent<MyCharacterController>().playerNumber))
				{
					grounded = false;
					// The jump's velocity is set at once, not as a force that waits for the next
					// physics step, so the landing check below does not see zero vertical speed.
					GetComponent<Rigidbody>().velocity += transform.up * jumpForce * Time.fixedDeltaTime;
				}
				// Ground velocity is replaced every frame, keeping only the vertical component so
				// that gravity and jumps still act.
				GetComponent<Rigidbody>().velocity = transform.forward * moveVertical * currentSpeed 
												   + transform.right * moveStrafe * currentSpeed 
												   + transform.up * GetComponent<Rigidbody>().velocity.y;
	
			} else {
				Vector3 currentVelocity = GetComponent<Rigidbody>().velocity;
				// Only an exactly zero vertical speed counts as landing here.
				if(currentVelocity.y == 0) {
					Landed();	
				}
			}
		} else {
			if(grounded) {
				// While climbing, forward input moves the player up instead of forward.
				GetComponent<Rigidbody>().velocity = transform.up * moveVertical * currentSpeed	+ transform.right * moveStrafe * currentSpeed;
			}
			if(Input.GetButtonDown("Jump" + transform.root.GetComponent<MyCharacterController>().playerNumber)) {
				grounded = false;
				// A climbing jump pushes the player up and backward, in local space.
				GetComponent<Rigidbody>().AddRelativeForce(0, jumpForce/2, -jumpForce/2.5f, ForceMode.Acceleration);
			}
		}
	

		if(sniper.zoomed) {
			// While the sniper is zoomed, look and turn input are divided by 20.
			lookInput /= 20;
			moveHorizontal /= 20;
		}
		
		transform.Rotate(Vector3.up, moveHorizontal * rotationSpeed);
        headAngle = head.transform.localEulerAngles.x;
        // Pitch is read in the 0–360 range, where looking up goes from 359 down toward 270. Input
        // is applied only inside the allowed bands, and values pushed past them are clamped. For
        // example, 74 with lookInput -3 becomes 77, which is clamped to 74.99.
        if (headAngle >= 270 || headAngle <= 75)
        {
            headAngle -= lookInput;
        }
        if (headAngle > 75 && headAngle < 150)
        {
            headAngle= 74.99f;
        }
        else if (headAngle < 270 && headAngle > 200)
        {
            headAngle = 270.01f;
        }
        head.transform.localEulerAngles = new Vector3(headAngle, 0, 0);
		
		// Falling below y = -20 kills the player and counts a suicide without going through
		// ApplyDamage.
		if(transform.position.y < -20) 
		{
			gameObject.GetComponent<HealthManager>().Death();
			gameObject.GetComponent<MatchStats>().suicides++;
		}
		Screen.lockCursor = true;
		
	}
	
	
	internal void Landed() {
		grounded = true;
	}
	
	internal void ClimbTrigger() {
		if(climbing) {
			climbing = false;
			GetComponent<Rigidbody>().useGravity = true;
			if(grounded) {
				GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
		} else {
			climbing = true;
			GetComponent<Rigidbody>().useGravity = false;
			currentSpeed = moveSpeed;
		}
	}
}
