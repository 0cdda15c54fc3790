using UnityEngine;

// 씬에 하나만 있는 MonoBehaviour: Awake 에서 자신을 mThis 로 둔다 (하위 클래스가 inst 로 내보인다)
public class MonoSingle<T> : MonoBehaviour where T : MonoSingle<T>
{
	protected static T mThis;

	protected virtual void Awake()
	{
		mThis = (T)this;
	}
}
