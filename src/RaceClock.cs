using System;
using UnityEngine;

/// <summary>
/// The rev counter. The arrow shows the RPM against the perfect shift RPM of the current gear,
/// which always sits at perfectShare of the dial (where perfectPoint is placed), next to the gear,
/// the speed and the result of the last shift.
/// </summary>
public class RaceClock : MonoBehaviour
{
	public Transform arrow;
	public Transform perfectPoint;
	public TextMesh rpmDisplay;
	public TextMesh gearDisplay;
	public TextMesh speedDisplay;
	public TextMesh shiftDisplay;

	// Arrow angles at the empty and the full dial.
	public float minAngle = 120f;
	public float maxAngle = -120f;
	public float perfectShare = 0.8f;
	// Share of the dial per second the arrow travels after a shift, instead of jumping down.
	public float arrowSpeed = 1.5f;

	private Car car;
	private int[] perfectRPMs;
	private float arrowShare;
	private float targetShare;
	private bool limitArrow;
	private bool frozen;
	// What the shift button showed in the last frame, so a shift is judged as the player saw it.
	private Car.ShiftType seenShiftType;
	private float seenShare;

	public void SetCar(Car car)
	{
		this.car = car;
		this.perfectRPMs = car.GetPerfectShiftRPMs();
		this.shiftDisplay.text = "";
		this.frozen = false;
		ForceRefreshArrow();
	}

	public void RaceStarted()
	{
		// At the launch the potential shift type tells how well the revs were held.
		this.shiftDisplay.text = ShiftText(this.seenShiftType) + " start";
	}

	public void GearShifted()
	{
		RefreshTexts();
	}

	public void UseArrowSpeed()
	{
		this.shiftDisplay.text = ShiftText(this.seenShiftType) + " shift";
		this.limitArrow = true;
	}

	public void ForceRefreshArrow()
	{
		if (!this.car)
		{
			return;
		}
		this.limitArrow = false;
		this.targetShare = GetTargetShare();
		this.arrowShare = this.targetShare;
		this.seenShiftType = this.car.CurrentPotentialShiftType;
		this.seenShare = this.arrowShare;
		ApplyArrow();
		RefreshTexts();
	}

	/// <summary>
	/// Time is frozen for the notice, and the arrow goes back to where it stood when the player
	/// shifted, so the early shift can be seen on the dial.
	/// </summary>
	public void TutorialShiftedTooFast()
	{
		this.frozen = true;
		this.arrowShare = this.seenShare;
		ApplyArrow();
	}

	public void TutorialNoticeEnded()
	{
		this.frozen = false;
	}

	private void Update()
	{
		if (!this.car || this.frozen)
		{
			return;
		}
		this.seenShiftType = this.car.CurrentPotentialShiftType;
		this.seenShare = this.arrowShare;

		this.targetShare = GetTargetShare();
		if (this.limitArrow)
		{
			float step = this.arrowSpeed * Time.deltaTime;
			if (Mathf.Abs(this.targetShare - this.arrowShare) <= step)
			{
				this.arrowShare = this.targetShare;
				this.limitArrow = false;
			}
			else
			{
				this.arrowShare += this.targetShare > this.arrowShare ? step : -step;
			}
		}
		else
		{
			this.arrowShare = this.targetShare;
		}
		ApplyArrow();
		RefreshTexts();
	}

	private float GetTargetShare()
	{
		// Indexed by gear like the AI's shift points; top gear keeps the last shift point.
		int perfectRPM = this.perfectRPMs.Length > 0 ? this.perfectRPMs[Mathf.Clamp(this.car.GearNum, 0, this.perfectRPMs.Length - 1)] : 0;
		if (perfectRPM <= 0)
		{
			return 0f;
		}
		return Mathf.Clamp01(this.car.RPM / perfectRPM * this.perfectShare);
	}

	private void ApplyArrow()
	{
		if (this.arrow)
		{
			this.arrow.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(this.minAngle, this.maxAngle, this.arrowShare));
		}
	}

	private void RefreshTexts()
	{
		this.rpmDisplay.text = ((int)Math.Round(this.car.RPM)).ToString();
		this.gearDisplay.text = this.car.GearNum == 0 ? "N" : this.car.GearNum.ToString();
		this.speedDisplay.text = ((int)Math.Round(this.car.Speed)).ToString();
	}

	private static string ShiftText(Car.ShiftType shiftType)
	{
		switch (shiftType)
		{
			case Car.ShiftType.VeryEarly:
				return "Very early";
			case Car.ShiftType.Early1:
			case Car.ShiftType.Early2:
			case Car.ShiftType.Early3:
				return "Early";
			case Car.ShiftType.Good:
				return "Good";
			case Car.ShiftType.Perfect:
				return "Perfect";
			default:
				return "Late";
		}
	}
}
