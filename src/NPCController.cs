using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NPCController : MonoBehaviour {
  public enum orders {NoOrders, Exit};
  
  public orders currentOrders = orders.NoOrders;
  public UIButton portraitPrefab;
	public float rotationSpeed = 5.0f; // To avoid excessively fast lateral shifts.
	protected Quaternion lateralRotation = Quaternion.identity;
	/* GAMEPLAY VARIABLES */
	public Transform destination;
	
	private Waypoint currentWaypoint;
	/* NAV MESH AGENT VARIABLES */
	public NavMeshAgent navAgent;
	
	/* ANIMATOR VARIABLES */
	public Animator animator;
	private float speedDampTime = 0.2f; // The amount of dampening to use when setting the animator's speed parameter.
	private float angularDampTime = 0.25f; // The amount of dampening to use when setting the animator's angle parameter.
  
  // Constant hash codes of the animator's parameters
	private int speedHash;
	private int angleHash;
	private int velX;
	private int velZ;
	
	// DIALOGUE STUFF
	private bool inDialogue;
	
	// COUNTABLE EVENTS ---------	
	public bool startSitting;
	
	// EVENTS ------------------------------------
	
	public void Initialize(){
	 // Zero stands for not yet computed, because Initialize runs on every enable.
	 if(speedHash == 0){
	   speedHash = Animator.StringToHash("Speed");
	 }
	 if(angleHash == 0){
	   angleHash = Animator.StringToHash("AngleToPointer");
	 }
	 if(velX == 0){
	  velX = Animator.StringToHash("VelX");
	 }
	 if(velZ == 0){
	  velZ = Animator.StringToHash("VelZ");
	 }
	 
	 navAgent.updateRotation = false;
	 // The agent moves the position while rotation is taken from lateralRotation in
	 // OnAnimatorMove.
	 navAgent.updatePosition = true;

	} 
	public void OnEnable () {
	 print(gameObject.name + " ENABLING "  + Time.time);
	  Initialize();
	  animator.SetBool("Duel", false);
	  // Sitting characters never start the destination loop.
	  if(destination && !startSitting){
		   Goto(destination);
		   StartCoroutine(UpdateDestination());
		 }

		 Dialogue.DialogueStarted += DialogueStarted;
	   Dialogue.DialogueEnded += DialogueEnded;
	   
	   if(startSitting){
	     print("SITTING " + Time.time);
	    // This sets MiscIndex 0, which selects the sitting animation, and the agent stops driving
	    // the position.
	    animator.SetInteger("MiscIndex", 0);
	    navAgent.updatePosition = false;
	   }
	  
	} 
	
	void Update() {
	  
	  if(inDialogue || startSitting){
	    return;
	  }
	  if(AgentDone()){ // Character is stopped	 
  animator.SetFloat (speedHash, 0.0f, 0.0f, Time.deltaTime);
  animator.SetFloat (angleHash, 0.0f, angularDampTime, Time.deltaTime);
  
	  
	}else{
	  
 //Get agent velocity as Vector3
 float speed = navAgent.desiredVelocity.magnitude;
 // Converting Vector3 with respect to a rotation can be done by applying the Quaternion after converting to local coordinates(global coordinates multiplied by inverse of rotation)	-----------------
 Vector3 localNavAgentDesiredVelocity = Quaternion.Inverse(transform.rotation) * navAgent.desiredVelocity;
 //Angle to go is angle between forward and agent velocity
 float angle = Mathf.Atan2(localNavAgentDesiredVelocity.x, localNavAgentDesiredVelocity.z) * 180.0f / 3.14159f;


 animator.SetFloat (speedHash, speed, speedDampTime, Time.deltaTime);
 animator.SetFloat (angleHash, angle, angularDampTime, Time.deltaTime);
 animator.SetFloat(velX, localNavAgentDesiredVelocity.x, angularDampTime, Time.deltaTime);
 animator.SetFloat(velZ, localNavAgentDesiredVelocity.z, angularDampTime, Time.deltaTime);	 
 
 Vector3 globalNavAgentDesiredVelocityNormalized = navAgent.desiredVelocity.normalized; 

 lateralRotation = Quaternion.FromToRotation(Vector3.forward, globalNavAgentDesiredVelocityNormalized);
 
 }
 
  
}
	 void OnAnimatorMove () {
	   if(enabled && !startSitting){ // If custom detection is enabled or agent isn't done, take over transforms
 // The agent's velocity is fed back from the root motion, so the animation sets the real walking
 // speed.
 navAgent.velocity = animator.deltaPosition / Time.deltaTime;
 transform.rotation = Quaternion.RotateTowards(animator.rootRotation, lateralRotation, rotationSpeed);
	 
	 }
	 
	 }
	
	protected bool AgentDone () { // A naive "isDone" function to save us unnecessary temporary functions
	  // A path still being computed is never treated as arrived.
	  return ( !navAgent.pathPending && AgentStopping () );
	  
	}
  protected bool AgentStopping () {
    return ( navAgent.remainingDistance <= navAgent.stoppingDistance );
    
  }
	public void Goto(Transform dest){
	  this.destination = dest;
	  // This is null when dest has no Waypoint, which makes the loop below treat it as a plain
	  // destination.
	  currentWaypoint = destination.GetComponent<Waypoint>();
	  print("set current npc waypoint " + Time.time);
	}
	
	IEnumerator UpdateDestination(){
	 while(enabled){ // Stop coroutines if we're manually overriding the AI
	  // The destination is polled every 0.1 s. The loop ends when disabled, and OnDisable also
	  // stops all coroutines.
	  yield return new WaitForSeconds(0.1f); // Update the destination at frequent intervals
	  if(inDialogue || startSitting){
	    continue;
	  }
	  
	  if(Time.time < 5f){
	   print("npc updating destination " + Time.time); 
	  }
	  if(currentWaypoint && AgentDone()){ // We're in a waypoint and stopped	 
	   // The character waits the waypoint's waitTime before choosing the next one.
	   yield return new WaitForSeconds(currentWaypoint.waitTime);
	   currentWaypoint = currentWaypoint.GetNextWaypointFor(this);
	   // A null result, an island waypoint, makes the loop keep polling without moving.
	   if(!currentWaypoint){
	     continue;
	   }
	   navAgent.SetDestination(currentWaypoint.GetLocation());
	  } 
	  else if(!currentWaypoint){// Just a regular destination
	    navAgent.SetDestination(destination.position);
	    // A plain destination is refreshed every 0.6 s in total.
	    yield return new WaitForSeconds(0.5f);
	  }
	 }
	}
	
	public void DuelEvent(bool started){
	 print("Enabling npccontroller " + !started);
	  enabled=!started;
	}
	
	
	
	void OnDisable(){
	 Dialogue.DialogueStarted -= DialogueStarted;
	 Dialogue.DialogueEnded -= DialogueEnded;
	 StopAllCoroutines();
	}
	
	//Handling Dialogue Data
	public void ProcessKeys(string parameters){
	  print("processing keys " + parameters);
	  // This splits on a single space. Callers must pass at least two words for "updateorders" and
	  // "goto", or the indexing throws.
	  string[] args = parameters.Split(" "[0]);
	  switch(args[0]){
	    case "global":
	      print("received global command");
	      Persistent.data.ProcessKeys(parameters);
	      break;
      case "updateorders":
        if(args[1] == "exit"){ 
          currentOrders = orders.Exit;
        }	  
        break;
        
	    case "goto":
	      print("received goto command");
	      if(args[1] == "waypoint"){
	        // Underscores stand for spaces in waypoint names, because the arguments are split on
	        // spaces.
	        string objectToFind = args[2].Replace('_',' ');
	        GameObject[] waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
	        print("Searching for " + objectToFind);
	        foreach(GameObject waypoint in waypoints){
	          if(waypoint.name == objectToFind){
	            Goto(waypoint.transform);
	            print("Found " + waypoint.name);
	            break;
	          }
	        }
	      }
	      break;
	  }
	}
	
	public void DialogueStarted(Dialogue dialogue){
	 // The dialogue's owner always pauses, and other NPCs pause only when pauseAllNPCs is set.
	 if(dialogue.pauseAllNPCs || dialogue.parent == gameObject){
	  navAgent.Stop();
	   animator.SetFloat (speedHash, 0.0f, 0.0f, Time.deltaTime);
  animator.SetFloat (angleHash, 0.0f, angularDampTime, Time.deltaTime);
  inDialogue = true;
  if(dialogue.parent == gameObject){ // We're the main character (I.E. Not Valets)
  Vector3 playerToDiag = Persistent.pc.transform.position - transform.position;
	playerToDiag.y = 0f;
	playerToDiag = playerToDiag.normalized;
  
  // Update the character's lateral rotation
  lateralRotation = Quaternion.FromToRotation(Vector3.forward, playerToDiag);
  }else{
  
  
    // A bystander keeps its current facing while paused.
    lateralRotation = animator.rootRotation;
    
  }
  
  
	 }
	  
	}
	
	public void DialogueEnded(Dialogue dialogue){
	 // The owner, and the NPCs that pauseAllNPCs paused, resume here.
	 if(dialogue.pauseAllNPCs || dialogue.parent == gameObject){
	  print("resuming npc");
	  inDialogue = false;
	  navAgent.Resume();
	  animator.SetFloat (speedHash, 0.0f, 0.0f, Time.deltaTime);
  animator.SetFloat (angleHash, 0.0f, angularDampTime, Time.deltaTime);
	 }
	}
}
