using System;
using UnityEngine;

/// <summary>
/// Counts 3, 2, 1 in game time, so a frozen time scale holds it, calls back on GO and clears the
/// text a moment later.
/// </summary>
public class RaceCountdown : MonoBehaviour
{
	public TextMesh display;
	public int count = 3;
	public float stepTime = 1f;
	public float goTime = 0.5f;

	private Action finished;
	private float elapsed;
	private bool playing;

	public bool IsPlaying()
	{
		return this.playing;
	}

	public void Play(Action finished)
	{
		this.CancelInvoke(Clear);
		this.finished = finished;
		this.elapsed = 0f;
		this.playing = true;
		this.display.text = this.count.ToString();
	}

	private void Update()
	{
		if (!this.playing)
		{
			return;
		}
		this.elapsed += Time.deltaTime;
		int left = this.count - (int)(this.elapsed / this.stepTime);
		if (left > 0)
		{
			this.display.text = left.ToString();
			return;
		}
		this.playing = false;
		this.display.text = "GO!";
		this.Invoke(Clear, this.goTime);
		if (this.finished != null)
		{
			this.finished();
		}
	}

	private void Clear()
	{
		this.display.text = "";
	}
}
