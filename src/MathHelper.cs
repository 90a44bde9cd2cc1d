/*
 * Static Unity helpers for random direction vectors, degree-angle blending, wrapping and snapping,
 * ID strings, Unix time conversion, time text and a bit-level square root estimate. Apart from the
 * shared epoch field and the random vector chain, the methods work on their own arguments and keep
 * no state.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public static class MathHelper
{
    /// <summary>
    /// Both fields share offset 0, so writing f and reading bits gives the float's raw IEEE 754
    /// bits.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct FloatIntUnion
    {
        [FieldOffset(0)]
        public float f;

        [FieldOffset(0)]
        public int bits;
    }

	private const float SECONDS_IN_HOUR_INVERSE = 1f / 3600f;
	private const float SECONDS_IN_MINUTE_INVERSE = 1f / 60f;

    public static readonly System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);

    /// <summary>
    /// Each component is uniform in [-1, 1], so the vector lies in a cube, not on a sphere.
    /// </summary>
    public static void RandomVector(ref Vector3 pVector)
    {
        pVector.x = Random.value * 2.0f - 1.0f;
        pVector.y = Random.value * 2.0f - 1.0f;
        pVector.z = Random.value * 2.0f - 1.0f;
    }

    public static void RandomUnitVector(ref Vector3 pVector)
    {
        RandomVector(ref pVector);
        pVector.Normalize();
    }

    /// <summary>
    /// pNormalIndex picks the zeroed axis (0 x, 1 y, 2 z), leaving a unit vector in the plane
    /// perpendicular to it.
    /// </summary>
    public static void RandomPlaneUnitVector(int pNormalIndex, ref Vector3 pVector)
    {
        RandomVector(ref pVector);
        pVector[pNormalIndex] = 0f;
        pVector.Normalize();
    }

    /// <summary>
    /// Blends from pFrom toward pTo by fraction pValue along the shorter arc; e.g. 350 to 10 at 0.5
    /// takes the first branch, 20 degrees apart, giving 360, which is not wrapped.
    /// </summary>
    public static float EulerWrap(float pFrom, float pTo, float pValue)
    {
        float min = 0f;
        float max = 360f;
        float midValue = Mathf.Abs((max - min) / 2f);

        float diff = 0f;
        float angle = 0f;
        if (pTo - pFrom < -midValue)
        {
            diff = (max - pFrom) + pTo;
            angle = diff * pValue;
            diff = pFrom + angle;
        }
        else if (pTo - pFrom > midValue)
        {
            diff = (max - pTo) + pFrom;
            angle = -(diff * pValue);
            diff = pFrom + angle;
        }
        else
        {
            diff = pFrom + (pTo - pFrom) * pValue;
        }

        return diff;
    }

    public static float EulerWrap360(float pValue)
    {
        float angle = pValue;
        // Adds or subtracts 360 at most once, so only inputs within one extra turn land in [0,
        // 360].
        angle = angle < 0 ? 360.0f + angle : angle;
        angle = angle > 360 ? angle - 360 : angle;

        return angle;
    }

    public static float EulerWrap180(float pValue)
    {
        float angle = pValue;
        angle = angle < -180 ? 360.0f + angle : angle;
        angle = angle >  180 ? angle - 360f  : angle;

        return angle;
    }

    public static float EulerSnap360(float pAngle, int pSnapCount)
    {
        float angle = pAngle;
        if (pSnapCount > 0)
        {
            float partValue = 360.0f / pSnapCount;
            // e.g. 100 with 4 steps: part 90, floor gives 1, remainder 10 rounds to 0, so the
            // result is 90.
            angle = (Mathf.Floor(pAngle / partValue) + Mathf.Round((pAngle % partValue) / partValue)) * partValue;
            angle = EulerWrap360(angle);
        }

        return angle;
    }

    public static string UniqueID()
    {
        string uid = string.Empty;

        int random     = Random.Range(0, System.Int32.MaxValue);
        System.DateTime now = System.DateTime.UtcNow;

        uid += SystemInfo.deviceUniqueIdentifier;
        // UTC time as yyyyMMddHHmmssfff digits is parsed as one decimal number and printed in hex.
        uid += "-" + System.Int64.Parse(now.ToString("yyyyMMddHHmmssfff")).ToString("X");
        uid += "-" + random.ToString("X");

        return uid;
    }

    public static string ShortUniqueID()
    {
        string uid = string.Empty;

        int random     = Random.Range(0, System.Int32.MaxValue);
        System.DateTime now = System.DateTime.UtcNow;

        uid += System.Int64.Parse(now.ToString("yyyyMMddHHmmssfff")).ToString("X");
        uid += "-" + random.ToString("X");

        return uid;
    }

    public static System.DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        // The result is converted to the machine's local time.
        return UNIX_EPOCH.AddSeconds(unixTimeStamp).ToLocalTime();
    }

    public static double DateTimeToUnixTimeStamp(System.DateTime pTime)
    {
        // DateTime subtraction ignores Kind, so pTime is measured as if it were UTC.
        return (pTime - UNIX_EPOCH).TotalSeconds;
    }

	public static void SecondsToStringHHHMMSS(int pSec, ref string pString, string pHourDelimiter = ":", string pMinuteDelimiter = ":", string pSecondDelimiter = "")
	{
		// e.g. 3725: 1 hour leaves 125, 2 minutes leave 5, giving "1:2:5"; nothing is zero-padded.
		int hours = Mathf.FloorToInt(pSec * SECONDS_IN_HOUR_INVERSE);
		pSec -= hours * 3600;

		int minuts = Mathf.FloorToInt(pSec * SECONDS_IN_MINUTE_INVERSE);
		pSec -= minuts * 60;

		pString = hours + pHourDelimiter + minuts + pMinuteDelimiter + pSec + pSecondDelimiter;
	}

	public static void SecondsToStringMMSS(int pSec, ref string pString, string pHourDelimiter = ":", string pMinuteDelimiter = ":", string pSecondDelimiter = "")
	{
		// Minutes are not capped at 59, pHourDelimiter is unused, and only seconds are padded to
		// two digits.
		int minuts = Mathf.FloorToInt(pSec * SECONDS_IN_MINUTE_INVERSE);
		pSec -= minuts * 60;

		pString = minuts + pMinuteDelimiter + pSec.ToString("00") + pSecondDelimiter;
	}

    public static float SqrtFast(float z)
    {
        // The bit steps below would turn zero into a nonzero value.
        if (z == 0) 
            return 0;
        FloatIntUnion u;
        // Both fields must be assigned before bits can be read.
        u.bits = 0;
        u.f = z;
        // Subtracting 1 << 23 lowers the exponent by one, the shift halves it, and adding 1 << 29
        // restores the bias, giving an estimate of the root.
        u.bits -= 1 << 23;
        u.bits >>= 1;
        u.bits += 1 << 29;
        return u.f;
    }
}
