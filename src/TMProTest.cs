/*
 * Finds the first g with two spaces on each side, sets that character to a space in the text info,
 * and moves the sprite to the centre of its bounds. The position is scaled by the text's x scale
 * and offset by the text's local position.
 */
using UnityEngine;

public class TMProTest : MonoBehaviour
{
	public TMPro.TextMeshPro display;
	
	public SpriteRenderer pic;
	
	void Start () 
	{
		int gIndex = display.text.IndexOf("  g  ");
		
		if (gIndex != -1)
		{
			// IndexOf returns the first of the two leading spaces, so adding 2 lands on the g.
			gIndex += 2;
			TMPro.TMP_CharacterInfo charInfo = display.textInfo.characterInfo[gIndex];
			
			charInfo.character = ' ';
			
			display.textInfo.characterInfo[gIndex] = charInfo;
			
			pic.transform.localPosition = ((charInfo.topRight + charInfo.bottomLeft) / 2) * display.transform.localScale.x + display.transform.localPosition;
		}
		
	}
}
