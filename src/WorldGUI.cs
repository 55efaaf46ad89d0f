/*
 * Copies the inspector-assigned UI objects into static fields in Awake, so other code can reach
 * them without holding this component. These fields are valid only after this Awake has run, and a
 * later instance overwrites them.
 */
using UnityEngine;

public class WorldGUI : MonoBehaviour {

	public UIManager uiManagerObject;
	public static UIManager uiManager;
	
	public Camera guiCameraObject;
	public static Camera guiCamera;
	public UIBistateInteractivePanel dialoguePanelObject;
	public static UIBistateInteractivePanel dialoguePanel;
	
	public SpriteText npcTextObject;
	public static SpriteText npcText;
	
	public UIButton parchmentObject;
	public static UIButton parchment;
	
	public void Awake(){
	
		uiManager = uiManagerObject;
		dialoguePanel = dialoguePanelObject;
		
		npcText = npcTextObject;
		
		
	   	guiCamera = guiCameraObject;
	   	
	   	parchment = parchmentObject;
	}
}
