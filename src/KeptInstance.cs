using UnityEngine;

/// <summary>
/// A component that exists once for the whole run: Instance is created on first access and kept
/// across scene loads by DontDestroyOnLoad.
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
	}
}
