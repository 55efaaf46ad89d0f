/*
 * Spins the object each frame by the X, Y and Z amounts times 4 degrees per second, using a vector
 * built once in Start.
 */
using UnityEngine;

public class RotateSlow : MonoBehaviour 
{
	public Vector3 randomVect;
	public float Xamount = 1.0f;
	public float Yamount = 1.0f;
	public float Zamount = 1.0f;
	
	private float speed = 4;
		
	void Start()
	{
		randomVect = new Vector3(Xamount, Yamount, Zamount);
	}
	void Update()
	{
		transform.Rotate(randomVect * Time.deltaTime*speed);
	}
}
