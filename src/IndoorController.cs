using UnityEngine;
using System.Collections;

public class IndoorController : MonoBehaviour {
	
	public float rotationSpeed = 5.0f; // To avoid excessively fast lateral shifts.
	public Animator animator;
	public CharacterController controller;
  // It will cause the player to always face towards the mouse cursor position.
  private Quaternion lateralRotation; // Global lateral rotation axis that is only influenced by the mouse cursor position. It overrides the rotation value provided by the animator.
  private bool interacting = false;
  private float interactSize = 1f;
	public float interactCooldown = 0.3f; // How long the character must wait between interactions.
  
  // Constant hash codes of the animator's parameters
	private int speedHash;
	private int angleHash;
  protected int velX;
  protected int velZ;
	
	private float speedDampTime = 0.5f; // The amount of dampening to use when setting the animator's speed parameter.
	private float angularDampTime = 0.5f; // The amount of dampening to use when setting the animator's angle parameter.
	
	private bool specialAction = false;
	
	private bool inDialogue = false;
	
	// EVENTS ------------------------------------
	void Awake(){
	
	 Persistent.RegisterPlayer(this);
	 
	}
	void Start(){
	  
	  NavMeshAgent agent = GetComponent<NavMeshAgent>();
	  // The agent is used only for its data. OnAnimatorMove moves the character through the
	  // CharacterController instead.
	  agent.updatePosition = false;
	  agent.updateRotation = false;
	  
	}
	public virtual void OnEnable () {
	  animator.SetBool("Duel", false);
	  // The hashes are computed in OnEnable, so they are set before the first Update.
	  speedHash = Animator.StringToHash("Speed");
		angleHash = Animator.StringToHash("AngleToPointer");
    velX = Animator.StringToHash("VelX");
    velZ = Animator.StringToHash("VelZ");
    // OnEnable subscribes and OnDisable unsubscribes, so the pair keeps exactly one subscription
    // while enabled.
    Dialogue.DialogueStarted += DialogueStarted;
	  Dialogue.DialogueEnded += DialogueEnded;
	}

	void Update () {
		 
		 if(inDialogue){
		  return;
		 }
		
		
		if(!specialAction && Input.GetMouseButton(0)){
		  Vector3 playerToMouse = Camera.main.WorldToScreenPoint(transform.position);
	playerToMouse.z = 0f;
	// This gives the pointer offset from the player's screen position in pixels, and its length is
	// used directly as the speed parameter.
	playerToMouse = Input.mousePosition - playerToMouse;
	
	float speed = playerToMouse.magnitude;

	Vector3 playerToMouseWorld = playerToMouse;
	// Screen up is mapped to world forward and then rotated by the camera's yaw, so "up on screen"
	// means away from the camera.
	playerToMouseWorld.z = playerToMouseWorld.y;
	playerToMouseWorld.y = 0f;
	playerToMouseWorld = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * playerToMouseWorld;
	
	Vector3 localSpaceMouse = Quaternion.Inverse(transform.rotation) * playerToMouseWorld;
	// The heading is in degrees relative to the character's facing: 0 is ahead and positive is to
	// the right.
	float angle = Mathf.Atan2(localSpaceMouse.x, localSpaceMouse.z) * 180.0f / 3.14159f;
  
  // Update the animator parameters
  animator.SetFloat (speedHash, speed, speedDampTime, Time.deltaTime);
  animator.SetFloat (angleHash, angle, angularDampTime, Time.deltaTime);
  animator.SetFloat (velX, localSpaceMouse.x, angularDampTime, Time.deltaTime);
  animator.SetFloat (velZ, localSpaceMouse.z, angularDampTime, Time.deltaTime);
  
  // Update the character's lateral rotation
  lateralRotation = Quaternion.FromToRotation(Vector3.forward, playerToMouseWorld);

		}else{ // Character is stopped; Override rootRotation adjustments and reset lateral shift speed
  animator.SetFloat (speedHash, 0.0f, 0.05f, Time.deltaTime);
  animator.SetFloat (angleHash, 0.0f, angularDampTime, Time.deltaTime);
  
  
}

if(Input.GetKey(KeyCode.Space)){
  // This runs every frame the key is held. InteractAction's interacting flag keeps a repeat from
  // firing within the cooldown.
  StartCoroutine(InteractAction());
}
  

 }
 void OnAnimatorMove () { // Overriding root movement and rotation to let the animator drive
 if(enabled && controller.enabled){
   Vector3 animatorMovement = animator.deltaPosition;
   if(!specialAction)
  animatorMovement.y = -0.50f;
  controller.Move (animatorMovement);
 if(!inDialogue || !specialAction || animatorMovement != Vector3.zero)
  	transform.rotation = Quaternion.RotateTowards(animator.rootRotation, lateralRotation, rotationSpeed);
  }else if(specialAction){
    transform.position = animator.rootPosition;
    transform.rotation = animator.rootRotation;
  } 	
 }
 // Coroutine for special actions at matchTargets.
 public IEnumerator SpecialAction(int actionIndex, float duration, Vector3 matchLocation, float matchStart, float matchEnd, MatchTargetWeightMask matchMask){
    specialAction = true;
    // The controller is turned off so the animation and MatchTarget can move the root without
    // collision.
    controller.enabled = false;
    int currentState = animator.GetCurrentAnimatorStateInfo(0).nameHash;
    animator.SetInteger("MiscIndex", actionIndex); // Transition to miscellaneous animations
    yield return null; // Allow a frame for the transition to start
    // The index is cleared after one frame so the transition does not fire again when the state
    // returns.
    animator.SetInteger("MiscIndex", -1);
    // This waits until the animator has actually left the state it was in before matching.
    while(animator.GetCurrentAnimatorStateInfo(0).nameHash == currentState){
      yield return null;
    } // Miscellaneous animation playing
      animator.MatchTarget(matchLocation, Quaternion.identity, AvatarTarget.Root, matchMask,
                               matchStart, matchEnd); // Match hands to target
                                                      // MatchTarget returns us instantly, we have to set an appropriate waiting duration here, like the matching length
      yield return new WaitForSeconds(duration);
    controller.enabled = true;
    specialAction = false;
 }
  IEnumerator InteractAction(){
		if(!interacting){ // Interact with an encounter in range (hitting space)
		  interacting = true; 
		  // The sphere has a 1 unit radius around the animation root. Each collider is handled
		  // separately, so an object with several colliders is acted on once per collider.
		  Collider[] nearbyColliders = Physics.OverlapSphere(animator.rootPosition, interactSize);
		  foreach(Collider nearbyCollider in nearbyColliders){
		    InteractWith(nearbyCollider);
		  }
		  
		  // Wait a certain time between interactions, or else the character will machine gun through dialogues.
		  yield return new WaitForSeconds(interactCooldown);
			interacting = false;
	} else {
	  yield return 0;
	  }
	  
	}
	private void InteractWith(Collider interaction){
	  GameObject detectedObject;
    // The rigidbody's object is preferred, so Encounter may sit on the parent of a child collider.
    if(interaction.attachedRigidbody)
		  detectedObject = interaction.attachedRigidbody.gameObject;
		else
		  detectedObject = interaction.gameObject;
		  
		Encounter encounter = detectedObject.GetComponent<Encounter>();
		if(encounter){
		  // An encounter was found on the target object.
		  print("found encounter on target");
		  encounter.Action(transform);
		}
		
		
		
	}
	
	public void DialogueStarted(Dialogue dialogue){
	  inDialogue = true;
	  animator.SetFloat (speedHash, 0.0f, 0.0f, Time.deltaTime);
  animator.SetFloat (angleHash, 0.0f, angularDampTime, Time.deltaTime);
  Vector3 playerToDiag = dialogue.transform.position - transform.position;
	playerToDiag.y = 0f;
	playerToDiag = playerToDiag.normalized;
  
	}
	
	public void DialogueEnded(Dialogue dialogue){
	  inDialogue = false;
	  print("ending dialogue");
	}
	
	public void DuelEvent(bool started){
	  // Player control is switched off for the whole duel and restored when it ends.
	  enabled = !started;
	}
	
	public void OnDisable () { // Unsubscribe from events
	  Dialogue.DialogueStarted -= DialogueStarted;
	  Dialogue.DialogueEnded -= DialogueEnded;
	}
}
