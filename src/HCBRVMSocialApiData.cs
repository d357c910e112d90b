using UnityEngine;

/// <summary>
/// The player's own data for the scores service: the Facebook picture shown on the player's
/// ranking row. Instance is created on first access and kept by DontDestroyOnLoad.
/// </summary>
public class HCBRVMSocialApiData : KeptInstance<HCBRVMSocialApiData> {

	private Sprite picture;

	/// <summary>
	/// The player has logged in to Facebook, so their picture can be fetched.
	/// </summary>
	public void OnFacebookPictureAvailable()
	{
		picture = HCBRFacebookManager.Instance.GetUsersPicture(HCBRFacebookManager.Instance.Token);
	}

	// The player's picture; null until fetched.
	public Sprite GetPicture()
	{
		return picture;
	}
}
