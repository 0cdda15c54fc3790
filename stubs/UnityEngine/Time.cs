// Stands in for Unity's engine: UnityEngine.Time (each frame advances a fixed step; timeScale is honoured).
namespace UnityEngine
{
	public class Time
	{
		static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_TimeScale = 1f;
		static int s_FrameCount;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		/// <summary>
		/// Sums the fixed frame steps in this stub, unlike Unity, where it is the real time since
		/// startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		internal static void Advance()
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = PlayerHost.frameTime;
			s_UnscaledTime += s_UnscaledDeltaTime;
			s_DeltaTime = s_UnscaledDeltaTime * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
		}
	}
}
