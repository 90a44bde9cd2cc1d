using UnityEngine;

/// <summary>
/// A float interval from..to. from may be above to: min and max give the ordered ends.
/// </summary>
[System.Serializable]
public class Range
{
	public float from;
	public float to;

	public Range()
	{
	}

	public Range(float pFrom, float pTo)
	{
		from = pFrom;
		to = pTo;
	}

	public float length
	{
		get { return to - from; }
	}

	public float min
	{
		get { return Mathf.Min(from, to); }
	}

	public float max
	{
		get { return Mathf.Max(from, to); }
	}

	/// <summary>
	/// A uniform value between from and to.
	/// </summary>
	public float Random()
	{
		return Lerp(UnityEngine.Random.value);
	}

	public float Clamp(float pValue)
	{
		return Mathf.Clamp(pValue, min, max);
	}

	public float Lerp(float pRatio)
	{
		return from + (to - from) * pRatio;
	}

	/// <summary>
	/// The inverse of Lerp, not clamped: 0 at from, 1 at to, beyond them outside the range.
	/// </summary>
	public float RatioFree(float pValue)
	{
		return (pValue - from) / (to - from);
	}

	public bool In(float pValue)
	{
		return pValue >= min && pValue <= max;
	}
}
