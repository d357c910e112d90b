using UnityEngine;

/// <summary>
/// The score screen shown with the win panel; GameOverScript only keeps a reference to it.
/// </summary>
public class Scorescreen : MonoBehaviour {
}
