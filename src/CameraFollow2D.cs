using UnityEngine;

/// <summary>
/// Keeps the camera over the object tagged Player, on its own z. firstRun snaps straight to the
/// player on the next frame instead of easing there.
/// </summary>
public class CameraFollow2D : MonoBehaviour {

	public bool firstRun;
	// How fast the camera catches up, per second; 0 follows directly.
	public float smoothing = 5.0f;

	private Transform target;

	void LateUpdate()
	{
		if (target == null)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player == null)
				return;
			target = player.transform;
		}

		Vector3 goal = new Vector3(target.position.x, target.position.y, transform.position.z);
		if (firstRun || smoothing <= 0)
		{
			transform.position = goal;
			firstRun = false;
		}
		else
		{
			// Eases a fraction of the gap each frame; with timeScale 0 the camera holds still.
			float t = Mathf.Clamp01(smoothing * Time.deltaTime);
			transform.position = transform.position + (goal - transform.position) * t;
		}
	}
}
