/*
 * Maps each EaseType to a curve and blends two values by it. Ease looks the type up in
 * EaseMethods; each curve turns the ratio into a curve value k and passes it to Value, which mixes
 * from and to. Most Out variants mirror their In shape as 1 − f(1 − t), and InOut variants join
 * two half-size copies that meet at 0.5 at t = 0.5. FindFromName is a separate lookup of Tweener
 * components by GameObject name. No state is kept between calls.
 */
using UnityEngine;

/// <summary>
/// Easing curves and tweener lookup. Every ease method returns from at ratio 0 and to at ratio 1
/// exactly; Back and Elastic overshoot in between.
/// </summary>
public static class TweenHelper
{
	/// <summary>
	/// The order here must match EaseMethods entry for entry; a member added to only one of them
	/// makes Ease pick the wrong curve or index past the array.
	/// </summary>
	public enum EaseType
	{
		Linear,
		QuadraticIn,
		QuadraticOut,
		QuadraticInOut,
		CubicIn,
		CubicOut,
		CubicInOut,
		QuarticIn,
		QuarticOut,
		QuarticInOut,
		SineIn,
		SineOut,
		SineInOut,
		ExpoIn,
		ExpoOut,
		ExpoInOut,
		BackIn,
		BackOut,
		BackInOut,
		ElasticIn,
		ElasticOut,
		ElasticInOut,
		BounceIn,
		BounceOut,
		BounceInOut
	}

	public delegate float EaseMethod(float from, float to, float ratio);

	/// <summary>
	/// Sets how far Back dips below 0 before rising: BackIn at t = 0.5 gives 0.25 × (0.5 − 1.70158
	/// × 0.5) ≈ −0.088.
	/// </summary>
	private const float BACK = 1.70158f;
	/// <summary>
	/// About 2.595, used for the InOut halves.
	/// </summary>
	private const float BACK_INOUT = BACK * 1.525f;

	/// <summary>
	/// Indexed by (int)EaseType, in the order of the enum.
	/// </summary>
	public static readonly EaseMethod[] EaseMethods = new EaseMethod[]
	{
		Linear,
		QuadraticIn,
		QuadraticOut,
		QuadraticInOut,
		CubicIn,
		CubicOut,
		CubicInOut,
		QuarticIn,
		QuarticOut,
		QuarticInOut,
		SineIn,
		SineOut,
		SineInOut,
		ExpoIn,
		ExpoOut,
		ExpoInOut,
		BackIn,
		BackOut,
		BackInOut,
		ElasticIn,
		ElasticOut,
		ElasticInOut,
		BounceIn,
		BounceOut,
		BounceInOut
	};

	public static float Ease(float pFrom, float pTo, float pRatio, EaseType pType)
	{
		// pRatio is not clamped, so ratios outside 0..1 extend the polynomial curves beyond the
		// range.
		return EaseMethods[(int)pType](pFrom, pTo, pRatio);
	}

	/// <summary>
	/// The first Tweener on the object or its children whose GameObject is named pName, or null.
	/// </summary>
	public static Tweener FindFromName(GameObject pObject, string pName)
	{
		// Passing true also finds tweeners on inactive objects, including pObject itself.
		Tweener[] _tweeners = pObject.GetComponentsInChildren<Tweener>(true);

		for (int _i = 0; _i < _tweeners.Length; _i++)
		{
			if (_tweeners[_i].gameObject.name == pName)
			{
				return _tweeners[_i];
			}
		}

		return null;
	}

	//***********************************************************************
	// CURVES
	//***********************************************************************

	/// <summary>
	/// Blends by a curve value k; k = 0 gives from and k = 1 gives to, both exactly.
	/// </summary>
	private static float Value(float pFrom, float pTo, float pK)
	{
		// Written as two products rather than from + (to − from) × k, which can miss pTo by a
		// rounding step when k is 1.
		return pFrom * (1f - pK) + pTo * pK;
	}

	public static float Linear(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, pRatio);
	}

	public static float QuadraticIn(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, pRatio * pRatio);
	}

	public static float QuadraticOut(float pFrom, float pTo, float pRatio)
	{
		// Equals 1 − (1 − t)²; t = 0.5 gives 0.75.
		return Value(pFrom, pTo, pRatio * (2f - pRatio));
	}

	public static float QuadraticInOut(float pFrom, float pTo, float pRatio)
	{
		float _u = 1f - pRatio;
		// Both branches give 0.5 at t = 0.5, so the halves join without a step.
		return Value(pFrom, pTo, pRatio < 0.5f ? 2f * pRatio * pRatio : 1f - 2f * _u * _u);
	}

	public static float CubicIn(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, pRatio * pRatio * pRatio);
	}

	public static float CubicOut(float pFrom, float pTo, float pRatio)
	{
		float _u = 1f - pRatio;
		return Value(pFrom, pTo, 1f - _u * _u * _u);
	}

	public static float CubicInOut(float pFrom, float pTo, float pRatio)
	{
		float _u = 1f - pRatio;
		return Value(pFrom, pTo, pRatio < 0.5f ? 4f * pRatio * pRatio * pRatio : 1f - 4f * _u * _u * _u);
	}

	public static float QuarticIn(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, pRatio * pRatio * pRatio * pRatio);
	}

	public static float QuarticOut(float pFrom, float pTo, float pRatio)
	{
		float _u = 1f - pRatio;
		return Value(pFrom, pTo, 1f - _u * _u * _u * _u);
	}

	public static float QuarticInOut(float pFrom, float pTo, float pRatio)
	{
		float _u = 1f - pRatio;
		return Value(pFrom, pTo, pRatio < 0.5f ? 8f * pRatio * pRatio * pRatio * pRatio : 1f - 8f * _u * _u * _u * _u);
	}

	public static float SineIn(float pFrom, float pTo, float pRatio)
	{
		// cos(π/2) is not exactly 0 in float, so t ≥ 1 returns 1 directly.
		return Value(pFrom, pTo, pRatio >= 1f ? 1f : 1f - Mathf.Cos(pRatio * Mathf.PI * 0.5f));
	}

	public static float SineOut(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, pRatio >= 1f ? 1f : Mathf.Sin(pRatio * Mathf.PI * 0.5f));
	}

	public static float SineInOut(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, pRatio >= 1f ? 1f : 0.5f - 0.5f * Mathf.Cos(pRatio * Mathf.PI));
	}

	public static float ExpoIn(float pFrom, float pTo, float pRatio)
	{
		// 2^(10(t − 1)) is 2^−10 ≈ 0.001 at t = 0, not 0, hence the explicit 0.
		return Value(pFrom, pTo, pRatio <= 0f ? 0f : Mathf.Pow(2f, 10f * (pRatio - 1f)));
	}

	public static float ExpoOut(float pFrom, float pTo, float pRatio)
	{
		// At t = 1 the formula gives 1 − 2^−10, not 1.
		return Value(pFrom, pTo, pRatio >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * pRatio));
	}

	public static float ExpoInOut(float pFrom, float pTo, float pRatio)
	{
		float _k;

		// Both ends are pinned for the same reason as ExpoIn and ExpoOut; each half gives 0.5 at t
		// = 0.5.
		if (pRatio <= 0f) _k = 0f;
		else if (pRatio >= 1f) _k = 1f;
		else if (pRatio < 0.5f) _k = 0.5f * Mathf.Pow(2f, 20f * pRatio - 10f);
		else _k = 1f - 0.5f * Mathf.Pow(2f, 10f - 20f * pRatio);

		return Value(pFrom, pTo, _k);
	}

	/// <summary>
	/// Written as t²·(t + s·(t − 1)), which is exactly 1 at t = 1.
	/// </summary>
	private static float Back(float pRatio, float pOvershoot)
	{
		return pRatio * pRatio * (pRatio + pOvershoot * (pRatio - 1f));
	}

	public static float BackIn(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, Back(pRatio, BACK));
	}

	public static float BackOut(float pFrom, float pTo, float pRatio)
	{
		// At t = 0.5 this is 1 − (−0.088) ≈ 1.088, the overshoot past to.
		return Value(pFrom, pTo, 1f - Back(1f - pRatio, BACK));
	}

	public static float BackInOut(float pFrom, float pTo, float pRatio)
	{
		// Back(1, s) is 1 for any s, so both halves give 0.5 at t = 0.5.
		float _k = pRatio < 0.5f ? 0.5f * Back(2f * pRatio, BACK_INOUT) : 1f - 0.5f * Back(2f - 2f * pRatio, BACK_INOUT);
		return Value(pFrom, pTo, _k);
	}

	/// <summary>
	/// A decaying sine with period 0.3, rising to 1 at t = 1.
	/// </summary>
	private static float Elastic(float pRatio)
	{
		if (pRatio <= 0f) return 0f;
		if (pRatio >= 1f) return 1f;

		// The 1.075 offset is 1 plus a quarter period (0.3 / 4), so the sine is −1 at t = 1 and
		// the value reaches 1 there; the guards above keep float rounding off the ends.
		return -Mathf.Pow(2f, 10f * (pRatio - 1f)) * Mathf.Sin((pRatio - 1.075f) * 2f * Mathf.PI / 0.3f);
	}

	public static float ElasticIn(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, Elastic(pRatio));
	}

	public static float ElasticOut(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, 1f - Elastic(1f - pRatio));
	}

	public static float ElasticInOut(float pFrom, float pTo, float pRatio)
	{
		// Elastic(1) is 1, so both halves give 0.5 at t = 0.5.
		float _k = pRatio < 0.5f ? 0.5f * Elastic(2f * pRatio) : 1f - 0.5f * Elastic(2f - 2f * pRatio);
		return Value(pFrom, pTo, _k);
	}

	/// <summary>
	/// Four parabolic bounces settling on 1 at t = 1.
	/// </summary>
	private static float Bounce(float pRatio)
	{
		if (pRatio >= 1f) return 1f;
		// 7.5625 is 2.75², so this first arc reaches exactly 1 at t = 1/2.75.
		if (pRatio < 1f / 2.75f) return 7.5625f * pRatio * pRatio;

		if (pRatio < 2f / 2.75f)
		{
			pRatio -= 1.5f / 2.75f;
			// Each later arc starts at 1 where the previous one ends: at t = 1/2.75 the shift is
			// −0.5/2.75, giving 7.5625 × 0.0331 + 0.75 = 1.
			return 7.5625f * pRatio * pRatio + 0.75f;
		}

		if (pRatio < 2.5f / 2.75f)
		{
			pRatio -= 2.25f / 2.75f;
			return 7.5625f * pRatio * pRatio + 0.9375f;
		}

		pRatio -= 2.625f / 2.75f;
		return 7.5625f * pRatio * pRatio + 0.984375f;
	}

	public static float BounceIn(float pFrom, float pTo, float pRatio)
	{
		// Mirrored, so the bounces come at the start and the curve ends smoothly at 1.
		return Value(pFrom, pTo, 1f - Bounce(1f - pRatio));
	}

	public static float BounceOut(float pFrom, float pTo, float pRatio)
	{
		return Value(pFrom, pTo, Bounce(pRatio));
	}

	public static float BounceInOut(float pFrom, float pTo, float pRatio)
	{
		// Bounce(0) is 0, so both halves give 0.5 at t = 0.5.
		float _k = pRatio < 0.5f ? 0.5f - 0.5f * Bounce(1f - 2f * pRatio) : 0.5f + 0.5f * Bounce(2f * pRatio - 1f);
		return Value(pFrom, pTo, _k);
	}
}
