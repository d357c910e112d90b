using UnityEngine;
using System;

/// <summary>
/// Facebook login for the ranking screen, and the friends' pictures. Instance is created on first
/// access and kept by DontDestroyOnLoad.
/// </summary>
public class HCBRFacebookManager : MonoBehaviour {

	private static HCBRFacebookManager mInstance = null;
	public static HCBRFacebookManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("HCBRFacebookManager");
				mInstance = go.AddComponent<HCBRFacebookManager>();
				DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}

	// The access token of the logged-in user; null until logged in.
	public string Token { get; private set; }

	public bool IsLoggedIn { get; private set; }

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (mInstance != this)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Logs in; calls onSuccess, onFailed (refused or cancelled) or onError.
	/// </summary>
	public void Login(Action onSuccess, Action onFailed, Action onError)
	{
	}

	/// <summary>
	/// The picture of the Facebook user with this id; null when there is none.
	/// </summary>
	public Sprite GetUsersPicture(string userId)
	{
		return null;
	}
}
