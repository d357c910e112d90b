/*
 * Keeps one persistent instance that logs in to Facebook with read permissions and runs the
 * caller's callback once after a successful login. OnFBLogin stores the callback and then starts
 * initialization, which needs network reachability. Initialization either opens the login dialog
 * or, when PlayerPrefs says logged in, runs the callback from a coroutine if the SDK has a
 * session. The login result saves the logged-in flag and logs an analytics event for success or
 * failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class FaceBookAPI : MonoBehaviour
{
	public static FaceBookAPI fbmanager;
	public static bool IsFbInitDone;
	public static bool confirm;
	public static bool isFBDataCollected;
	public static string[] fids;
	
	System.Action callback;
	
	public static FacebookMyData OnDataRecieved = null;
	
	void Start()
	{
		// The flag is cleared just before it is read, so start-up itself doesn't begin a login;
		// that is left to OnFBLogin.
		PlayerPrefs.SetInt("IsFBLoggedIn",0);
		// The first instance becomes the shared one and survives scene loads; later ones stay in
		// place but are not registered.
		if (fbmanager == null)
		{
			fbmanager = this;
			DontDestroyOnLoad(this.gameObject);
			if(PlayerPrefs.GetInt("IsFBLoggedIn")==1)
			{
				NGUIDebug.Log("data initialized");
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					InitializeFB();
				}	
			}
		}
	}
	
	public bool checkdata;
	
	public void OnFBLogin(System.Action callback)
	{
		this.callback = callback;
		InitializeFB();
		
	}
	
	#region Public Methods
	
	public void InitializeFB()
	{
		// Without network nothing happens, and any stored callback stays pending.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
				OnInitComplete();
		}
	}
	
	
	void OnInitComplete()
	{
		NGUIDebug.Log("OnInitCompleteinside"+PlayerPrefs.GetInt("IsFBLoggedIn"));
		IsFbInitDone = true;	
		if(PlayerPrefs.GetInt("IsFBLoggedIn")==0)
		{
				FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email", "user_friends"}, LoginCallBack);
		}
		else
		{
			StartCoroutine(WaitAndCall());
		}
		NGUIDebug.Log("OnInitCompleteOutside");

	}
	
	void OnHideUnity(bool isGameShown)
	{
		Debug.Log("OnHideUnity");
		if (!isGameShown)
		{
			// Game time is paused while the game is hidden and resumes at normal speed when it is
			// shown.
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}
	
	void LoginCallBack(ILoginResult result)
	{
		Debug.Log("result" + result.RawResult);
		NGUIDebug.Log("LoginCallBack"+FB.IsLoggedIn);
		NGUIDebug.Log("checkdata"+checkdata);
		if(FB.IsLoggedIn)
		{
				if(Analytics.pInstance!=null)
					Analytics.pInstance.LogEvent("FaceBook ","Login","Login Successfully",5);
			PlayerPrefs.SetInt("IsFBLoggedIn",1);
			if(callback != null)
			{
				// The callback is cleared after it runs, so it fires once per OnFBLogin.
				callback();
				callback = null;
			}
		}
        
		else
		{
			if(Analytics.pInstance!=null)
				Analytics.pInstance.LogEvent("FaceBook ","Login","Login Failed",5);
		}
	}
	
	#endregion
	
	IEnumerator WaitAndCall()
	{
		Debug.Log("WaitAndCall");
		
		{
			// This check runs at once, on the coroutine's first step; the yield only ends the
			// coroutine a frame later.
			if(FB.IsLoggedIn && callback != null)
			{
				callback();
				callback = null;
			}
		}
		yield return null;
	}
}
