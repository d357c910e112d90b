/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

public class GooglegameServicesScript : MonoBehaviour {
}
