using UnityEngine;

/// <summary>
/// The nitro button. States: 0 ready, 1 burning, 2 disabled (used up, or a car without nitro).
/// </summary>
public class NitroButton : RaceUIButton
{
	public SpriteRenderer underlay;
	public Sprite[] stateSprites;
	public TextMesh stateDisplay;

	private static readonly string[] stateTexts = { "NITRO", "NITRO ON", "NITRO OFF" };

	public void SetState(int state)
	{
		if (this.stateSprites != null && state < this.stateSprites.Length)
		{
			this.underlay.sprite = this.stateSprites[state];
		}
		this.stateDisplay.text = stateTexts[state];
	}

	public void SetDisabled()
	{
		SetState(2);
		this.pressable = false;
	}
}
