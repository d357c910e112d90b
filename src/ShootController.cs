using UnityEngine;

/// <summary>
/// Fires bullets. pInstance is set in Awake and stays null without a ShootController in the
/// scene; callers check for that.
/// </summary>
public class ShootController : MonoBehaviour {

	private static ShootController mInstance = null;
	public static ShootController pInstance
	{
		get { return mInstance; }
	}

	void Awake()
	{
		mInstance = this;
	}

	/// <summary>
	/// A bullet from position along direction; it never hits the shooter.
	/// </summary>
	public void Shoot(Vector3 position, Vector3 direction, GameObject shooter)
	{
		GameObject bullet = Instantiate(Resources.Load("bullet"), position, Quaternion.identity) as GameObject;
		BulletHandler handler = bullet.GetComponent<BulletHandler>();
		handler.direction = direction;
		handler.shootingGameObject = shooter;
	}
}
