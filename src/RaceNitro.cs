using UnityEngine;

/// <summary>
/// The nitro gauge: the bar and the seconds of nitro the car has left, lit while it burns.
/// </summary>
public class RaceNitro : MonoBehaviour
{
	public Transform bar;
	public TextMesh timeDisplay;
	public GameObject activeGlow;

	private Car car;
	private float fullTime;
	private Vector3 fullScale;
	private bool initialized;

	public void SetCar(Car car)
	{
		Init();
		this.car = car;
		this.fullTime = car.NitroCurrentTime;
		this.activeGlow.SetActive(false);
		// Cars without nitro show no gauge.
		this.gameObject.SetActive(car.HasNitro);
		Refresh();
	}

	public void NitroStarted()
	{
		this.activeGlow.SetActive(true);
	}

	public void NitroStopped()
	{
		this.activeGlow.SetActive(false);
		Refresh();
	}

	private void Init()
	{
		if (!this.initialized)
		{
			this.fullScale = this.bar.localScale;
			this.initialized = true;
		}
	}

	private void Update()
	{
		if (this.car)
		{
			Refresh();
		}
	}

	private void Refresh()
	{
		float left = Mathf.Max(0f, this.car.NitroCurrentTime);
		// The car may fill its nitro after SetCar, so the largest time seen counts as full.
		this.fullTime = Mathf.Max(this.fullTime, left);
		Vector3 scale = this.fullScale;
		scale.x = this.fullTime > 0f ? this.fullScale.x * left / this.fullTime : 0f;
		this.bar.localScale = scale;
		this.timeDisplay.text = left.ToString("0.0", FormatHelper.numberFormatter) + "s";
	}
}
