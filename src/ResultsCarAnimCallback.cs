/*
 * Each of two parameterless methods plays its own braking sound source.
 */
using UnityEngine;


public class ResultsCarAnimCallback: MonoBehaviour
{
	public ImprovedAudioSource brakingSound;
	public ImprovedAudioSource brakingSound2;
	
	private void StartedBraking()
	{
		brakingSound.Play();
	}

	private void StartedBraking2()
	{
		brakingSound2.Play();
	}

}
