/*
 * Writes two preformatted time strings into the quarter and half time text meshes.
 */
using Path = System.IO.Path;
using UnityEngine;


public class ProfileTierItem : MonoBehaviour 
{
	public TextMesh quarterTimeDisplay;
	public TextMesh halfTimeDisplay;

	public void SetTimes(string quarterTime, string halfTime)
	{
		this.quarterTimeDisplay.text = quarterTime;
		this.halfTimeDisplay.text = halfTime;
	}
}
