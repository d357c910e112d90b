// Stand-in for the NGUI user interface kit (global namespace): plain widgets that hold their state, the button
// message joins the scene uses, the spring that scrolls a clipped panel, and UICamera's touch events, which the
// host (the start and the tests) raises with UICamera.Click / Press / Type.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
}

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject;

	/// <summary>Touch down or up on an object: OnPress(bool), and OnClick on release, as NGUI sends them.</summary>
	public static void Press(GameObject go, bool isDown)
	{
		Input.SetMouseButton(0, isDown);
		if (isDown) selectedObject = go;
		go.SendMessage("OnPress", isDown, SendMessageOptions.DontRequireReceiver);
		if (!isDown) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
	}

	public static void Click(GameObject go)
	{
		Press(go, true);
		Press(go, false);
	}

	/// <summary>Typing replaces the text of the selected input field.</summary>
	public static void Type(string text)
	{
		UIInput input = selectedObject == null ? null : selectedObject.GetComponent<UIInput>();
		if (input != null) input.label.text = text;
	}
}

public class UIButton : MonoBehaviour
{
	// A press only changes how the button looks; there is no look here.
	public void OnPress(bool isPressed) { }
}

public class UIButtonScale : MonoBehaviour { }

/// <summary>How the scene joins a button to its handler: a click sends functionName to target.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled) (target ?? gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

/// <summary>While enabled, moves the panel toward target, shifting its clip by the opposite amount.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 8f;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Host.FrameTime));
		if ((target - after).magnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipRange.x -= after.x - before.x;
	}
}

public class UICenterOnChild : MonoBehaviour { }

public class UISlider : MonoBehaviour
{
	public float sliderValue;
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}

public class TweenPosition : MonoBehaviour
{
	public Vector3 from, to;
	public void Play(bool forward) { transform.localPosition = forward ? to : from; }
}

public class TweenScale : MonoBehaviour { }

public static class NGUIDebug
{
	public static void Log(string text) { Debug.Log(text); }
}
