/*
 * Serializable value holding three time thresholds, easy, challenging and hard, all set together
 * by the constructor or edited in Unity's inspector.
 */
using UnityEngine;

[System.Serializable]
public struct DifficultyThresholdGroup
{
	public float easyTime;
	public float challengingTime;
	public float hardTime;

	public DifficultyThresholdGroup( float easyTime, float challengingTime, float hardTime )
	{
		this.easyTime = easyTime;
		this.challengingTime = challengingTime;
		this.hardTime = hardTime;
	}
}
