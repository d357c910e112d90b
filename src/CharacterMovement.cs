/*
 * Reads the player's starting local height, then on each physics step flips a flag and swaps the
 * stored height between 20 and 9.15.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour {

    bool isCharacterMovement;
    float charHeight;
    public GameObject player;

    // Use this for initialization
    void Start ()
    {
        charHeight = player.transform.localPosition.y;
	}

    /// <summary>
    /// The flag starts false, so the first step stores 9.15, the next 20, and so on.
    /// </summary>
    void FixedUpdate()
    {

        if (isCharacterMovement == true)
        {
            charHeight = 20.0f;
			isCharacterMovement = false;
        }
        else
        {
            charHeight = 9.15f;
			isCharacterMovement = true;
        }
     }
}
