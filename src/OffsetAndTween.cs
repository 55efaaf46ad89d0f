/*
 * Moves the object by positionOffset at start, waits delay plus up to randomExtraTimeRange
 * seconds, then tweens it back to its original position over 7 seconds.
 */
using UnityEngine;
using System.Collections;

public class OffsetAndTween : MonoBehaviour {

		Vector3 originalPosition;
		public float delay;
		public float randomExtraTimeRange;
		public Vector3 positionOffset;
		private float riseDuration = 7.0f;
		
		// Use this for initialization
		IEnumerator Start () {
			originalPosition = transform.position;
			transform.position += positionOffset;
			yield return new WaitForSeconds(delay + (randomExtraTimeRange * Random.value));
			LeanTween.move(gameObject, originalPosition, riseDuration);
		}
}
