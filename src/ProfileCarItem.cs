/*
 * Writes a car's name and rating, and optionally its best time, into text meshes; the two-argument
 * Set leaves the best-time text unchanged.
 */
using Path = System.IO.Path;
using UnityEngine;


public class ProfileCarItem : MonoBehaviour 
{
	public TextMesh nameDisplay;
	public TextMesh ratingDisplay;
	public TextMesh bestTimeDisplay;

	public void Set(string name, string rating)
	{
		nameDisplay.text = name;
		ratingDisplay.text = rating;
	}

	public void Set(string name, string rating, string bestTime)
	{
		nameDisplay.text = name;
		ratingDisplay.text = rating;
		bestTimeDisplay.text = bestTime;
	}

}
