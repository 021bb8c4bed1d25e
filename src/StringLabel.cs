using UnityEngine;

/// <summary>
/// A text looked up through StringManager by its id, formatted with the given parameters, and shown
/// on the TextMesh of its object. With no id the text set in the scene stays as it is.
/// </summary>
public class StringLabel : FontLabel
{
	public string stringId;

	string[] parameters = new string[0];

	/// <summary>
	/// Looks the text up again once the scene's values are in place.
	/// </summary>
	void Start()
	{
		Refresh();
	}

	public override void Refresh()
	{
		if (!display)
		{
			display = GetComponent<TextMesh>();
			if (!display)
			{
				display = gameObject.AddComponent<TextMesh>();
			}
		}

		base.Refresh();

		if (!string.IsNullOrEmpty(stringId))
		{
			display.text = parameters.Length > 0 ? StringManager.Get(stringId, parameters) : StringManager.Get(stringId);
		}
	}

	public void RefreshWithId(string id)
	{
		Refresh(id, new string[0]);
	}

	/// <summary>
	/// Keeps the id and fills its placeholders {0}, {1}... with the parameters.
	/// </summary>
	public void RefreshWithParams(params string[] newParameters)
	{
		Refresh(stringId, newParameters);
	}

	public void Refresh(string id, string[] newParameters)
	{
		stringId = id;
		parameters = newParameters ?? new string[0];
		Refresh();
	}
}
