using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives each object an ID that is unique in the scene and stays the same from run to run, so
/// saved state can be keyed on it. An ID set in the Inspector stays; one left at 0 takes the next
/// free number when the component wakes, which follows the scene's order.
/// </summary>
public class AssignUniqueID : MonoBehaviour {
	
	public int uniqueID;
	static List<AssignUniqueID> assigned = new List<AssignUniqueID>();
	
	public int readOnlyID
	{
		get { return uniqueID; }
	}
	
	void Awake () {
		if(uniqueID == 0)
		{
			uniqueID = 1;
			while(assigned.Exists(other => other.uniqueID == uniqueID))
				uniqueID++;
		}
		assigned.Add(this);
	}
	
	void OnDestroy () {
		assigned.Remove(this);
	}
}
