/*
 * Checks the path components by building them from plain transforms made by Points, calling Make,
 * and comparing the sampled path array and its derived geometry with values worked out by hand.
 * Near compares vectors by distance with a default tolerance of 0.05, so sampling error does not
 * fail the checks. Covers a Bezier path and the line mesh built from it, an interpolated path
 * steered by point rotations, a curve chain kept without resampling, and a spiral.
 */
using CymeLio.Paths;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class PathTests : EngineTest
	{
		static Transform[] Points(params Vector3[] pPositions)
		{
			Transform[] _points = new Transform[pPositions.Length];
			for (int _i = 0; _i < _points.Length; _i++)
			{
				_points[_i] = new GameObject("p" + _i).transform;
				_points[_i].position = pPositions[_i];
			}
			return _points;
		}

		static void Near(Vector3 pExpected, Vector3 pActual, float pTolerance = 0.05f)
		{
			Assert.True(Vector3.Distance(pExpected, pActual) <= pTolerance, "expected " + pExpected + ", got " + pActual);
		}

		[Fact]
		public void BezierPathIsSampledMeasuredBoundedAndTurnedIntoALine()
		{
			PathObjectBezier _path = new GameObject("path").AddComponent<PathObjectBezier>();
			// Three points make one curve from (0,0) to (10,0) with control (5,10). Its peak is
			// halfway to the control, y = 5 at x = 5, which Lerp(0.5) returns.
			_path.points = Points(new Vector3(0f, 0f, 0f), new Vector3(5f, 10f, 0f), new Vector3(10f, 0f, 0f));
			_path.samplesPerCurve = 20;
			// Resolution sets the length of the path array: 21 points.
			_path.resolution = 21;
			_path.Make();

			Assert.Equal(21, _path.path.Length);
			Near(Vector3.zero, _path.Lerp(0f));
			Near(new Vector3(10f, 0f, 0f), _path.Lerp(1f));
			Near(new Vector3(5f, 5f, 0f), _path.Lerp(0.5f));
			Vector3 _at = Vector3.zero;
			_path.Lerp(0.5f, ref _at);
			Assert.Equal(_path.Lerp(0.5f), _at);
			float _step = Vector3.Distance(_path.path[0], _path.path[1]);
			// Resampling spaces the points evenly along the arc, so every gap matches the first
			// within 0.01.
			for (int _i = 2; _i < _path.path.Length; _i++) Assert.InRange(Vector3.Distance(_path.path[_i - 1], _path.path[_i]), _step - 0.01f, _step + 0.01f);
			// The arc of this parabola, y = 2x - x^2/5 from 0 to 10, is 14.789 long.
			Assert.InRange(_path.Distance(), 14.7f, 14.8f);
			// The bounds enclose the curve, not the control points: the top is y = 5, not 10.
			Bounds _bounds = _path.GetPathBounds();
			Near(new Vector3(0f, 0f, 0f), _bounds.min);
			Near(new Vector3(10f, 5f, 0f), _bounds.max);

			GameObject _line = _path.CreateLine("line", 2f, null, true);
			Mesh _mesh = _line.GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(42, _mesh.vertexCount);
			Assert.Equal(20 * 6, _mesh.triangles.Length);
			Near(new Vector3(10f, 0f, 0f), (_mesh.vertices[40] + _mesh.vertices[41]) * 0.5f);
			Assert.Equal(2f, Vector3.Distance(_mesh.vertices[20], _mesh.vertices[21]), 3);
			Assert.Equal(1f, _mesh.uv[41].x, 3);
			Assert.Equal(0f, _mesh.normals[0].x, 3);
			Assert.NotNull(_line.GetComponent<MeshRenderer>());
		}

		[Fact]
		public void InterpolatedQuadraticAndSpiralPathsFollowTheirControls()
		{
			PathObjectInterpolated _interpolated = new GameObject("interpolated").AddComponent<PathObjectInterpolated>();
			_interpolated.points = Points(new Vector3(0f, 0f, 0f), new Vector3(10f, 10f, 0f));
			// A rotation of -90° about x turns the forward axis (+z) to +y, and 90° about y turns
			// it to +x. So the path leaves the first point upward and arrives at the second along
			// +x.
			_interpolated.points[0].rotation = Quaternion.Euler(-90f, 0f, 0f);
			_interpolated.points[1].rotation = Quaternion.Euler(0f, 90f, 0f);
			_interpolated.controlPointSize = 0.3f;
			_interpolated.samplesPerCurve = 40;
			_interpolated.resolution = 30;
			_interpolated.Make();
			Assert.Equal(30, _interpolated.path.Length);
			Near(Vector3.zero, _interpolated.path[0]);
			// Leaves upward along the first point's forward axis and arrives along the second's.
			Assert.True(_interpolated.path[1].y > 3f * Mathf.Abs(_interpolated.path[1].x));
			Vector3 _end = _interpolated.path[29] - _interpolated.path[28];
			Assert.True(_end.x > 3f * Mathf.Abs(_end.y));
			Near(new Vector3(10f, 10f, 0f), _interpolated.path[29], 0.001f);

			PathObjectQuadratic _quadratic = new GameObject("quadratic").AddComponent<PathObjectQuadratic>();
			// Points 0 to 3 form the first curve, and point 3 is shared with the second. Without
			// resampling, the raw samples stay: 10 per curve plus the end, 21 in all. At the first
			// curve's midpoint, x = (0 + 0 + 3·10 + 10)/8 = 5 and y = (0 + 30 + 30 + 0)/8 = 7.5.
			_quadratic.points = Points(new Vector3(0f, 0f, 0f), new Vector3(0f, 10f, 0f), new Vector3(10f, 10f, 0f), new Vector3(10f, 0f, 0f),
				new Vector3(15f, -10f, 0f), new Vector3(20f, 0f, 0f));
			_quadratic.dontResample = true;
			_quadratic.Make();
			Assert.Equal(21, _quadratic.path.Length);
			Near(new Vector3(5f, 7.5f, 0f), _quadratic.path[5], 0.001f);
			Near(new Vector3(10f, 0f, 0f), _quadratic.path[10], 0.001f);
			// The second curve's first control point is point 2 mirrored through point 3: (10, -10).
			Near(new Vector3(13.125f, -7.5f, 0f), _quadratic.path[15], 0.001f);
			Near(new Vector3(20f, 0f, 0f), _quadratic.path[20], 0.001f);

			PathObjectSpiral _spiral = new GameObject("spiral").AddComponent<PathObjectSpiral>();
			_spiral.start = new GameObject("start").transform;
			_spiral.finish = new GameObject("finish").transform;
			_spiral.finish.position = new Vector3(0f, 0f, 10f);
			// A constant radius of 2, an angle going from 0 to 720° (two turns), and a linear
			// distribution from the start transform at the origin to z = 10.
			_spiral.radius = AnimationCurve.Linear(0f, 2f, 1f, 2f);
			_spiral.angle = AnimationCurve.Linear(0f, 0f, 1f, 720f);
			_spiral.distribution = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			_spiral.samples = 200;
			_spiral.resolution = 100;
			_spiral.Make();
			Assert.Equal(100, _spiral.path.Length);
			Near(new Vector3(-2f, 0f, 0f), _spiral.path[0]);
			// The radius check allows down to 1.9 because the resampled points are chord ends,
			// which cut slightly inside the circle.
			foreach (Vector3 _p in _spiral.path) Assert.InRange(new Vector2(_p.x, _p.y).magnitude, 1.9f, 2.01f);
			Assert.InRange(_spiral.path[99].z, 9.8f, 10f);
			Assert.InRange(_spiral.Distance(), 26f, 27f);
		}
	}
}
