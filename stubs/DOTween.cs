// Stand-in for DOTween (DG.Tweening): tweens, sequences and their settings, advanced on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease
	{
		Linear,
		InQuad,
		OutQuad,
		InOutQuad,
		OutQuint,
		OutSine,
		InOutSine,
		OutBack,
		OutBounce
	}

	public enum RotateMode
	{
		LocalAxisAdd
	}

	public static class DOTween
	{
		// Time short of the end that still counts as the end, against float drift in summed frame steps.
		internal const float Epsilon = 0.0001f;

		static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			EngineLoop.Ticked += Update;
			EngineLoop.ResetDone += Clear;
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			TweenerCore<float> t = Float(null, null, setter, endValue, duration);
			t.SetStart(startValue);
			return t;
		}

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			Add(s);
			return s;
		}

		/// <summary>
		/// Matches only the id, whereas DOTween's Kill also kills the tweens whose target is the
		/// given object.
		/// </summary>
		public static int Kill(object id)
		{
			int count = 0;
			foreach (Tween t in tweens)
			{
				if (!t.killed && !t.sequenced && Equals(t.id, id))
				{
					t.DoKill();
					count++;
				}
			}
			return count;
		}

		public static int CompleteAll()
		{
			int count = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || t.sequenced || t.completed || float.IsPositiveInfinity(t.FullDuration))
				{
					continue;
				}
				t.elapsed = t.FullDuration;
				t.Goto(float.MaxValue);
				if (t.completed && t.autoKill)
				{
					t.DoKill();
				}
				count++;
			}
			return count;
		}

		internal static void Add(Tween t)
		{
			tweens.Add(t);
		}

		internal static TweenerCore<float> Float(UnityEngine.Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			TweenerCore<float> t = new TweenerCore<float>(target, getter, setter, endValue, duration,
				(a, b, p) => a + (b - a) * p,
				(a, b) => a + b);
			Add(t);
			return t;
		}

		internal static TweenerCore<Vector3> Vector(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			TweenerCore<Vector3> t = new TweenerCore<Vector3>(target, getter, setter, endValue, duration,
				(a, b, p) => new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p),
				(a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z));
			Add(t);
			return t;
		}

		internal static TweenerCore<Color> Colour(UnityEngine.Object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			TweenerCore<Color> t = new TweenerCore<Color>(target, getter, setter, endValue, duration,
				(a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p),
				(a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
			Add(t);
			return t;
		}

		static void Update()
		{
			float scaledStep = Time.deltaTime;
			float unscaledStep = EngineLoop.FrameStep;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || t.sequenced)
				{
					continue;
				}
				if (t.TargetDestroyed)
				{
					t.DoKill();
					continue;
				}
				if (!t.playing || t.completed)
				{
					continue;
				}
				t.elapsed += t.independentUpdate ? unscaledStep : scaledStep;
				t.Goto(t.elapsed);
				if (t.completed && t.autoKill)
				{
					t.DoKill();
				}
			}
			tweens.RemoveAll(t => t.killed || t.sequenced);
		}

		static void Clear()
		{
			foreach (Tween t in tweens)
			{
				t.killed = true;
			}
			tweens.Clear();
		}
	}

	public abstract class Tween
	{
		internal object id;
		internal bool autoKill = true;
		internal bool independentUpdate;
		internal bool playing = true;
		internal bool killed;
		internal bool completed;
		internal bool started;
		internal bool sequenced;
		internal float elapsed;
		internal Action onStart;
		internal Action onComplete;

		internal abstract float FullDuration { get; }

		internal virtual bool TargetDestroyed
		{
			get { return false; }
		}

		// Puts the tween in its state at `time` seconds after it was started (delay included).
		internal abstract void Goto(float time);

		internal virtual void Rewind()
		{
			elapsed = 0f;
			completed = false;
		}

		internal virtual void DoKill()
		{
			killed = true;
		}

		internal void Started()
		{
			if (!started)
			{
				started = true;
				if (onStart != null)
				{
					onStart();
				}
			}
		}

		internal void Completed()
		{
			completed = true;
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}

	public abstract class Tweener : Tween
	{
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal bool relative;
		internal bool isFrom;
		internal bool startupDone;
		internal UnityEngine.Object target;

		internal override float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
		}

		internal override bool TargetDestroyed
		{
			get { return !ReferenceEquals(target, null) && !target; }
		}

		internal abstract void Startup();
		internal abstract void Apply(float easedPosition);
		internal abstract void SetStart(object value);

		internal override void Goto(float time)
		{
			if (completed)
			{
				return;
			}
			// A FROM tween sends its target to the start value at once, before any delay.
			if (isFrom && !startupDone)
			{
				Startup();
			}
			if (time < delay)
			{
				return;
			}
			if (!startupDone)
			{
				Startup();
			}
			Started();
			float t = time - delay;
			if (loops >= 0 && t >= duration * loops - DOTween.Epsilon)
			{
				Apply(Evaluate(1f));
				Completed();
				return;
			}
			float position = duration > 0f ? (t % duration) / duration : 1f;
			Apply(Evaluate(position));
		}

		internal override void Rewind()
		{
			base.Rewind();
			if (startupDone)
			{
				Apply(Evaluate(0f));
			}
		}

		float Evaluate(float p)
		{
			if (curve != null)
			{
				return curve.Evaluate(p);
			}
			switch (ease)
			{
				case Ease.InQuad:
					return p * p;
				case Ease.OutQuad:
					return 1f - (1f - p) * (1f - p);
				case Ease.InOutQuad:
					return p < 0.5f ? 2f * p * p : 1f - (2f - 2f * p) * (2f - 2f * p) / 2f;
				case Ease.OutQuint:
					return 1f - (float)Math.Pow(1f - p, 5);
				case Ease.OutSine:
					return (float)Math.Sin(p * Math.PI / 2);
				case Ease.InOutSine:
					return (float)(-(Math.Cos(Math.PI * p) - 1) / 2);
				case Ease.OutBack:
					{
						const float c1 = 1.70158f;
						float q = p - 1f;
						return 1f + (c1 + 1f) * q * q * q + c1 * q * q;
					}
				case Ease.OutBounce:
					return Bounce(p);
				default:
					return p;
			}
		}

		static float Bounce(float p)
		{
			const float n = 7.5625f;
			const float d = 2.75f;
			if (p < 1f / d)
			{
				return n * p * p;
			}
			if (p < 2f / d)
			{
				p -= 1.5f / d;
				return n * p * p + 0.75f;
			}
			if (p < 2.5f / d)
			{
				p -= 2.25f / d;
				return n * p * p + 0.9375f;
			}
			p -= 2.625f / d;
			return n * p * p + 0.984375f;
		}
	}

	internal sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly Func<T, T, T> add;
		readonly T givenEnd;
		bool startGiven;
		T startValue;
		T endValue;

		internal TweenerCore(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
			Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.givenEnd = endValue;
			this.duration = duration;
			this.lerp = lerp;
			this.add = add;
		}

		internal override void Startup()
		{
			startupDone = true;
			T current = startGiven ? startValue : getter();
			T other = relative ? add(current, givenEnd) : givenEnd;
			if (isFrom)
			{
				startValue = other;
				endValue = current;
				setter(startValue);
			}
			else
			{
				startValue = current;
				endValue = other;
			}
		}

		internal override void Apply(float easedPosition)
		{
			setter(lerp(startValue, endValue, easedPosition));
		}

		internal override void SetStart(object value)
		{
			startValue = (T)value;
			startGiven = true;
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<Tween> children = new List<Tween>();
		readonly List<float> positions = new List<float>();
		float duration;
		float lastAppendPosition;

		internal Sequence()
		{
		}

		internal override float FullDuration
		{
			get { return duration; }
		}

		internal void Insert(float position, Tween t)
		{
			t.sequenced = true;
			children.Add(t);
			positions.Add(position);
			duration = Math.Max(duration, position + t.FullDuration);
		}

		internal void Append(Tween t)
		{
			lastAppendPosition = duration;
			Insert(duration, t);
		}

		internal void Join(Tween t)
		{
			Insert(lastAppendPosition, t);
		}

		internal void AppendInterval(float interval)
		{
			lastAppendPosition = duration;
			duration += interval;
		}

		internal override void Goto(float time)
		{
			if (completed)
			{
				return;
			}
			Started();
			bool done = time >= duration - DOTween.Epsilon;
			for (int i = 0; i < children.Count; i++)
			{
				if (killed)
				{
					return;
				}
				if (done)
				{
					children[i].Goto(float.MaxValue);
				}
				else if (time >= positions[i])
				{
					children[i].Goto(time - positions[i]);
				}
			}
			if (done)
			{
				Completed();
			}
		}

		internal override void Rewind()
		{
			base.Rewind();
			for (int i = children.Count - 1; i >= 0; i--)
			{
				children[i].Rewind();
			}
		}

		internal override void DoKill()
		{
			base.DoKill();
			foreach (Tween t in children)
			{
				t.DoKill();
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.independentUpdate = isIndependentUpdate;
			return t;
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		public static T OnComplete<T>(this T t, Action action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnStart<T>(this T t, Action action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static Tweener SetEase(this Tweener t, Ease ease)
		{
			t.ease = ease;
			t.curve = null;
			return t;
		}

		public static Tweener SetEase(this Tweener t, AnimationCurve animCurve)
		{
			t.curve = animCurve;
			return t;
		}

		public static Tweener SetDelay(this Tweener t, float delay)
		{
			t.delay = delay;
			return t;
		}

		public static Tweener SetLoops(this Tweener t, int loops)
		{
			t.loops = loops == 0 ? 1 : loops;
			return t;
		}

		public static Tweener SetRelative(this Tweener t, bool isRelative = true)
		{
			t.relative = isRelative;
			return t;
		}

		/// <summary>
		/// Here the target jumps to the from value only at the tween's first update; DOTween sends
		/// it there when From is called.
		/// </summary>
		public static Tweener From(this Tweener t)
		{
			t.isFrom = true;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Append(t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Join(t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.AppendInterval(interval);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static bool IsActive(this Tween t)
		{
			return !t.killed;
		}

		public static void Kill(this Tween t)
		{
			t.DoKill();
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.playing = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t.playing = true;
			return t;
		}

		public static void Restart(this Tween t)
		{
			if (t.killed)
			{
				return;
			}
			t.Rewind();
			t.playing = true;
		}

		/// <summary>
		/// DOTween rewinds the tween on ChangeStartValue; this stub only stores the value, so a
		/// running tween keeps its elapsed time and carries on from the new start.
		/// </summary>
		public static Tweener ChangeStartValue(this Tweener t, object newStartValue, float newDuration = -1f)
		{
			t.SetStart(newStartValue);
			if (newDuration > 0f)
			{
				t.duration = newDuration;
			}
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return DOTween.Colour(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
		{
			return DOTween.Colour(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);
		}

		public static Tweener DOFade(this Material target, float endValue, float duration)
		{
			return DOTween.Float(target, () => target.color.a, a =>
			{
				Color c = target.color;
				c.a = a;
				target.color = c;
			}, endValue, duration);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return DOTween.Float(target, () => target.localPosition.x, x =>
			{
				Vector3 p = target.localPosition;
				p.x = x;
				target.localPosition = p;
			}, endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.Float(target, () => target.localPosition.y, y =>
			{
				Vector3 p = target.localPosition;
				p.y = y;
				target.localPosition = p;
			}, endValue, duration);
		}

		// LocalAxisAdd (the only mode) turns by endValue from the current local angles.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			// Euler angles are lerped from localEulerAngles as read back, each in 0 to 360;
			// DOTween's LocalAxisAdd instead turns the object about its local axes, which gives
			// other results when more than one axis turns.
			TweenerCore<Vector3> t = DOTween.Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
			t.relative = true;
			return t;
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}
	}
}
