// Stand-in for the Unity engine's built-in components (namespace UnityEngine): transforms, camera,
// legacy animation, animator, navigation agent, simple physics, renderer and sound. Clips are blank
// placeholders and nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// The scripts move and turn things in their own space only.
	public enum Space { Self }

	// Parent, children and a pose; no scale, but a stored localScale.
	public sealed class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		// Multiplying gives a unit quaternion, also for a localRotation never set.
		public Quaternion rotation
		{
			get { return parent == null ? localRotation * Quaternion.identity : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value * Quaternion.identity : Quaternion.Inverse(parent.rotation) * value; }
		}

		// Setting it keeps the world pose.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if(parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return parent == null ? this : parent.root; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Transform Find(string name) { return children.Find(c => c.name == name); }
		public Vector3 InverseTransformPoint(Vector3 position) { return Quaternion.Inverse(rotation) * (position - this.position); }
		public void Translate(Vector3 translation, Space relativeTo) { position += rotation * translation; }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z, Space.Self); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}

	// A pinhole camera with a 60 degree vertical field of view; z is depth along its forward.
	public sealed class Camera : Behaviour
	{
		static readonly float focalLength = Screen.height / 2 / MathF.Tan(MathF.PI / 6);

		public static Camera main { get { return Engine.All<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float scale = focalLength / local.z;
			return new Vector3(Screen.width / 2f + local.x * scale, Screen.height / 2f + local.y * scale, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float scale = position.z / focalLength;
			return transform.position + transform.rotation * new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, position.z);
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		public string name;
		internal AnimationClip clip;
		internal float time;
	}

	// Legacy animation: clips enumerate in the order added; each event calls its function on the
	// object's scripts when the playing clip passes its time.
	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationState playing;

		public bool isPlaying { get { return playing != null; } }
		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName, clip = clip }); }
		public int GetClipCount() { return states.Count; }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		public bool Play(string animation)
		{
			playing = states.Find(s => s.name == animation);
			if(playing != null) playing.time = 0;
			return playing != null;
		}

		internal void Advance(float deltaTime)
		{
			AnimationState state = playing;
			if(state == null) return;
			float from = state.time;
			state.time += deltaTime;
			bool ended = state.time >= state.clip.length;
			foreach(AnimationEvent e in state.clip.events)
				if(e.time >= from && (e.time < state.time || ended)) Engine.SendAll(gameObject, e.functionName);
			if(ended && playing == state) playing = null;
		}
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	public enum AvatarTarget { Root }

	public struct MatchTargetWeightMask
	{
		public Vector3 positionXYZWeight;
		// Rotations are not matched here.
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; }
	}

	// Parameters by hash; the state is "Misc n" while MiscIndex is n >= 0, else "Default". Root
	// motion of the blank clips is the forward times the Speed parameter.
	public sealed class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		Dictionary<int, float> parameters = new Dictionary<int, float>();
		int state = StringToHash("Default");
		bool matching;
		Vector3 matchPosition, matchWeight;

		public Vector3 deltaPosition { get; private set; }
		public Quaternion rootRotation { get { return transform.rotation; } }
		public Vector3 rootPosition
		{
			get
			{
				Vector3 root = transform.position + deltaPosition, gap = matchPosition - root;
				if(matching) root += new Vector3(gap.x * matchWeight.x, gap.y * matchWeight.y, gap.z * matchWeight.z);
				return root;
			}
		}

		public static int StringToHash(string name)
		{
			int hash = 17;
			foreach(char c in name) hash = hash * 31 + c;
			return hash;
		}

		float Get(string name) { parameters.TryGetValue(StringToHash(name), out float value); return value; }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value ? 1 : 0; }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }

		// Moves the value toward the target by deltaTime / dampTime of the gap.
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			parameters.TryGetValue(id, out float now);
			parameters[id] = dampTime <= 0 ? value : now + (value - now) * Math.Min(1, deltaTime / dampTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = state }; }

		// The root position takes the target's weighted axes in the next animation step.
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
		{
			matching = true;
			this.matchPosition = matchPosition;
			matchWeight = weightMask.positionXYZWeight;
		}

		internal void Advance(float deltaTime)
		{
			bool misc = parameters.TryGetValue(StringToHash("MiscIndex"), out float index) && index >= 0;
			state = StringToHash(misc ? "Misc " + index : "Default");
			deltaPosition = transform.forward * Get("Speed") * deltaTime;
			if(!Engine.SendAll(gameObject, "OnAnimatorMove")) transform.position += deltaPosition;
			matching = false;
		}
	}

	// Straight paths with no obstacles; a path is ready at once.
	public sealed class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, radius = 0.5f, acceleration = 8, stoppingDistance, height = 2, baseOffset;
		public bool updatePosition = true, updateRotation = true;
		public Vector3 velocity;
		bool hasDestination, stopped;
		Vector3 destination;

		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, destination) : 0; } }
		public Vector3 desiredVelocity
		{
			get { return stopped || remainingDistance <= stoppingDistance ? Vector3.zero : (destination - transform.position).normalized * speed; }
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasDestination = true;
			return true;
		}
		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }

		internal void Advance(float deltaTime)
		{
			if(updatePosition && !stopped) transform.position += velocity * deltaTime;
		}
	}

	public enum RigidbodyConstraints { FreezeRotation }

	// Settings are kept; nothing pushes.
	public sealed class Rigidbody : Component
	{
		public bool isKinematic;
		public RigidbodyConstraints constraints;
	}

	// Every collider is a sphere or a vertical capsule at its object's position.
	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;
		public float radius = 0.5f;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for(Transform t = transform; t != null; t = t.parent)
					if(t.GetComponent<Rigidbody>()) return t.GetComponent<Rigidbody>();
				return null;
			}
		}

		internal virtual float halfSegment { get { return 0; } }

		internal bool Reaches(Vector3 point, float pointHalfSegment, float pointRadius)
		{
			Vector3 mine = transform.position + center;
			float dx = mine.x - point.x, dz = mine.z - point.z;
			float dy = Math.Max(0, Math.Abs(mine.y - point.y) - halfSegment - pointHalfSegment);
			float reach = radius + pointRadius;
			return dx * dx + dy * dy + dz * dz <= reach * reach;
		}

		internal bool Touches(Collider other) { return Reaches(other.transform.position + other.center, other.halfSegment, other.radius); }
	}

	public sealed class SphereCollider : Collider { }

	public class CapsuleCollider : Collider
	{
		public float height = 2;
		internal override float halfSegment { get { return Math.Max(0, height / 2 - radius); } }
	}

	public sealed class CharacterController : CapsuleCollider
	{
		// Never below the flat floor at y = 0.
		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			transform.position = new Vector3(p.x, Math.Max(0, p.y), p.z);
		}
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Engine.All<Collider>().Where(c => c.Reaches(position, 0, radius)).ToArray();
		}

		// A trigger and another collider, one with a Rigidbody or being a CharacterController, that
		// start or stop touching tell both objects' scripts.
		internal static void UpdateTriggers()
		{
			List<Collider> all = Engine.All<Collider>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < all.Count; i++)
				for(int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if(a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Moving(a, b) && a.Touches(b)) now.Add((a, b));
				}
			foreach((Collider a, Collider b) in now.Except(touching)) Tell(a, b, "OnTriggerEnter");
			foreach((Collider a, Collider b) in touching.Except(now).ToList())
				if(a && b) Tell(a, b, "OnTriggerExit");
			touching = now;
		}

		static bool Moving(Collider a, Collider b)
		{
			return a.attachedRigidbody || b.attachedRigidbody || a is CharacterController || b is CharacterController;
		}

		static void Tell(Collider a, Collider b, string message)
		{
			Engine.SendAll(a.gameObject, message, b);
			Engine.SendAll(b.gameObject, message, a);
		}
	}

	public class Texture : Object { }

	public class MovieTexture : Texture
	{
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public sealed class Renderer : Behaviour
	{
		public Material material;
	}

	public class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		// Nothing is heard: the clip's name is written instead.
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("(sound: " + clip.name + ")"); }
	}
}
