using UnityEngine;

/// <summary>
/// A bar whose fill is scaled along x from empty (0) to its full width in the scene (1), with its
/// percentage written beside it.
/// </summary>
public class ProgressBar : MonoBehaviour
{
	public Transform fill;
	public TextMesh percentDisplay;

	bool initialized = false;
	Vector3 fullScale;

	void Awake()
	{
		Init();
	}

	public void Init()
	{
		if (initialized || !fill)
		{
			return;
		}

		fullScale = fill.localScale;
		initialized = true;
	}

	public void Set(float progress)
	{
		// Init here covers Set being called before Awake has run.
		Init();

		Vector3 scale = fullScale;
		scale.x = Mathf.Clamp01(progress) * fullScale.x;
		fill.localScale = scale;
		percentDisplay.text = (int)(Mathf.Clamp01(progress) * 100f + 0.5f) + "%";
	}
}
