using UnityEngine;

/// <summary>
/// Empty component that does nothing yet.
/// </summary>
public class ObjectMover : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
