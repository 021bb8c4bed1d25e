/*
 * Turns a string-keyed dictionary into indented lines of readable text, recursing into nested
 * dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

public static class JSONPrinter
{
	public static string Print(Dictionary<string, object> dictionary)
	{
		return Print(dictionary, String.Empty);
	}

	/// <summary>
	/// Each nesting level adds a tab to indent. Lists print on one line, such as "k =&gt;
	/// array(1,2)".
	/// </summary>
	public static string Print(Dictionary<string, object> dictionary, string indent)
	{
		string returnString = String.Empty;
		
		foreach (KeyValuePair<string, object> item in dictionary)
		{
			if (item.Value is Dictionary<string,object>) 
			{
				// A nested dictionary prints as "key => dict(" followed by its entries one tab
				// deeper, then a closing bracket at this level's indent. Every line starts with
				// the indent plus one space.
				returnString = returnString + indent + " " + item.Key + " => dict(\n" + 
					Print((Dictionary<string,object>)item.Value, "\t" + indent) + indent + ")\n";
			}
			else if (item.Value is IList) 
			{
				returnString = returnString + indent + " " + item.Key + " => array(";
				IList list = item.Value as IList;
				if (list.Count > 0) 
				{
					// Every element except the last is followed by a comma, so [1,2,3] prints as
					// array(1,2,3), and an empty list prints as array().
					for (int i = 0; i < list.Count - 1; i++) 
					{
						returnString = returnString + list[i] + ",";
					}
					returnString = returnString + list[list.Count - 1] + ")\n";
				}
				else 
				{
					returnString += ")\n";
				}
			}
			else 
			{
				// Any other value, including a string, prints through its ToString.
				returnString = returnString + indent + " " + item.Key + " => " + item.Value + "\n";
			}
		}
		return returnString;
	}
}
