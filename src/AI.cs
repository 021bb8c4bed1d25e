/*
 * Drives a computer-controlled Car through the race start and its gear shifts. Init runs once. It
 * replaces each of the car's perfect shift RPMs with a value from Helper.GetGaussianRandom, given
 * that RPM and skillRange. StartedRevving starts a throttle check that schedules itself again.
 * RaceStarted cancels that check. After that, Tick, which the caller must invoke, shifts up past
 * each gear's threshold.
 */
using System;
using UnityEngine;

public class AI : MonoBehaviour
{
	public Car car;
	
	private int[] changeRPMs;
	
	private RaceControl.State raceState;
	
	private float skillRange;
	
	private bool revving = false;
	private bool started = false;
	
	void Start()
	{
		Init();
	}
	
	public void Init()
	{
		if (!initialized)
		{
			if (!car)
			{
				car = GetComponent<Car>();
			}
		
			changeRPMs = car.GetPerfectShiftRPMs();
			
			for (int i = 0;i < changeRPMs.Length;i++)
			{
				changeRPMs[i] = (int)Helper.GetGaussianRandom(changeRPMs[i], skillRange);
			}
			
			initialized = true;
		}
	}
	
	public void StartedRevving()
	{
		revving = true;
		
		CheckForThrottle();
	}
	
	public void RaceStarted()
	{
		revving = false;
		started = true;
		
		this.CancelInvoke(CheckForThrottle);
		
		car.DebugSetPerfectStartRPM();
	}
				
	public void Tick(float deltaTime)
	{
		if (revving)
		{
			car.SetThrottle(isThrottling);
		}
		else if (started)
		{
			// changeRPMs is indexed by the current gear number, so it needs an entry for every
			// gear the car can reach.
			if (car.RPM > changeRPMs[car.GearNum])
			{
				car.ShiftUp();
			}
		
			if (car.GearNum == 1 && !car.NitroOn && car.NitroCurrentTime > 0)
			{
				car.StartNitro();	
			}
		}
	}
	
	private void CheckForThrottle()
	{
		// The throttle is held only while RPM is below the first threshold, and this check repeats
		// every 0.25 to 0.5 seconds.
		isThrottling = car.RPM < changeRPMs[0];
		
		this.Invoke(CheckForThrottle, UnityEngine.Random.Range(0.25f, 0.5f));
	}
	
	private bool isThrottling = false;
	private bool initialized = false;
}
