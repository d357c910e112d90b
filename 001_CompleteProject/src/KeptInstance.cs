using UnityEngine;

/// <summary>
/// A component that exists once for the whole run: Instance is created on first access and kept
/// across scene loads by DontDestroyOnLoad, and a later copy placed in a scene removes itself.
/// </summary>
public class KeptInstance<T> : MonoBehaviour where T : KeptInstance<T> {

	private static T mInstance = null;
	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				mInstance = go.AddComponent<T>();
				DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}

	protected virtual void Awake()
	{
		if (mInstance == null)
		{
			mInstance = (T)this;
			DontDestroyOnLoad(gameObject);
		}
		else if (mInstance != this)
		{
			Destroy(gameObject);
		}
	}
}
