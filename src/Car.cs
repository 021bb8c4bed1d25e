using System;
using UnityEngine;

/// <summary>
/// A racing car's engine and motion. Before the launch (gear 0) the throttle revs the engine;
/// Launch puts it in first gear and from then on it drives at full throttle. The force at the
/// wheels comes from the torque curve, the gear and final drive ratios and the stats of the car
/// with its upgrades, limited by grip. Step moves it on by a time; speeds are in km/h.
/// </summary>
public class Car : MonoBehaviour
{
	public enum ShiftType
	{
		VeryEarly,
		Early1,
		Early2,
		Early3,
		Good,
		Perfect,
		Late
	}

	const float WheelRadius = 0.32f;
	const float Efficiency = 0.85f;
	const float Gravity = 9.81f;
	const float DragFactor = 0.42f;
	const float RollingResistance = 0.015f;
	const float BrakeDeceleration = 6f;
	/// <summary>
	/// Rev rise and fall per second while revving, as a share of the rev range.
	/// </summary>
	const float RevUpRate = 1.2f;
	const float RevDownRate = 0.8f;
	/// <summary>
	/// Share of the rev range where the launch and the upshifts are perfect.
	/// </summary>
	const float PerfectStartPoint = 0.65f;
	const float PerfectShiftPoint = 0.9f;
	const float PerfectBonus = 1.1f;
	const float BonusTime = 1f;
	const float WheelspinGrip = 0.6f;

	CarData data;
	StatGroup stats;
	float engineMultiplier = 1f;
	float finishDistance;
	int[] perfectShiftRPMs;
	float perfectWindow;
	float shiftTime;

	bool throttle;
	bool launched;
	float clutchRPM;
	float shiftTimer;
	float bonusTimer;
	float wheelspinTimer;
	float velocity;
	float raceTime;

	int earlyShifts;
	int perfectShifts;
	int lateShifts;
	bool perfectStart;
	float finishTime;
	float finishSpeed;
	float timeTo60;
	float timeTo100;

	public float RPM { get; private set; }
	public int GearNum { get; private set; }
	public bool NitroOn { get; private set; }
	public float NitroCurrentTime { get; private set; }
	public float Distance { get; private set; }
	public bool Finished { get; private set; }

	public int MaxGear
	{
		get { return data.gearRatios.Length; }
	}

	public float MaxRPM
	{
		get { return data.maxRpm; }
	}

	public bool HasNitro
	{
		get { return stats.nitroTime > 0; }
	}

	public float Speed
	{
		get { return velocity * 3.6f; }
	}

	/// <summary>
	/// Seconds since the launch, stopped at the finish line.
	/// </summary>
	public float RaceTime
	{
		get { return Finished ? finishTime : raceTime; }
	}

	/// <summary>
	/// How a shift (or, in gear 0, the launch) would be rated at the current revs.
	/// </summary>
	public ShiftType CurrentPotentialShiftType
	{
		get { return RateRPM(RPM, perfectShiftRPMs[Math.Min(GearNum, perfectShiftRPMs.Length - 1)]); }
	}

	/// <summary>
	/// Puts the car at the start line, in neutral at idle, ready for a race of finishDistance metres.
	/// </summary>
	public void Setup(CarParams carParams, float engineMultiplier, float finishDistance)
	{
		data = carParams.GetCarData();
		stats = carParams.Stats;
		this.engineMultiplier = engineMultiplier;
		this.finishDistance = finishDistance;

		float range = data.maxRpm - data.idleRpm;
		perfectWindow = range * (0.03f + Mathf.Clamp(stats.gearbox, 0, 100) / 2000f);
		shiftTime = Mathf.Lerp(0.45f, 0.15f, Mathf.Clamp01(stats.gearbox / 100f));
		perfectShiftRPMs = new int[MaxGear + 1];
		perfectShiftRPMs[0] = (int)(data.idleRpm + range * PerfectStartPoint);
		for (int i = 1; i < perfectShiftRPMs.Length; i++)
		{
			perfectShiftRPMs[i] = (int)(data.idleRpm + range * PerfectShiftPoint);
		}

		RPM = data.idleRpm;
		GearNum = 0;
		NitroOn = false;
		NitroCurrentTime = stats.nitroTime;
		Distance = velocity = raceTime = 0f;
		throttle = launched = Finished = perfectStart = false;
		shiftTimer = bonusTimer = wheelspinTimer = 0f;
		earlyShifts = perfectShifts = lateShifts = 0;
		finishTime = finishSpeed = timeTo60 = timeTo100 = 0f;
	}

	/// <summary>
	/// The perfect RPM for each gear: index 0 is the launch, index n the shift out of gear n.
	/// </summary>
	public int[] GetPerfectShiftRPMs()
	{
		return (int[])perfectShiftRPMs.Clone();
	}

	public void DebugSetPerfectStartRPM()
	{
		RPM = perfectShiftRPMs[0];
	}

	/// <summary>
	/// Only revs the engine before the launch; after it the car is always at full throttle.
	/// </summary>
	public void SetThrottle(bool on)
	{
		throttle = on;
	}

	/// <summary>
	/// Drops the clutch in first gear. A perfect launch gives a short push, an over-revved one
	/// spins the wheels.
	/// </summary>
	public void Launch()
	{
		ShiftType start = CurrentPotentialShiftType;
		perfectStart = start == ShiftType.Perfect;
		if (perfectStart)
			bonusTimer = BonusTime;
		else if (start == ShiftType.Late)
			wheelspinTimer = BonusTime;
		clutchRPM = Math.Min(RPM, perfectShiftRPMs[0]);
		GearNum = 1;
		launched = true;
	}

	/// <summary>
	/// False before the launch, in top gear and while a shift is still going on.
	/// </summary>
	public bool ShiftUp()
	{
		if (!launched || Finished || GearNum >= MaxGear || shiftTimer > 0f)
			return false;

		ShiftType type = CurrentPotentialShiftType;
		if (type == ShiftType.Perfect)
		{
			perfectShifts++;
			bonusTimer = BonusTime;
		}
		else if (type == ShiftType.Late)
			lateShifts++;
		else
			earlyShifts++;

		GearNum++;
		shiftTimer = shiftTime;
		return true;
	}

	public void StartNitro()
	{
		if (launched && !Finished && !NitroOn && NitroCurrentTime > 0f)
			NitroOn = true;
	}

	public void Step(float deltaTime)
	{
		if (deltaTime <= 0f || data == null)
			return;
		float range = data.maxRpm - data.idleRpm;
		if (!launched)
		{
			RPM += (throttle ? RevUpRate : -RevDownRate) * range * deltaTime;
			RPM = Mathf.Clamp(RPM, data.idleRpm, data.maxRpm);
			return;
		}

		if (NitroOn)
		{
			NitroCurrentTime -= deltaTime;
			if (NitroCurrentTime <= 0f)
			{
				NitroCurrentTime = 0f;
				NitroOn = false;
			}
		}

		float ratio = data.gearRatios[GearNum - 1] * data.finalDrive;
		float wheelRPM = velocity / WheelRadius * ratio * 60f / (2f * (float)Math.PI);
		clutchRPM = Mathf.Max(clutchRPM - range * deltaTime, 0f);
		RPM = Mathf.Clamp(Mathf.Max(wheelRPM, clutchRPM), data.idleRpm, data.maxRpm);

		float force = 0f;
		if (!Finished && shiftTimer <= 0f && wheelRPM < data.maxRpm)
		{
			force = GetTorque(RPM) * ratio * Efficiency / WheelRadius;
			if (NitroOn)
				force *= 1f + stats.nitroPower / 100f;
			if (bonusTimer > 0f)
				force *= PerfectBonus;
			float grip = Gravity * stats.weight * stats.grip / 50f;
			if (wheelspinTimer > 0f)
				grip *= WheelspinGrip;
			force = Math.Min(force, grip);
		}
		shiftTimer -= deltaTime;
		bonusTimer -= deltaTime;
		wheelspinTimer -= deltaTime;

		float acceleration = (force - DragFactor * velocity * velocity) / stats.weight - RollingResistance * Gravity;
		if (Finished)
			acceleration = -BrakeDeceleration;
		float lastSpeed = Speed;
		velocity = Mathf.Max(velocity + acceleration * deltaTime, 0f);
		float lastDistance = Distance;
		Distance += velocity * deltaTime;
		raceTime += deltaTime;

		timeTo60 = CrossingTime(timeTo60, lastSpeed, Speed, 60f, deltaTime);
		timeTo100 = CrossingTime(timeTo100, lastSpeed, Speed, 100f, deltaTime);
		if (!Finished && Distance >= finishDistance)
		{
			finishTime = CrossingTime(0f, lastDistance, Distance, finishDistance, deltaTime);
			finishSpeed = Speed;
			Finished = true;
			NitroOn = false;
		}
	}

	/// <summary>
	/// The car's times, speed and shifts; the times are set once the car has finished.
	/// </summary>
	public Race.Result GetResult()
	{
		var result = new Race.Result();
		result.timeMillis = (int)Math.Round(RaceTime * 1000f);
		result.finishSpeed = (int)Math.Round(finishSpeed);
		result.timeTo60Millis = (int)Math.Round(timeTo60 * 1000f);
		result.timeTo100Millis = (int)Math.Round(timeTo100 * 1000f);
		result.earlyShifts = earlyShifts;
		result.perfectShifts = perfectShifts;
		result.lateShifts = lateShifts;
		result.perfectStart = perfectStart;
		return result;
	}

	/// <summary>
	/// The time within the last step at which the value passed the mark, or the time already found.
	/// </summary>
	float CrossingTime(float found, float last, float now, float mark, float deltaTime)
	{
		if (found > 0f || now < mark)
			return found;
		float share = now > last ? (mark - last) / (now - last) : 1f;
		return raceTime - deltaTime + share * deltaTime;
	}

	/// <summary>
	/// Torque in Nm at the revs, read off the curve; power 100 is the curve as given, and the torque
	/// grows with the square root of power.
	/// </summary>
	float GetTorque(float rpm)
	{
		float[] curve = data.torqueCurve;
		float position = Mathf.InverseLerp(data.idleRpm, data.maxRpm, rpm) * (curve.Length - 1);
		int index = Math.Min((int)position, curve.Length - 2);
		float torque = Mathf.Lerp(curve[index], curve[index + 1], position - index);
		return torque * (float)Math.Sqrt(Math.Max(stats.power, 0) / 100f) * engineMultiplier;
	}

	ShiftType RateRPM(float rpm, float perfectRPM)
	{
		if (rpm > perfectRPM + perfectWindow)
			return ShiftType.Late;
		if (rpm >= perfectRPM - perfectWindow)
			return ShiftType.Perfect;
		float share = (rpm - data.idleRpm) / (perfectRPM - perfectWindow - data.idleRpm);
		if (share < 0.4f)
			return ShiftType.VeryEarly;
		if (share < 0.6f)
			return ShiftType.Early1;
		if (share < 0.75f)
			return ShiftType.Early2;
		if (share < 0.9f)
			return ShiftType.Early3;
		return ShiftType.Good;
	}
}
