/*
 * Applies a fixed NPC setup. It links the agent and animator into NPCController, sets agent,
 * rigidbody and collider values, and tags the object NPC, which Encounter checks on root objects.
 */
using UnityEngine;

/// <summary>
/// Configures the NPC.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
[ExecuteInEditMode()]

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CombineAndAtlas))]
[RequireComponent(typeof(NPCController))]
[RequireComponent(typeof(Dialogue))]
[RequireComponent(typeof(CapsuleCollider))]
public class ConfigureNPC : MonoBehaviour {
	
	// the common animator controller for all the NPCs
	public RuntimeAnimatorController defaultAnimController;

	void Start () {
		NavMeshAgent navAgent = GetComponent<NavMeshAgent>();
		Rigidbody rb = GetComponent<Rigidbody>();
		CapsuleCollider col = GetComponent<CapsuleCollider>();
		
		Animator animator = GetComponent<Animator>();
		NPCController npcController = GetComponent<NPCController>();
		animator.runtimeAnimatorController = defaultAnimController;
		
		navAgent.speed = 1.5f;
		navAgent.radius = 0.3f;
		navAgent.acceleration = 4f;
		navAgent.stoppingDistance = 0.5f;
		navAgent.height = 1.8f;
		navAgent.baseOffset = -0.03f;
		
		npcController.navAgent = navAgent;
		npcController.animator = animator;
		
		// Kinematic, so physics forces don't move the NPC, while the trigger collider still
		// reports contacts.
		rb.isKinematic = true;
		rb.constraints = RigidbodyConstraints.FreezeRotation;
		
		col.center = new Vector3(0,0.83f,0);
		col.radius = 0.22f;
		col.height = 2.0f;
		col.isTrigger = true;
		gameObject.tag = "NPC";
		
		// Removing itself at once means the setup runs only once per object; with
		// ExecuteInEditMode, that can happen in the editor.
		DestroyImmediate(this);
	}
	
}
