// Stand-in for the game engine (not the engine): UI components, the event system and the image
// effects keep their settings only; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		public Animator animator { get { return GetComponent<Animator>(); } }

		public void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable { }

	public class Slider : Selectable
	{
		public float minValue;
		public float maxValue = 1f;
		public RectTransform fillRect;
		float current;

		public float value { get { return Mathf.Clamp(current, minValue, maxValue); } set { current = Mathf.Clamp(value, minValue, maxValue); } }
	}

	public class Scrollbar : Selectable
	{
		float current;

		public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public interface ISelectHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public class EventSystem : Behaviour
	{
		public static EventSystem current { get; private set; }

		public GameObject currentSelectedGameObject { get; private set; }

		// Sends OnSelect to the newly selected object's select handlers.
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == currentSelectedGameObject) return;
			currentSelectedGameObject = selected;
			if (selected == null) return;
			foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>()) handler.OnSelect(new BaseEventData(this));
		}

		internal override void EngineEnable() { current = this; }
	}
}

namespace UnityEngine.SceneManagement
{
	// The engine's scene API; src/ imports the namespace and uses its own SceneManager instead.
	public struct Scene { }
}

namespace UnityStandardAssets.ImageEffects
{
	public class DepthOfField : UnityEngine.Behaviour
	{
		public float aperture = 0.5f;
	}

	public class VignetteAndChromaticAberration : UnityEngine.Behaviour
	{
		public float intensity = 0.036f;
		public float chromaticAberration = 0.2f;
	}

	public class CameraMotionBlur : UnityEngine.Behaviour { }
}
