/*
 * Raises Interact for whoever enters or leaves its trigger, after triggerAfterTime seconds and
 * with chance triggerLikelihood, or when Action is called. With neither entry nor exit triggering
 * and a positive delay, it fires once at start with a null agent.
 */
using UnityEngine;
using System.Collections;

public class Encounter : MonoBehaviour {
	
	public delegate void EncounterDelegate(Transform agent);
	
	public event EncounterDelegate Interact;
	
	/// <summary>
	/// Only triggerOnAction starts true; the other flags default to false.
	/// </summary>
	public bool triggerOnExit,triggerOnEntrance,triggerOnPlayer, triggerOnNPC,triggerOnAction = true;
	public float triggerAfterTime, triggerLikelihood = 1;
	
	bool debug = false;
	void Start()
	{
		SphereCollider sphere = GetComponent<SphereCollider>();
		if(sphere)
			sphere.isTrigger = true;
		if(!triggerOnExit && !triggerOnEntrance && triggerAfterTime > 0)
		{
			StartCoroutine(DelayedInteract(null));
		}
		
	}
	
	void OnTriggerEnter(Collider col)
	{
		// Random.value lies between 0 and 1, so a likelihood of 1 always passes and 0.25 passes
		// about a quarter of the time.
		if(!triggerOnEntrance || Random.value >= triggerLikelihood) return;
		var rootTag = col.transform.root.gameObject.tag;
		if(rootTag == "Player")
		{
			if(debug) print("is a player");
			if(triggerOnPlayer)
				StartCoroutine(DelayedInteract(col.transform.root));
		}
		else if(rootTag == "NPC")
		{
			if(triggerOnNPC)
			{
				if(debug) print ("Triggering on NPC");
				StartCoroutine(DelayedInteract(col.transform.root));
			}
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if(!triggerOnExit || Random.value >= triggerLikelihood) return;
		// The player is found through the attached rigidbody's tag; every other leaving collider
		// counts as an NPC.
		if(col.attachedRigidbody && col.attachedRigidbody.gameObject.tag == "Player")
		{
			if(triggerOnPlayer)
				StartCoroutine(DelayedInteract(col.transform.root));
		}
		else if(triggerOnNPC)
		{	
			StartCoroutine(DelayedInteract(col.transform.root));
		}
	}
	
	protected IEnumerator DelayedInteract(Transform agent)
	{
		yield return new WaitForSeconds(triggerAfterTime);
		print (gameObject.name+ " interacting with " + (agent ? agent.gameObject.name : "nothing"));
		if(Interact != null)
			Interact(agent);
	}
	
	public void Action(Transform agent)
	{
		if(!triggerOnAction) return;
		StartCoroutine(DelayedInteract(agent));
	}
}
