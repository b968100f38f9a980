// Stand-in for DOTween (DG.Tweening): the sequences and Transform tweens that the game calls. The
// engine stand-in advances them each frame; each takes its start value when its delay has passed
// and ends exactly on its target. Shakes move by a random offset each frame and end where they began.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public class Tween
	{
		internal float duration, delay;
		internal double created;
		internal System.Action begin;
		internal System.Action<float> apply;
		bool begun;

		public Tween SetDelay(float seconds)
		{
			delay = seconds;
			return this;
		}

		/// <summary>False once the tween has ended.</summary>
		internal bool Step(double now)
		{
			double elapsed = now - created - delay;
			if (elapsed < 0)
				return true;
			if (!begun && begin != null)
				begin();
			begun = true;
			// Progress is linear here, while DOTween eases by default.
			float k = elapsed >= duration ? 1 : (float)(elapsed / duration);
			apply(k);
			return k < 1;
		}
	}

	/// <summary>
	/// Unlike DOTween, whose sequence owns and plays its tweens, this one only shifts an appended
	/// tween's delay; each tween already plays on its own from its creation.
	/// </summary>
	public class Sequence
	{
		float length;

		/// <summary>The tween runs alongside the others.</summary>
		public Sequence Join(Tween tween)
		{
			length = System.Math.Max(length, tween.delay + tween.duration);
			return this;
		}

		/// <summary>The tween starts once the others have ended.</summary>
		public Sequence Append(Tween tween)
		{
			tween.delay += length;
			length = tween.delay + tween.duration;
			return this;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence() { return new Sequence(); }

		internal static Tween Play(float duration, System.Action begin, System.Action<float> apply)
		{
			var tween = new Tween { duration = duration, created = Engine.now, begin = begin, apply = apply };
			tweens.Add(tween);
			return tween;
		}

		internal static void Step(double now)
		{
			foreach (var tween in tweens.ToList())
				if (!tween.Step(now))
					tweens.Remove(tween);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			var from = Vector3.zero;
			return DOTween.Play(duration, () => from = target.position, k =>
			{
				float arc = k * numJumps % 1;
				target.position = Vector3.Lerp(from, endValue, k) + new Vector3(0, jumpPower * 4 * arc * (1 - arc), 0);
			});
		}

		public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
		{
			var from = Vector3.zero;
			return DOTween.Play(duration, () => from = target.rotation.eulerAngles, k => target.rotation = Quaternion.Euler(Vector3.Lerp(from, endValue, k)));
		}

		public static Tween DOScale(this Transform target, float endValue, float duration)
		{
			var from = Vector3.zero;
			return DOTween.Play(duration, () => from = target.localScale, k => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, k));
		}

		public static Tween DOMoveY(this Transform target, float endValue, float duration)
		{
			float from = 0;
			return DOTween.Play(duration, () => from = target.position.y, k =>
			{
				var position = target.position;
				position.y = from * (1 - k) + endValue * k;
				target.position = position;
			});
		}

		/// <summary>
		/// Vibrato, randomness and snapping are ignored here, unlike in DOTween.
		/// </summary>
		public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
		{
			var offset = Vector3.zero;
			return DOTween.Play(duration, null, k =>
			{
				var next = Shake(strength, k, fadeOut);
				target.position += next - offset;
				offset = next;
			});
		}

		public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
		{
			var offset = Vector3.zero;
			return DOTween.Play(duration, null, k =>
			{
				var next = Shake(strength, k, fadeOut);
				target.localScale += next - offset;
				offset = next;
			});
		}

		static Vector3 Shake(float strength, float k, bool fadeOut)
		{
			float s = k >= 1 ? 0 : fadeOut ? strength * (1 - k) : strength;
			return new Vector3(Random.Range(-s, s), Random.Range(-s, s), Random.Range(-s, s));
		}
	}
}
