using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook login for the ranking screen, and the friends' pictures. Instance is created on first
/// access and kept by DontDestroyOnLoad.
/// </summary>
public class HCBRFacebookManager : KeptInstance<HCBRFacebookManager> {

	// The access token of the logged-in user; null until logged in.
	public string Token { get; private set; }

	public bool IsLoggedIn { get; private set; }

	/// <summary>
	/// Logs in; calls onSuccess, onFailed (refused or cancelled) or onError.
	/// </summary>
	public void Login(Action onSuccess, Action onFailed, Action onError)
	{
		FB.LogInWithReadPermissions(new List<string>(){"public_profile", "user_friends"}, result => {
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("FB login error: " + result.Error);
				if (onError != null) onError();
			}
			else if (result.Cancelled || !FB.IsLoggedIn)
			{
				if (onFailed != null) onFailed();
			}
			else
			{
				Token = result.AccessToken.TokenString;
				IsLoggedIn = true;
				if (onSuccess != null) onSuccess();
			}
		});
	}

	/// <summary>
	/// The picture of the Facebook user with this id. No pictures can be fetched here, so it is
	/// Facebook's blank 8x8 placeholder, which the ranking rows skip.
	/// </summary>
	public Sprite GetUsersPicture(string userId)
	{
		return Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
	}
}
