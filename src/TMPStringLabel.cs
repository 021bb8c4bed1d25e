using UnityEngine;
using TMPro;

/// <summary>
/// A text looked up through StringManager by its id, formatted with the given parameters (such as
/// an icon tag and an amount), and shown on the TextMeshPro of its object.
/// </summary>
public class TMPStringLabel : MonoBehaviour
{
	public string stringId;
	public TextMeshPro display;

	string[] parameters = new string[0];

	void Start()
	{
		Refresh();
	}

	public void RefreshWithId(string id)
	{
		Refresh(id);
	}

	public void Refresh(string id, params string[] newParameters)
	{
		stringId = id;
		parameters = newParameters ?? new string[0];
		Refresh();
	}

	void Refresh()
	{
		if (!display)
		{
			display = GetComponent<TextMeshPro>();
			if (!display)
			{
				display = gameObject.AddComponent<TextMeshPro>();
			}
		}

		if (string.IsNullOrEmpty(stringId))
		{
			return;
		}

		display.text = parameters.Length > 0 ? StringManager.Get(stringId, parameters) : StringManager.Get(stringId);
	}
}
