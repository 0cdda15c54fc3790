using UnityEngine;

// 씬에 하나만 있는 MonoBehaviour: Awake 에서 자신을 inst 로 둔다
public class MonoSingle<T> : MonoBehaviour where T : MonoSingle<T>
{
	public static T inst { get; private set; }

	protected virtual void Awake()
	{
		inst = (T)this;
	}
}
