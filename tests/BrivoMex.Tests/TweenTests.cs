/*
 * Checks the easing helper's curves at their ends and midpoint, a Tweener's delay, progress and
 * completion event under Engine.Run, and an AudioPlayer's volume fade.
 */
using System;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class TweenTests : EngineTest
	{
		[Fact]
		public void EveryEaseStartsAtFromAndEndsAtTo()
		{
			foreach (TweenHelper.EaseType _type in Enum.GetValues(typeof(TweenHelper.EaseType)))
			{
				// Every ease type, checked here from 2 to -6, gives from at t = 0 and to at t = 1.
				Assert.Equal(2f, TweenHelper.Ease(2f, -6f, 0f, _type), 4);
				Assert.Equal(-6f, TweenHelper.Ease(2f, -6f, 1f, _type), 4);
			}
			// At t = 0.5: quadratic in gives 0.5² = 0.25, quadratic out 1 − 0.5² = 0.75, cubic in
			// 0.125, cubic out 0.875.
			Assert.Equal(0.5f, TweenHelper.Ease(0f, 1f, 0.5f, TweenHelper.EaseType.Linear), 4);
			Assert.Equal(0.25f, TweenHelper.Ease(0f, 1f, 0.5f, TweenHelper.EaseType.QuadraticIn), 4);
			Assert.Equal(0.75f, TweenHelper.Ease(0f, 1f, 0.5f, TweenHelper.EaseType.QuadraticOut), 4);
			Assert.Equal(0.125f, TweenHelper.Ease(0f, 1f, 0.5f, TweenHelper.EaseType.CubicIn), 4);
			Assert.Equal(0.875f, TweenHelper.Ease(0f, 1f, 0.5f, TweenHelper.EaseType.CubicOut), 4);
		}

		[Fact]
		public void TweenerPlaysAfterItsDelayToCompletedAndVolumeTweenerFadesItsPlayer()
		{
			Tweener _tween = new GameObject("In").AddComponent<Tweener>();
			_tween.time = 0.5f;
			_tween.delay = 0.25f;
			int _completed = 0;
			_tween.__completed += () => _completed++;
			_tween.Play();
			// At 0.6 s the tween is 0.35 s past its 0.25 s delay, or 0.35 / 0.5 = 0.7; the range
			// allows for step size.
			Engine.Run(0.6f);
			Assert.Equal(0, _completed);
			Assert.InRange(_tween.ratio, 0.6f, 0.8f);
			// At 0.8 s total it has passed 0.25 + 0.5 = 0.75, so it completes exactly once and
			// stops.
			Engine.Run(0.2f);
			Assert.Equal(1, _completed);
			Assert.False(_tween.playing);

			AudioPlayer _player = new GameObject("Music").AddComponent<AudioPlayer>();
			// From 1 to 0 over half a second gives about 0.5 at 0.25 s and exactly 0 after 0.55 s.
			_player.volumeTransform.Play(new Range(1f, 0f), 0.5f);
			Engine.Run(0.25f);
			Assert.Equal(0.5f, _player.volume, 1);
			Engine.Run(0.3f);
			Assert.Equal(0f, _player.volume);
		}
	}
}
