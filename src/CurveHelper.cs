using UnityEngine;
using System.Collections.Generic;

public static class CurveHelper
{
	/// <summary>
	/// The length of the polyline through the points.
	/// </summary>
	public static float Path_GetDistance(Vector3[] pPath)
	{
		float _distance = 0f;

		for (int _i = 1; _i < pPath.Length; _i++)
		{
			_distance += Vector3.Distance(pPath[_i - 1], pPath[_i]);
		}

		return _distance;
	}

	/// <summary>
	/// A point of the Bézier curve over any number of control points (3 quadratic, 4 cubic), by
	/// repeated blending of neighbours.
	/// </summary>
	public static Vector3 Bezier_At(Vector3[] pControlPoints, float pRatio)
	{
		Vector3[] _points = (Vector3[])pControlPoints.Clone();

		for (int _n = _points.Length - 1; _n > 0; _n--)
		{
			for (int _i = 0; _i < _n; _i++)
			{
				_points[_i] = Vector3.Lerp(_points[_i], _points[_i + 1], pRatio);
			}
		}

		return _points[0];
	}

	/// <summary>
	/// pResolution points evenly spaced along the path, keeping its first and last point.
	/// </summary>
	public static Vector3[] Path_Resample(Vector3[] pPath, int pResolution)
	{
		Vector3[] _result = new Vector3[pResolution];
		float _step = Path_GetDistance(pPath) / (pResolution - 1);
		float _walked = 0f;
		int _segment = 1;

		for (int _i = 0; _i < pResolution; _i++)
		{
			float _target = _step * _i;
			float _length = Vector3.Distance(pPath[_segment - 1], pPath[_segment]);

			// Walks on to the segment that holds the target distance.
			while (_walked + _length < _target && _segment < pPath.Length - 1)
			{
				_walked += _length;
				_segment++;
				_length = Vector3.Distance(pPath[_segment - 1], pPath[_segment]);
			}

			_result[_i] = _length > 0f ? Vector3.Lerp(pPath[_segment - 1], pPath[_segment], (_target - _walked) / _length) : pPath[_segment];
		}

		_result[pResolution - 1] = pPath[pPath.Length - 1];

		return _result;
	}

	/// <summary>
	/// Each pass cuts every inner corner that turns by more than pAngle degrees, replacing the
	/// point by two points a quarter of the way along its neighbouring segments.
	/// </summary>
	public static Vector3[] Path_SmoothCorners(Vector3[] pPath, float pAngle, int pIterations)
	{
		List<Vector3> _path = new List<Vector3>(pPath);

		for (int _n = 0; _n < pIterations; _n++)
		{
			List<Vector3> _result = new List<Vector3>();
			_result.Add(_path[0]);

			for (int _i = 1; _i < _path.Count - 1; _i++)
			{
				Vector3 _in = _path[_i] - _path[_i - 1];
				Vector3 _out = _path[_i + 1] - _path[_i];

				if (Vector3.Angle(_in, _out) > pAngle)
				{
					_result.Add(Vector3.Lerp(_path[_i], _path[_i - 1], 0.25f));
					_result.Add(Vector3.Lerp(_path[_i], _path[_i + 1], 0.25f));
				}
				else
				{
					_result.Add(_path[_i]);
				}
			}

			if (_path.Count > 1) _result.Add(_path[_path.Count - 1]);
			_path = _result;
		}

		return _path.ToArray();
	}

	/// <summary>
	/// Writes the pose at an eased ratio along the waypoints into pResult: the waypoints are
	/// evenly spaced in ratio and blended linearly in between. Ratio 1 is the last waypoint.
	/// </summary>
	public static void Path_Lerp(float pRatio, Orientation3D[] pWaypoints, TweenHelper.EaseType pEase, ref Orientation3D pResult)
	{
		int _last = pWaypoints.Length - 1;
		float _position = TweenHelper.Ease(0f, 1f, pRatio, pEase) * _last;
		int _index = Mathf.Clamp((int)Mathf.Floor(_position), 0, Mathf.Max(0, _last - 1));

		if (_last == 0)
		{
			pResult.position = pWaypoints[0].position;
			pResult.rotation = pWaypoints[0].rotation;
		}
		else
		{
			Orientation3D.Lerp(pWaypoints[_index], pWaypoints[_index + 1], _position - _index, ref pResult);
		}
	}
}
