using DG.Tweening;
using UnityEngine;

/// <summary>
/// The cash earned in a race, line by line (base, ideal shifts, ideal start, decal bonus) and in
/// total, and the premium currency; the numbers count up from zero.
/// </summary>
public class ResultsRewards : MonoBehaviour
{
	public TextMesh baseDisplay;
	public TextMesh shiftDisplay;
	public TextMesh startDisplay;
	public TextMesh decalDisplay;
	public TextMesh totalDisplay;
	public TextMesh premiumDisplay;
	public GameObject decalGroup;
	public GameObject premiumGroup;

	private int baseCash;
	private int shiftCash;
	private int startCash;
	private int decalCash;
	private int premium;
	private Tweener countTween;

	public void SetAnimated(int baseCash, int shiftCash, int startCash, int decalCash, int premium, float duration)
	{
		this.baseCash = baseCash;
		this.shiftCash = shiftCash;
		this.startCash = startCash;
		this.decalCash = decalCash;
		this.premium = premium;
		// Lines that pay nothing are left out.
		this.decalGroup.SetActive(decalCash > 0);
		this.premiumGroup.SetActive(premium > 0);

		KillTween();
		Show(0f);
		this.countTween = DOTween.To(Show, 0f, 1f, duration).SetEase(Ease.OutQuad);
	}

	public void ForceFinish()
	{
		KillTween();
		Show(1f);
	}

	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

	private void KillTween()
	{
		if (this.countTween != null && this.countTween.IsActive())
		{
			this.countTween.Kill();
		}
		this.countTween = null;
	}

	private void Show(float progress)
	{
		// The total is the sum of the lines, as the reward the race pays.
		int total = this.baseCash + this.shiftCash + this.startCash + this.decalCash;
		this.baseDisplay.text = Format(this.baseCash, progress);
		this.shiftDisplay.text = Format(this.shiftCash, progress);
		this.startDisplay.text = Format(this.startCash, progress);
		this.decalDisplay.text = Format(this.decalCash, progress);
		this.totalDisplay.text = Format(total, progress);
		this.premiumDisplay.text = Format(this.premium, progress);
	}

	private static string Format(int value, float progress)
	{
		return ((int)(value * progress)).ToString("n0", FormatHelper.numberFormatter);
	}
}
