using System;
using UnityEngine;

// A range set in the Inspector or in the stage JSON ({"minValue":..,"maxValue":..}).
[Serializable]
public class MinMaxFloat
{
	public float minValue;
	public float maxValue;

	public float GetRandomValue()
	{
		return UnityEngine.Random.Range(minValue, maxValue);
	}
}
