// Stands in for Unity's engine: UnityEngine.Animator and animation assets (nothing plays; parameters are kept).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorUpdateMode
	{
		Normal = 0,
	}

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
	}

	// A blank clip: no length, no events.
	public class AnimationClip : Object
	{
		public float length { get { return 0f; } }

		public AnimationEvent[] events { get { return new AnimationEvent[0]; } }
	}

	public class RuntimeAnimatorController : Object
	{
		protected RuntimeAnimatorController() { }

		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		public int overridesCount { get { return 0; } }

		public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides) { overrides.Clear(); }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
	}

	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		float m_Speed = 1f;
		AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
		[NonSerialized] Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }

		T Get<T>(int id)
		{
			object v;
			return m_Parameters.TryGetValue(id, out v) && v is T t ? t : default(T);
		}

		public void SetBool(int id, bool value) { m_Parameters[id] = value; }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(int id, int value) { m_Parameters[id] = value; }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetFloat(int id, float value) { m_Parameters[id] = value; }

		// A trigger stays set until a transition would consume it; nothing transitions here.
		public void SetTrigger(int id) { m_Parameters[id] = true; }
		public void ResetTrigger(int id) { m_Parameters.Remove(id); }

		// There is no controller to play a state on.
		public void Play(string stateName, int layer, float normalizedTime) { }

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		public bool IsInTransition(int layerIndex) { return false; }

		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }

		// CRC-32 of the name, so a hash is the same in every run.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
	}
}
