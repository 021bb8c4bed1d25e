// Stand-in for TextMeshPro (TMPro): a text component whose text shows on screen, laid out one unit per character.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		string shownText = string.Empty;
		string laidOutText;
		TMP_TextInfo info;

		public string text
		{
			get { return shownText; }
			set { shownText = value ?? string.Empty; }
		}

		public Color color = Color.white;

		// Rebuilt when the text changes; edits made to it in between are kept.
		public TMP_TextInfo textInfo
		{
			get
			{
				if (info == null || laidOutText != shownText)
				{
					info = new TMP_TextInfo(shownText);
					laidOutText = shownText;
				}
				return info;
			}
		}

		public override string ScreenText => text;
	}

	public class TMP_TextInfo
	{
		public TMP_CharacterInfo[] characterInfo;

		internal TMP_TextInfo(string text)
		{
			characterInfo = new TMP_CharacterInfo[text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				characterInfo[i].character = text[i];
				characterInfo[i].bottomLeft = new Vector3(i, 0f, 0f);
				characterInfo[i].topRight = new Vector3(i + 1, 1f, 0f);
			}
		}
	}

	public struct TMP_CharacterInfo
	{
		public char character;
		public Vector3 bottomLeft;
		public Vector3 topRight;
	}

	public class TextMeshProFont : ScriptableObject
	{
	}
}
