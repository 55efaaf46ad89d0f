using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Waypoint : MonoBehaviour
{
	public float waitTime;
	public int zoneSteps = -1; // Number of steps before moving on
	public float zoneX;
	public float zoneZ;
	int tempSteps;
	public List<Waypoint> linkedWaypoints;
	public bool randomizeChoices = false;
	
	[ExecuteInEditMode]
	// Use this for initialization
	void Start () {
	  tempSteps = zoneSteps;
	  
	} 
	
	public Waypoint GetNextWaypointFor(NPCController npc){ // Determines the next waypoint based off relative position to the agent
	  if(HasZone()){
	    // A value of -1 keeps the NPC in this zone forever, and each step picks a fresh random
	    // spot.
	    if(zoneSteps == -1){ // Loop forever
	      return this;
	    }
	    // With zoneSteps at 3, the zone is visited 3 more times before moving on, then the counter
	    // refills.
	    if(tempSteps > 0){ 
	     tempSteps--;
	     return this; // Continue in our zone
	    }else{ // End out zone loop and keep going in main algorithm
	      tempSteps = zoneSteps;
	    }
	  }
	
	  
	  if(linkedWaypoints.Count == 0){
	    print(gameObject.name + " is an island waypoint " + Time.time);
	    return null;
	  }
	  else if(linkedWaypoints.Count == 1){
	    print(gameObject.name + " is the end of a chain " + Time.time);
	    return linkedWaypoints[0];
	  }
	  else if(!randomizeChoices){
	    // Go to the waypoint that is deepest ahead in our perspective
	    Waypoint bestChoice = linkedWaypoints[0];
	    foreach(Waypoint choice in linkedWaypoints){
	      // The pick is the link whose direction from here best lines up with the NPC's facing.
	      // Ties keep the earlier entry.
	      if(Vector3.Dot(npc.transform.forward, (choice.transform.position - transform.position).normalized) >
	        Vector3.Dot(npc.transform.forward, (bestChoice.transform.position - transform.position).normalized)){
	        bestChoice = choice;
	      }
	    }
	    return bestChoice;	    
	  }else{
	    // Return a random waypoint for a bit of spice
	    return linkedWaypoints[Random.Range(0, linkedWaypoints.Count)];
	  }
	} 
	
	public Vector3 GetLocation(){
	  if(HasZone()){ // Pick a random place in the zone
	    Vector3 thisPosition = transform.position;
	    // This picks a uniform point in a zoneX by zoneZ rectangle centred on the waypoint, at the
	    // waypoint's height.
	    return new Vector3(thisPosition.x + Random.Range((-zoneX)/2, (zoneX)/2),
	                      thisPosition.y,
	                      thisPosition.z + Random.Range((-zoneZ)/2, (zoneZ)/2));
	  }
	  return transform.position;
	}
	
	public void OnDrawGizmos(){
	  Gizmos.color = Color.yellow;
	  if(HasZone()){
	   Gizmos.DrawWireCube(transform.position + new Vector3(0.0f,0.5f,0.0f), new Vector3(zoneX,1.0f,zoneZ));
	  }
	  if(linkedWaypoints != null){
	  for(int i = 0; i<linkedWaypoints.Count; i++){
	    Waypoint waypoint = linkedWaypoints[i];
	    if(waypoint){
	    Gizmos.DrawLine(transform.position, waypoint.transform.position);
	    }else{
	      // Removing inside the forward loop skips the entry after each removed one. The rest are
	      // cleaned on later draws.
	      linkedWaypoints.Remove(linkedWaypoints[i]);
	    }
	    
	  }
	  }
	}
	
	public void ResetConnections(){
	  linkedWaypoints = new List<Waypoint>();
	}
	
	public void OnDestroy(){
  	  for(int i=linkedWaypoints.Count - 1; i>=0; i--){
	  // Remove this waypoint from nearby link waypoints
	    if(linkedWaypoints[i])
	      linkedWaypoints[i].linkedWaypoints.Remove(this);
	    // The loop walks backwards so that removing entries keeps the remaining indices valid.
	    linkedWaypoints.Remove(linkedWaypoints[i]);	
	  }
	}
	
	private bool HasZone(){
	  // A zone exists only when both sizes are positive.
	  return (zoneX > 0f && zoneZ > 0f);
	}
}
