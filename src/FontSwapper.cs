/*
 * Stores font assets and, on SwapMatsToCurrent, sets the main texture of each material in mats to
 * fontTexture.
 */
using UnityEngine;
using TMPro;

public class FontSwapper : MonoBehaviour
{
	[System.Serializable]
	public class FontGroup
	{
		public Font font;
		public Texture2D texture;
	}
	
	public Material[] mats;
	
	public Font font;
	public Texture2D fontTexture;
	
	public TextMeshProFont tmpFont;
	
	public void SwapMatsToCurrent()
	{
		foreach (Material mat in mats)
		{
			mat.mainTexture = fontTexture;	
		}
	}
}
