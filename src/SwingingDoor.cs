/*
 * Swings a door open away from whoever triggers it and shuts it again after 4 seconds. Interact is
 * reached through the Encounter's Interact event and when an NPC-tagged rigidbody enters the
 * trigger. The lock state is stored in Persistent.data.doorKeys under a per-door key, where 2
 * means locked and 1 means unlocked. openClockwise and openCClockwise record which way the door
 * currently stands open.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AssignUniqueID))]
[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Encounter))]
public class SwingingDoor : MonoBehaviour {

	public float openRange = 95f;
	public float openTime = 1.3f;
	public bool resetDoor;
	private bool openClockwise = false;
	private bool openCClockwise = false;
	private float waitAndShut = 4f;
	public bool locked = false;
	private Hashtable easeType;
	private int uniqueID;
	private string keyName = string.Empty;
	private bool debug = false;
	// Use this for initialization
	void Start () {
	 uniqueID = GetComponent<AssignUniqueID>().readOnlyID;
	 // The key is the loaded level's name followed by the ID, so an ID of 7 gives the level name
	 // with "7" appended.
	 keyName = Application.loadedLevelName + uniqueID;
	 
	// Tween information
	easeType = new Hashtable();
	easeType.Add("ease", LeanTweenType.easeOutQuad);
	 
	 // resetDoor forces the stored value back to 2 every start. A locked door with no stored value
	 // (0) is given 2 once, so an earlier unlock survives later loads.
	 if(resetDoor || (locked && Persistent.data.doorKeys.getValue(keyName) == 0)){
	  // Set the key for this door to closed if it hasn't been set
	  Persistent.data.doorKeys.setValue(keyName, 2);
	 }
	 
	 Encounter encounter = GetComponent<Encounter>();
	 encounter.Interact += Interact;
	}
	void OnTriggerEnter(Collider inCollider){
	        Rigidbody attachedRigidbody = inCollider.attachedRigidbody;
		if(attachedRigidbody){
			if(debug)
			 print("detected incoming rigidbody " + Time.time);
			// Detected a rigidbody attached to the collider
			if(attachedRigidbody.gameObject.tag == "NPC"){
			  // Valet detected, open door towards the valet
			  Interact(attachedRigidbody.transform);
			}
		}
	}
	
	private void Interact(Transform agent){
	 Vector3 localPosOfAgent = transform.InverseTransformPoint(agent.position);
	 // Localpos tells us where the agent is in the door's x-y plane, negative z means the door's behind him.
	 if(debug)
	 print("Agent position Z = " + localPosOfAgent.z);
	 
	 // This shadows the field and is true only when the door is configured as locked and the
	 // stored value is still 2.
	 bool locked = false;
	 if(this.locked && Persistent.data.doorKeys.doesHave(keyName, 2)){
	    locked = true;
	 }
	 
	 if(locked){
	   return;
	 }
	 
	 // A door that is open clockwise closes only when the agent is on the positive z side, which
	 // is the side it swung toward.
	 if(openClockwise){
	   if(localPosOfAgent.z > 0){
	     
	       LeanTween.rotateLocal(gameObject, new Vector3(0, 0, 0), openTime, easeType);
	       openClockwise = false;
	     
	   }
	   
	 }else if(!openCClockwise){
	  print("considering opening");
	  if(localPosOfAgent.z < 0){
	   print("trying to open");
	      LeanTween.rotateLocal(gameObject, new Vector3(0, openRange, 0), openTime, easeType);
	      StopAllCoroutines();
	      StartCoroutine(WaitAndShut());
	      openClockwise = true;
	    
	  
	  }else{
	    LeanTween.rotateLocal(gameObject, new Vector3(0, -openRange, 0), openTime, easeType);
	    StopAllCoroutines();
	    StartCoroutine(WaitAndShut());
	    openCClockwise = true;
	  }
	 }
	 // This runs after the branch above, but a counterclockwise opening only happens at z ≥ 0, so
	 // a door opened in this same call is not closed straight away.
	 if(openCClockwise){
	   if(localPosOfAgent.z < 0){  
	       LeanTween.rotateLocal(gameObject, new Vector3(0, 0, 0), openTime, easeType);
	       openCClockwise = false;
	    
	   }
	 }
	 
	}
	
	/// <summary>
	/// This skips the lock check and leaves both direction flags unchanged; the two-argument
	/// Vector3 sets z to 0.
	/// </summary>
	public void ForceOpenClockwise(){
	  LeanTween.rotateLocal(gameObject, new Vector3(0, openRange), openTime, easeType);
	  StopAllCoroutines();
	  StartCoroutine(WaitAndShut());
	}
	
	public void ForceOpenCClockwise(){
	  LeanTween.rotateLocal(gameObject, new Vector3(0, -openRange), openTime, easeType);
	  StopAllCoroutines();
	  StartCoroutine(WaitAndShut());
	}
	
	IEnumerator WaitAndShut(){
	// Each open stops the earlier shut timer and starts its own.
	yield return new WaitForSeconds(waitAndShut);
	// Returns the door to its zero rotation and clears both direction flags, so the next Interact
	// treats it as closed.
	LeanTween.rotateLocal(gameObject, new Vector3(0, 0), openTime, easeType);
	openClockwise = false;
  openCClockwise = false;
	}
	
	public void ProcessKeys(string parameters){
	 string[] args = parameters.Split(" "[0]);
	 print("processing keys! Arguments are " + parameters);
	 if(args[0] == "unlock"){	 
	    print("Unlocking manager door " + Time.time);
	    Persistent.data.doorKeys.setValue(keyName, 1);
	 }
	  

	}
	
	private void Unlock(){
	  Persistent.data.doorKeys.setValue(keyName, 1);
	}
	
	/// <summary>
	/// Unsubscribes the handler that Start added to the Encounter.
	/// </summary>
	void OnDestroy()
	{
	   Encounter encounter = GetComponent<Encounter>();
	   encounter.Interact -= Interact;
	}
	
}
