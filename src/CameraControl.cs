/*
 * Drives an intro sequence on the legacy Animation component. Start gathers the clip names and
 * schedules character hiding and music, while Update plays each clip in turn and, after the last
 * one, hands the camera to the realtime controller. Pressing S jumps to clip 4 and sets the scene
 * to its end state: texts, mirage and spotlights are removed, and the instructions, credits and
 * characters are shown. Start and Update share index, which Start resets to 0 after using it to
 * fill animationNames.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour {
	public GameObject redZoneText,familyRoomText,BOHText,GRText,breakRoomText,ICSText,stacksText,businessText,starringText,writtenByText,instructions;
	public SwingingDoor bohDoor,bohDoor2;
	public Transform sun;
	public GameObject mirage;
	public GameObject spotlight, spotlight2;
	
	/// <summary>
	/// Clip names in the order the Animation component enumerates its states; index is the next one
	/// to play.
	/// </summary>
	string[] animationNames;
	int index  = 0;
	
	public IndoorCamera realtimeCameraController;
	
	public GameObject[] additionalLights;
	
	
	public GameObject ongoingTheme;
	public AudioClip themeTingle;
	
	public GameObject[] characters;
    // Use this for initialization
    IEnumerator Start () {
		animationNames = new string[animation.GetClipCount()];
		foreach(AnimationState anim in animation)
		{
			animationNames[index] = anim.name;
			index ++;
		}
		index = 0;
		
		yield return new WaitForSeconds(1);
		
		foreach(GameObject ch in characters)
			ch.SetActive(false);
		
		// These delays are timed from Start, not from the clips: the tingle plays 96.3 seconds in,
		// and the ongoing theme starts 5 seconds after that.
		yield return new WaitForSeconds(95.3f);
		
		audio.PlayOneShot(themeTingle);
		yield return new WaitForSeconds(5);
		ongoingTheme.SetActive(true);
	}
	
	void Update()
	{
		if(!animation.isPlaying)
		{
			// With 6 clips, indices 0 to 5 play in turn. When index reaches 6 and nothing is
			// playing, control passes to the realtime camera and this component disables itself,
			// so Update stops running.
			if(index < animationNames.Length)
				animation.Play(animationNames[index]);
			else 
			{
				enabled = false;
				realtimeCameraController.gameObject.SetActive(true);
				transform.parent = realtimeCameraController.transform;
				Destroy(sun.gameObject);
				Persistent.pc.enabled = true;
				DestroySpotlightTwo();
			}
			
			
			
			index ++;
		}
		
		if(Input.GetKeyDown(KeyCode.S))
		{
			index = 4;
			animation.Play(animationNames[index]);
			index ++;
			
			StartCoroutine(DisableAllText());
			DisableMirage();
			DestroySpotlightOne();
			DestroySpotlightTwo();
			EnableGameInstructions();
		}
	}
	
	IEnumerator DisableAllText()
	{
		redZoneText.SetActive(false);
		familyRoomText.SetActive(false);
		BOHText.SetActive(false);
		GRText.SetActive(false);
		breakRoomText.SetActive(false);
		ICSText.SetActive(false);
		businessText.SetActive(false);
		yield return new WaitForSeconds(5);
		stacksText.SetActive(false);
	}
	
	void EnableRedZoneText()
	{
		if(redZoneText) redZoneText.SetActive(true);
	}
	
	void EnableBOHText()
	{
		if(BOHText) BOHText.SetActive(true);
	}
	
	void EnableFamilyRoomText()
	{
		print ("Enabling FR Text ");
		if(familyRoomText) familyRoomText.SetActive(true);
	}
	
	void EnableGRText()
	{
		if(GRText) GRText.SetActive(true);
	}
	
	void EnableGameInstructions()
	{
		if(starringText) starringText.SetActive(true);
		if(writtenByText) writtenByText.SetActive(true);
		if(instructions) instructions.SetActive(true);
		foreach(GameObject a in additionalLights)
			Destroy(a);
		foreach(GameObject ch in characters)
			ch.SetActive(true);
	}
	
	void MoveSun()
	{
		sun.position = new Vector3(17.6f,42.2f,-29.1f);
	}
	
	void MoveSunTwo()
	{
		sun.position = new Vector3(27.8f,80.428f,4.5f);
	}
	
	void OpenBOHDoor()
	{
		bohDoor.ForceOpenClockwise();
	}
	
	void OpenBOHDoorTwo()
	{
		bohDoor2.ForceOpenClockwise();
	}
	
	void EnableMirage()
	{
		mirage.SetActive(true);
	}
	
	void DisableMirage()
	{
		mirage.SetActive(false);
	}
	
	void DestroySpotlightOne()
	{
		Destroy(spotlight);
	}
	
	void EnableSpotlightTwo()
	{
		spotlight2.SetActive(true);
	}
	
	void DestroySpotlightTwo()
	{
		Destroy(spotlight2);
	}
}
