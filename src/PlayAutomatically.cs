/*
 * Plays the renderer's movie texture, pauses it after 0.5 seconds, then resumes it after another
 * 8.5 seconds; looping is set only when loop is true.
 */
using UnityEngine;
using System.Collections;

public class PlayAutomatically : MonoBehaviour {
		private MovieTexture worldMap;
		public bool loop;
		public float durToPause = 0.5f;
		public float durToPlay = 8.5f;
		
		IEnumerator Start () {
			worldMap = renderer.material.mainTexture as MovieTexture;
			if(loop){
				worldMap.loop = true;
			}
			worldMap.Play();
			yield return new WaitForSeconds(durToPause);
			worldMap.Pause();
			yield return new WaitForSeconds(durToPlay);
			worldMap.Play();
		}
		
		void Update () {
		    
		}
}
