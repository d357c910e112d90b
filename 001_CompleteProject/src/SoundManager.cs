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

	// Last volume asked for, 0 to 1.
	private float volume = 1.0f;

	void Awake()
	{
		mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this)
			mInstance = null;
	}

	/// <summary>
	/// Sets the volume of this object's AudioSource, if it has one, and remembers it.
	/// </summary>
	public void ChangeVolume(float newVolume)
	{
		volume = newVolume;
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
			source.volume = volume;
	}
}
