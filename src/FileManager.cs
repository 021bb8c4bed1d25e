using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads the raw TSV sheets and the translation files. A translation file is XML: a root element
/// holding one &lt;string id="key"&gt;text&lt;/string&gt; per text.
/// </summary>
public static class FileManager
{
	private const string TranslationSheetPath = "Assets/Res/Raw/translation.tsv";
	private const string TranslationFolder = "src/Resources/XML/Translation/";

	/// <summary>
	/// One row per non-empty line, one cell per tab-separated column.
	/// </summary>
	public static string[][] GetMatrixFromTSVFile(string path)
	{
		return File.ReadAllLines(path)
			.Where(line => line.Trim().Length > 0)
			.Select(line => line.Split('\t'))
			.ToArray();
	}

	public static Dictionary<string, string> ParseTranslationFile(string resourcePath)
	{
		TextAsset asset = Resources.Load<TextAsset>(resourcePath);
		var strings = new Dictionary<string, string>();
		// A language without its file has no strings, as StringManager keeps when its first load fails.
		if (asset == null)
			return strings;
		foreach (XElement element in XDocument.Parse(asset.text).Root.Elements("string"))
		{
			strings[(string)element.Attribute("id")] = element.Value;
		}
		return strings;
	}

	/// <summary>
	/// The translation sheet has the ids in its first column and one column per language, headed by
	/// the language id; each language column is written to its own translation file.
	/// </summary>
	public static void CreateTranslationFromRaw()
	{
		string[][] sheet = GetMatrixFromTSVFile(TranslationSheetPath);
		Directory.CreateDirectory(TranslationFolder);
		for (int column = 1; column < sheet[0].Length; column++)
		{
			var root = new XElement("strings");
			for (int row = 1; row < sheet.Length; row++)
			{
				if (column < sheet[row].Length && sheet[row][column].Length > 0)
					root.Add(new XElement("string", new XAttribute("id", sheet[row][0]), sheet[row][column]));
			}
			new XDocument(root).Save(TranslationFolder + sheet[0][column].Trim() + ".xml");
		}
	}
}
