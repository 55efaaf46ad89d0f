/*
 * Acts as the scene-surviving singleton that holds the game keys and the door keys, both loaded
 * under one save name. It also holds the player registered by IndoorController, and it routes
 * "global" dialogue commands to player actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Persistent : MonoBehaviour {

		public static Persistent data;
		public static IndoorController pc;
		private string saveName = "default";
		
		
		public crGameKeys keys;
		public crGameKeys doorKeys;
		
		void Awake(){
		 
		 // Only an instance awakening in the first second of game time becomes the singleton; a
		 // copy in a scene loaded later destroys itself.
		 if(Time.time < 1.0f){
		  
		  DontDestroyOnLoad(this);
		  data = this;
		  
		  	// Load Game Keys
			keys = new crGameKeys();
			keys.load(saveName);
      doorKeys = new crGameKeys();
			doorKeys.load(saveName + "_doors");
			if(keys == null){
			  keys = new crGameKeys();
			  doorKeys = new crGameKeys();
			}
		  
		 }else{
		  Destroy(gameObject);
		  return;
		 }
		 
		 
		 
		 keys.setValue("gameStarted",0);
		
		}
		
		
		public static void RegisterPlayer(IndoorController registrant){
		
		 pc = registrant;

		}	
	
	public IEnumerator SaveKeys(){
	  print("saving keys");
	  keys.save(saveName);
	  doorKeys.save(saveName + "_doors");
	yield return 0;
	}
	
	public List<crKeyVal> GetItemKeys(){
	  List<crKeyVal> ret = new List<crKeyVal>();
	  
	  foreach(crKeyVal keyval in keys.allKeys){
	    // The match ignores case, so names such as "Item_x" and "item_x" both count.
	    if(keyval.getName().ToLower().StartsWith("item")){
	      ret.Add(keyval);
	    }	    
	  }
	  return ret;
	}
	
	public void ProcessKeys(string parameters){
	  string[] args = parameters.Split(" "[0]);
	  // NPCController forwards the whole string, so args[0] is "global" and the command word is
	  // args[1].
	  switch(args[1]){
	    case "wake":
	      if(args[2] == "player"){ // Wake up the player via special action
	      // Plays misc action 1 for 5.1 seconds, matching the root to an offset from the player
	      // between normalized times 0.66 and 0.80, with position weight only and zero rotation
	      // weight.
	      StartCoroutine(pc.SpecialAction(1, 5.1f, pc.transform.position - new Vector3(0.17f, 0.28f, 0.60f), 0.66f, 0.80f, new MatchTargetWeightMask(Vector3.one, 0f)));
	        
	      }
	      break;
	  }
	}
	
}
