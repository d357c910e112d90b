using UnityEngine;

/// <summary>
/// The win panel. Its AssignData is the same work GameOverFailedScript does for its panel.
/// </summary>
public class GameOverCleared : GameOverFailedScript {
}
