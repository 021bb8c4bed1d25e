/*
 * Stretches an arrow built from a scaled main block and a tip block. The length is clamped, the
 * main block's x scale becomes length minus tip width, and the tip is placed at its end.
 */
using UnityEngine;

public class ResultsArrow : MonoBehaviour
{

	public Transform mainBlock;
	public Transform arrowBlock;
	public float mainWidth;
	public float arrowWidth;
	public float minWidth;
	public float maxWidth;
	public float start;


	public void SetLength(float length)
	{
		length = Mathf.Clamp(length, minWidth, maxWidth);

		// For example, length 100 with arrowWidth 20 gives a main scale of 80, and the tip sits at
		// start + 80.
		float factor = (length - arrowWidth) / mainWidth;
		Vector3 mainBlockScale = this.mainBlock.localScale;
		mainBlockScale.x = this.mainWidth * factor;
		this.mainBlock.localScale = mainBlockScale;
		this.mainBlock.SetLocalPositionX(start);
		this.arrowBlock.SetLocalPositionX(start + mainBlockScale.x);
	}

	public void SetProgress(float progress)
	{
		// Progress 0 maps to minWidth and 1 to maxWidth; values outside that range are clamped by
		// SetLength.
		this.SetLength(this.minWidth + (this.maxWidth - this.minWidth) * progress);
	}

	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

}
