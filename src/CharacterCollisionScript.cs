/*
 * Draws two on-screen buttons: Kill disables the back wheel, front wheel and body objects found by
 * name, and Restart reloads the current level.
 */
using UnityEngine;

public class CharacterCollisionScript : MonoBehaviour
{
	Transform Bigfoot;
	Transform BackWheel;
	Transform FrontWheel;
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// GameObject.Find sees only active objects, so a second Kill, or a scene without these names,
	/// gets null and throws.
	/// </summary>
	void KillPlayer()
	{
		GameObject.Find("BackWheel").GetComponent<CircleCollider2D>().gameObject.SetActive(false);
		GameObject.Find("FrontWheel").GetComponent<CircleCollider2D>().gameObject.SetActive(false);
		GameObject.Find("Bigfoot").GetComponent<PolygonCollider2D>().gameObject.SetActive(false);
	}

	void OnGUI(){
		if (GUI.Button(new Rect(160, 60, 500, 50), "Kill"))
		{
			KillPlayer();
		}
		if (GUI.Button(new Rect(160, 160, 500, 50), "Restart"))
		{
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
