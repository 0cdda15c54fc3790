// Stands in for uGUI: UnityEngine.EventSystems.UIBehaviour (the lifecycle messages as virtual methods).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}
