// Stand-in for the engine's UI and input types (UnityEngine.UI, UnityEngine.EventSystems): the
// view state the game sets, and the touch handlers of the drawing area.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color;

		public void SetNativeSize()
		{
		}
	}

	public class RawImage : MonoBehaviour
	{
		public Texture texture;

		public void SetNativeSize()
		{
		}
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown( PointerEventData eventData );
	}

	public interface IDragHandler
	{
		void OnDrag( PointerEventData eventData );
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp( PointerEventData eventData );
	}
}
