using UnityEngine;
using TMPro;
using DG.Tweening;


/// <summary>
/// Has no behaviour; only the component itself takes effect.
/// </summary>
public class MainLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
