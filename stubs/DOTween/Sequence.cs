// Stands in for DOTween (DG.Tweening, by Demigiant): a sequence plays the tweens put in it on one
// timeline; the tweens in it are no longer controlled on their own.
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		private readonly List<Tween> m_Tweens = new List<Tween>();
		private float m_LastInsertPosition;

		internal Sequence()
		{
			easeType = Ease.Linear;
		}

		public Sequence Append(Tween t)
		{
			Insert(duration, t);
			return this;
		}

		// Plays t together with the last tween appended.
		public Sequence Join(Tween t)
		{
			Insert(m_LastInsertPosition, t);
			return this;
		}

		private void Insert(float atPosition, Tween t)
		{
			TweenManager.Remove(t);

			atPosition += t.delay;
			m_LastInsertPosition = atPosition;
			t.sequenceParent = this;
			t.sequencedPosition = atPosition;
			t.delay = 0f;
			t.elapsedDelay = 0f;
			if (t.loops < 0)
				t.loops = 1;

			float end = atPosition + t.duration * t.loops;
			if (end > duration)
				duration = end;
			m_Tweens.Add(t);
		}

		internal override void Startup()
		{
		}

		internal override void ApplyAt(float loopPosition)
		{
			bool atEnd = loopPosition >= duration;
			if (easeType != Ease.Linear && duration > 0f)
				loopPosition = duration * EaseManager.Evaluate(easeType, loopPosition / duration);

			for (int i = 0; i < m_Tweens.Count; ++i)
			{
				Tween t = m_Tweens[i];
				if (!active || !t.active || t.isComplete || loopPosition < t.sequencedPosition)
					continue;
				if (TweenManager.IsTargetDestroyed(t.target))
					continue;

				if (!t.startupDone)
					t.DoStartup();
				// At the sequence's end every tween in it is at its own end.
				t.Goto(atEnd ? t.duration * t.loops : loopPosition - t.sequencedPosition);
			}
		}

		internal override void Rewind()
		{
			for (int i = m_Tweens.Count - 1; i >= 0; --i)
			{
				Tween t = m_Tweens[i];
				if (!t.startupDone || TweenManager.IsTargetDestroyed(t.target))
					continue;

				t.isComplete = false;
				t.completedLoops = 0;
				t.elapsed = 0f;
				t.Rewind();
				t.ApplyAt(0f);
			}
		}

		internal override void KillNested()
		{
			for (int i = 0; i < m_Tweens.Count; ++i)
			{
				if (m_Tweens[i].active)
					m_Tweens[i].Killed();
			}
		}
	}
}
