// Stands in for uGUI: UnityEngine.EventSystems event data and the click handler interface.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		// Nothing drags headless.
		public bool dragging { get; }
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
