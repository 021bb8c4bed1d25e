using UnityEngine;

/// <summary>
/// A racer's share of the distance: the bar is scaled along x from its full size, and the percent
/// is shown beside it.
/// </summary>
public class RaceProgressBar : MonoBehaviour
{
	public Transform bar;
	public SpriteRenderer barSprite;
	public TextMesh progressDisplay;

	private Vector3 fullScale;
	private bool initialized;

	private void Awake()
	{
		Init();
	}

	// Set can come before Awake when the bar is built in the same frame.
	private void Init()
	{
		if (!this.initialized && this.bar)
		{
			this.fullScale = this.bar.localScale;
			this.initialized = true;
		}
	}

	public void Set(float progress)
	{
		Init();
		progress = Mathf.Clamp01(progress);
		Vector3 scale = this.fullScale;
		scale.x = this.fullScale.x * progress;
		this.bar.localScale = scale;
		this.progressDisplay.text = (int)(progress * 100f) + "%";
	}

	public void SetBarColor(Color color)
	{
		this.barSprite.color = color;
	}
}
