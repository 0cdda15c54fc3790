// Stands in for DOTween (DG.Tweening, by Demigiant): the base of tweens and sequences, with the
// timeline (delay, loops, completion) and the callbacks.
namespace DG.Tweening
{
	public abstract class Tween
	{
		public TweenCallback onComplete;
		public TweenCallback onKill;					// fired when killed (also after completing, as it is then killed)
		internal object id;
		internal object target;
		internal TweenCallback onPlay;
		internal TweenCallback onStepComplete;
		internal TweenCallback onStart;

		internal float delay;
		internal float duration;
		internal int loops = 1;						// -1: forever
		internal Ease easeType;
		internal bool isIndependentUpdate;			// SetUpdate(true): runs on unscaled time

		internal bool active = true;				// false once killed
		internal bool isPlaying = true;
		internal bool startupDone;
		internal bool isComplete;
		internal float elapsedDelay;
		internal int completedLoops;
		internal float elapsed;						// time since start, delay excluded
		internal Sequence sequenceParent;
		internal float sequencedPosition;

		// Reads the start values (first time the tween plays).
		internal abstract void Startup();

		// Applies the state at the given position inside one loop (0..duration).
		internal abstract void ApplyAt(float loopPosition);

		// Back to the start of a loop (sequences rewind their tweens).
		internal virtual void Rewind()
		{
		}

		// Kills the tweens nested in this one (sequences).
		internal virtual void KillNested()
		{
		}

		public void Kill(bool complete = false)
		{
			if (!active || sequenceParent != null)
				return;

			if (complete && loops >= 0)
			{
				Complete();
				if (!active)
					return;
			}

			active = false;
			TweenManager.Remove(this);
			Killed();
		}

		internal void Complete()
		{
			if (!active || sequenceParent != null || loops < 0)
				return;

			if (!startupDone)
				DoStartup();
			Goto(duration * loops);
		}

		internal void Killed()
		{
			active = false;
			if (onKill != null)
				onKill();
			KillNested();
		}

		internal void DoStartup()
		{
			startupDone = true;
			Startup();
			if (onStart != null)
				onStart();
			if (onPlay != null)
				onPlay();
		}

		// One frame of a tween that is not nested in a sequence.
		internal void Update(float deltaTime)
		{
			if (elapsedDelay < delay)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay)
					return;
				deltaTime = elapsedDelay - delay;
				elapsedDelay = delay;
			}

			if (!startupDone)
				DoStartup();
			Goto(elapsed + deltaTime);
		}

		// Moves to the given time since start, firing the loop and completion callbacks.
		internal void Goto(float time)
		{
			if (isComplete)
				return;

			elapsed = time;
			if (duration <= 0f || (loops >= 0 && time >= duration * loops))
			{
				int steps = loops > completedLoops ? loops - completedLoops : 1;
				ApplyAt(duration);
				completedLoops = loops;
				isComplete = true;
				bool autoKill = sequenceParent == null;
				if (autoKill)
				{
					active = false;
					TweenManager.Remove(this);
				}

				for (int i = 0; i < steps; ++i)
				{
					if (onStepComplete != null)
						onStepComplete();
				}
				if (onComplete != null)
					onComplete();
				if (autoKill)
					Killed();
				return;
			}

			int loopsDone = (int)(time / duration);
			if (loops >= 0 && loopsDone >= loops)
				loopsDone = loops - 1;
			while (completedLoops < loopsDone)
			{
				ApplyAt(duration);
				completedLoops++;
				if (onStepComplete != null)
					onStepComplete();
				if (!active || isComplete)
					return;
				Rewind();
			}
			ApplyAt(time - loopsDone * duration);
		}
	}

	public abstract class Tweener : Tween
	{
		internal Tweener()
		{
			easeType = Ease.OutQuad;
		}
	}
}
