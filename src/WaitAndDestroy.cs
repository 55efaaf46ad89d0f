using UnityEngine;
using System.Collections;

public class WaitAndDestroy : MonoBehaviour {

		public float durationToVisible;
		public float duration = 9f;
		
		// Use this for initialization
		IEnumerator Start () {
			// The renderer is hidden for durationToVisible seconds. The object is then destroyed
			// duration seconds after it appears, so its whole life is the sum of the two.
			renderer.enabled = false;
			yield return new WaitForSeconds(durationToVisible);
			renderer.enabled = true;
			yield return new WaitForSeconds(duration);
			Object.Destroy(gameObject);
		}
		
		// Update is called once per frame
		void Update () {
		
		}
}
