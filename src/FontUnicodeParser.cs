/*
 * On start, reads the text asset line by line and takes the integer before the first colon on each
 * line as a code point. It then joins the matching characters into a string. int.Parse throws on
 * any line that does not start with an integer.
 */
using System.Collections.Generic;
using UnityEngine;

public class FontUnicodeParser : MonoBehaviour
{
	public TextAsset textAsset;
	
	// Use this for initialization
	void Start ()
	{
		string text = textAsset.text;
		string[] lines = text.Split('\n');
		
		List<int> unicodes = new List<int>();
		
		foreach (string line in lines)
		{
			unicodes.Add(int.Parse(line.Split (':')[0]));
		}
		
		string returnString = string.Empty;
		
		foreach (int unicodeInt in unicodes)
		{
			returnString += char.ConvertFromUtf32(unicodeInt);
		}
	}
}
