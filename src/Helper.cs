using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Helper
{
	private const char KeyValueSeparator = '=';

	/// <summary>
	/// Wraps value into the range min to max, both included: with 0 and 9, -1 gives 9 and 10 gives 0.
	/// </summary>
	public static int ClampRepeat(int value, int min, int max)
	{
		int range = max - min + 1;
		return ((value - min) % range + range) % range + min;
	}

	/// <summary>
	/// Entries are separated by separator, each key from its value by '='. ParseStringToDictionary
	/// reads it back.
	/// </summary>
	public static string DictionaryToString<T>(Dictionary<string, T> dict, char separator)
	{
		var builder = new StringBuilder();
		foreach (KeyValuePair<string, T> pair in dict)
		{
			if (builder.Length > 0)
				builder.Append(separator);
			builder.Append(pair.Key).Append(KeyValueSeparator).Append(pair.Value);
		}
		return builder.ToString();
	}

	public static Dictionary<string, string> ParseStringToDictionary(string data, char separator)
	{
		var dict = new Dictionary<string, string>();
		foreach (string entry in data.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries))
		{
			int split = entry.IndexOf(KeyValueSeparator);
			dict[entry.Substring(0, split)] = entry.Substring(split + 1);
		}
		return dict;
	}

	public static Int32[] ParseStringToIntArray(string data, char separator)
	{
		string[] parts = data.Split(separator);
		var numbers = new Int32[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			numbers[i] = Int32.Parse(parts[i]);
		return numbers;
	}

	/// <summary>
	/// Normally distributed around mean (Box-Muller), deviation as the standard deviation.
	/// </summary>
	public static float GetGaussianRandom(float mean, float deviation)
	{
		float u1 = 1f - UnityEngine.Random.Range(0f, 1f);
		float u2 = UnityEngine.Random.Range(0f, 1f);
		double normal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);
		return mean + deviation * (float)normal;
	}

	/// <summary>
	/// 1 between innerStart and innerEnd, falling linearly to edgeValue at start and at end, and
	/// edgeValue outside start to end.
	/// </summary>
	public static float GetInwardTaperedValue(float value, float start, float innerStart, float innerEnd, float end, float edgeValue)
	{
		if (value <= start || value >= end)
			return edgeValue;
		if (value < innerStart)
			return Mathf.Lerp(edgeValue, 1f, (value - start) / (innerStart - start));
		if (value > innerEnd)
			return Mathf.Lerp(1f, edgeValue, (value - innerEnd) / (end - innerEnd));
		return 1f;
	}

	public static T GetRandom<T>(this IList<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static T PopRandom<T>(this List<T> list)
	{
		int index = UnityEngine.Random.Range(0, list.Count);
		T item = list[index];
		list.RemoveAt(index);
		return item;
	}

	public static int ToBit(this bool value)
	{
		return value ? 1 : 0;
	}
}
