using UnityEngine;

/// <summary>
/// Background music volume. Instance is set in Awake and stays null while no SoundManager is in
/// the scene; callers check for that.
/// </summary>
public class SoundManager : MonoBehaviour {

	private static SoundManager mInstance = null;
	public static SoundManager Instance
	{
		get { return mInstance; }
	}

	void Awake()
	{
		mInstance = this;
	}

	/// <summary>
	/// Sets the volume of this object's AudioSource, if it has one.
	/// </summary>
	public void ChangeVolume(float newVolume)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
			source.volume = newVolume;
	}
}
