using UnityEngine;

/// <summary>
/// Marks a panel of the scene: the start prints each active one with its labels and buttons.
/// </summary>
public class ViewPanel : MonoBehaviour { }

/// <summary>
/// Small helpers for placing objects as the Unity editor would: a name, a parent, components and
/// the inspector's references.
/// </summary>
public static class Build
{
	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, float x, float y)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(this GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	public static GameObject Panel(string name, GameObject parent, bool active = false)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<ViewPanel>();
		return go;
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>A button joined to its handler: a click sends function to target.</summary>
	public static GameObject Button(GameObject parent, string name, GameObject target, string function, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<UIButton>();
		go.AddComponent<UIButtonScale>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		return go;
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName = "")
	{
		UISprite sprite = Obj(name, parent).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static AudioClip Clip(string name) { return new AudioClip(name); }
}
