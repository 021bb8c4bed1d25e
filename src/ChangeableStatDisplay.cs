using UnityEngine;

/// <summary>
/// A stat out of maxValue with a change on top of it, such as an upgrade would bring: the bar shows
/// the value and then the change, the texts show both numbers.
/// </summary>
public class ChangeableStatDisplay : MonoBehaviour
{
	public ColoredBar bar;
	public TextMesh valueDisplay;
	public TextMesh changeDisplay;
	public float maxValue = 100f;

	public void Set(int value, int change)
	{
		bar.Set(value / maxValue, change / maxValue, 0f);

		valueDisplay.text = value.ToString();
		// A change of zero shows nothing.
		changeDisplay.text = change == 0 ? string.Empty : (change > 0 ? "+" : "") + change;
	}
}
