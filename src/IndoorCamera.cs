/*
 * Keeps a camera rig centred on the registered player by smoothing toward Persistent.pc each
 * frame, moves the main camera in or out along its own forward axis with vertical input, and spins
 * the rig around its Y axis with horizontal input. Start must run before any following happens,
 * and Persistent.pc must already be set.
 */
using UnityEngine;
using System.Collections;

public class IndoorCamera : MonoBehaviour {

		private Camera mainCamera;
		private bool trackingPlayer = false;
		
		public float zoomSpeed = 10.0f;
		public float minimumZoom = 5.0f;
		public float maximumZoom = 25.0f;
		public float dampTime = 10f;
		private Vector3 vel = Vector3.zero;
		
		// Use this for initialization
		void Start () {
		
			mainCamera = Camera.main;
			StartCoroutine(TrackPlayer());
		
		}
		
		// Update is called once per frame
		void Update () {
			
			//Zoom
			
			float axis = Input.GetAxis("Vertical");
			if(axis > 0.01f || axis < -0.01f){
		 	     
		     float distance = Vector3.Distance(mainCamera.transform.position, transform.position);
		     
		     // The step scales with the current distance and with wall-clock Timer.deltaTime, for
		     // example 1 × 10 × 10 m × 0.02 s = 2, giving a new distance of 8, which lies inside
		     // 5–25.
		     float changeVal = axis * zoomSpeed * distance * Timer.deltaTime;
				
		     if(distance - changeVal < maximumZoom && distance - changeVal > minimumZoom){  
		  
		     mainCamera.transform.Translate(new Vector3(0, 0, changeVal), Space.Self);
		     
		     print("Translating by " + changeVal);
		     
		     }
			}
			
			float horzAxis = Input.GetAxis("Horizontal");
			if(horzAxis > 0.01f || horzAxis < -0.01f){
			transform.Rotate(0, horzAxis, 0, Space.Self);
			}
		
		}
		
		IEnumerator TrackPlayer(){
		
				while(true){
				// vel carries SmoothDamp's velocity between frames.
				transform.position = Vector3.SmoothDamp(transform.position, Persistent.pc.transform.position, ref vel, dampTime);
				yield return null;
				}
		
		}
}
