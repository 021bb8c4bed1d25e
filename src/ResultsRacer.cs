using UnityEngine;

/// <summary>
/// Holds no behaviour; its empty Start and Update only mark where per-frame logic would go.
/// </summary>
public class ResultsRacer : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
