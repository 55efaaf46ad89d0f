/*
 * Starts the laptop with its lid shut and its screen dark, waits 33–37 seconds, tweens the lid
 * open over 3 seconds, and then restores the screen's original material.
 */
using UnityEngine;
using System.Collections;

public class LaptopControl : MonoBehaviour {
	
	private Transform screen;
	private Transform lid;
	public Material screenOff;
	private Material screenOn; //cache it
	private float delayToLidOpen = 33.0f;
	private float plusRandomTimeToLidOpen = 4.0f;
	private float lidOpenDuration = 3.0f;
	private float plusRandomTimeToScreenOn = 5.0f;
	
	IEnumerator Start () {
		lid = transform.Find("Lid");
		screen = lid.Find("Screen");
		
		lid.localRotation = Quaternion.Euler(90, 0, 0);
		// The screen's own material is cached here before being swapped for screenOff, so it can
		// be put back once the lid is open.
		screenOn = screen.renderer.material;
		screen.renderer.material = screenOff;
		
		yield return new WaitForSeconds(delayToLidOpen + plusRandomTimeToLidOpen * Random.value);
	
		Hashtable easeType = new Hashtable();
		easeType.Add("ease", LeanTweenType.easeInOutQuad);
		LeanTween.rotateLocal(lid.gameObject, new Vector3(0, 0, 0), lidOpenDuration, easeType);
		
		yield return new WaitForSeconds(lidOpenDuration);
		screen.renderer.material = screenOn;
	}
	

	void Update () {
	
	}
}
