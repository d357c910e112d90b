/*
 * Moves a projectile in a straight line each physics step and removes it after lifeTime. On
 * entering a trigger it crashes an AI or player body through BodyTrigger_, skipping the shooter,
 * and blows up on ground or a Bird. The blast hides the bullet, removes its physics and destroys
 * the object 2 s later.
 */
using UnityEngine;

public class BulletHandler : MonoBehaviour
{

    public Vector3 direction;
    public float speed = 0.1f;
    public float lifeTime = 3f;
    public GameObject effect;
    bool hit = false;
    AudioSource _audio;
    public AudioClip[] _AIDeathSounds;
    public GameObject shootingGameObject = null;
    // Use this for initialization
    void Start()
    {
        _audio = GetComponent<AudioSource>();
		// Invoke by name calls the parameterless Destroy below, which then destroys the object
		// through Object.Destroy.
		Invoke("Destroy", lifeTime);

	}

	// Update is called once per frame
	void FixedUpdate()
    {
        if (!hit)
            this.transform.position += direction * speed;

    }

    void Destroy()
    {
        Destroy(this.gameObject);
    }

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.CompareTag ("AI") && shootingGameObject != other.gameObject) {
			BodyTrigger_ bt = other.gameObject.GetComponentInChildren<BodyTrigger_>();
			if (bt != null)
			{
                // The integer overload excludes the upper bound, so the index is always within the
                // clip array.
                int _audioIndex = Random.Range(0, _AIDeathSounds.Length);
                // Sound plays when the preference is "ON" or was never saved.
                if (PlayerPrefs.GetString("Sound").Equals("ON") || PlayerPrefs.GetString("Sound").Equals(""))
                {
                    _audio.PlayOneShot(_AIDeathSounds[_audioIndex]);
                }
				bt.PlayerCrashed ();
				hit = true;
				EnableBlastEffect ();
			}
		} else if (other.gameObject.CompareTag ("Player") && shootingGameObject != other.gameObject) {
			BodyTrigger_ bt = other.gameObject.GetComponentInChildren<BodyTrigger_>();
			if (bt != null)
			{
				bt.PlayerCrashed ();
				hit = true;
				EnableBlastEffect ();
			}

            // In a multiplayer game this is sent for any player hit, even when no BodyTrigger_ was
            // found.
            if(RetainedUserPicksScript.Instance.multiplayerGame)
            {
                GameManagerScript.pInstance.SendAttackedByOpponent();
            }
		} else if (other.gameObject.transform.parent != null && other.gameObject.transform.parent.CompareTag ("Ground")) {
			// check for ground
			CancelInvoke ();
			hit = true;
			EnableBlastEffect ();
		}else if (other.gameObject.name.Equals("Bird"))
		{
			hit = true;
			EnableBlastEffect ();
		}
	}

	void EnableBlastEffect() {
        
        if (PlayerPrefs.GetString("Sound").Equals("ON") || PlayerPrefs.GetString("Sound").Equals(""))
        {
            _audio.Play();
        }
        effect.SetActive (true);
		gameObject.GetComponent<CircleCollider2D> ().enabled = false;
		gameObject.GetComponent<SpriteRenderer> ().enabled = false;
		Destroy(gameObject.GetComponent<Rigidbody2D>());
		Destroy(transform.FindChild("CFX_FlameB").gameObject);
		Invoke ("Destroy", 2f);
	}
}
