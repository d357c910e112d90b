using UnityEngine;

/// <summary>
/// Online races: the lobby in the Google services panel, the opponent bike, the multiplayer HUD
/// (positions, countdown, finish label, exit prompt), the results panel and the race track.
/// </summary>
public static partial class Scene
{
	public static GameObject OpponentPrefab, MultiplayerPositionHUD;
	public static MultiplayerUI Lobby;

	static partial void OnlineAssets()
	{
		OpponentPrefab = Host.RegisterAsset("OpponentBike", () =>
		{
			GameObject bike = Build.Obj("OpponentBike");
			bike.Add<Rigidbody2D>();
			OpponentBikeController opponent = bike.Add<OpponentBikeController>();
			opponent.bikeBody = Build.Obj("BikeBody", bike).Add<SpriteRenderer>();
			opponent.bikeColors = BikeColors;
			opponent.rider = Build.Obj("Rider", bike);
			opponent.riderDown = Build.Obj("RiderDown", bike, false);
			opponent.blastEffect = Build.Obj("Blast", bike, false);
			bike.Add<ViewPanel>();
			bike.Add<OpponentView>().label = Build.Label(bike, "Where");
			return bike;
		});
		Host.RegisterAssetLater("Worlds/Multiplayer/Level1", () => Terrain("Level1", 100, 0.08f));
	}

	static partial void Online()
	{
		// The lobby.
		Lobby = GoogleService.Add<MultiplayerUI>();
		Lobby.levelManager = Levels;
		Lobby.menuHUD = MainMenu;
		Build.Label(GoogleService, "Multiplayer", "Multiplayer");
		Lobby.messageLabel = Build.Label(GoogleService, "LobbyMessage");
		Build.Button(GoogleService, "OnlineRace", GoogleService, "OnlineRace_Click");
		Build.Button(GoogleService, "HostNearby", GoogleService, "HostNearby_Click");
		Build.Button(GoogleService, "JoinNearby", GoogleService, "JoinNearby_Click");
		Build.Button(GoogleService, "MultiplayerAI", GoogleService, "MultiplayerAI_Click");
		Lobby.aiLabel = Build.Label(GoogleService, "AILabel");
		Build.Button(GoogleService, "Back", GoogleService, "Back_Click");
		// The AI rider the AI choice puts on the player's bike.
		Bigfoot.Add<AIPlayer>();

		// The race HUD's multiplayer parts: positions (in place of the single race's) and the finish label.
		Manager.opponentPrefab = OpponentPrefab;
		MultiplayerPositionHUD = Build.Panel("MultiplayerPosition_HUD", GamePlayHUD);
		Manager.playerPositionHUD = GamePlay.multiplayerPlayerPositionHUD = MultiplayerPositionHUD;
		Manager.PlayerNameLabels = new UILabel[4];
		for (int i = 0; i < 4; i++) Manager.PlayerNameLabels[i] = Build.Label(MultiplayerPositionHUD, "Position" + (i + 1));
		Manager.multiplayerCompleteLabel = Build.Label(GamePlayHUD, "MultiplayerComplete");
		Manager.multiplayerCompleteLabel.gameObject.SetActive(false);

		// The exit prompt (Escape in a multiplayer race).
		Build.Label(MultiplayerExitHUD, "Question", "Leave the race?");
		Build.Button(MultiplayerExitHUD, "Yes", GamePlayHUD, "ExitMultiplayerGame");
		Build.Button(MultiplayerExitHUD, "No", GamePlayHUD, "CancelExitMultiplayer");

		// The results: rank, name and time, our own row in its colour.
		MultiPlayerGameOver results = MultiplayerGameOverHUD.Add<MultiPlayerGameOver>();
		Manager.multiplayerGameoverHeader = Build.Label(MultiplayerGameOverHUD, "Header");
		results.labelColors = Manager.labelColors;
		results.UserNameLabels = new UILabel[4];
		results.UserScoreLabels = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject row = Build.Obj("Row" + (i + 1), MultiplayerGameOverHUD);
			results.UserNameLabels[i] = Build.Label(row, "Name");
			results.UserScoreLabels[i] = Build.Label(row, "Time");
		}
		results.fbLoggedIn = Build.Button(MultiplayerGameOverHUD, "Share", GameOver, "OnFacebookShare");
		results.fbNotLoggedIn = Build.Button(MultiplayerGameOverHUD, "LoginAndShare", GameOver, "OnFacebookShare");
		Build.Button(MultiplayerGameOverHUD, "Menu", GameOver, "MultiplayerMenu");
	}
}

/// <summary>What a player sees of an opponent's bike: where it is and whether its rider is up.</summary>
public class OpponentView : MonoBehaviour
{
	public UILabel label;

	void LateUpdate()
	{
		OpponentBikeController bike = GetComponent<OpponentBikeController>();
		label.text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "at {0:0.0} m, {1}", transform.position.x, bike.rider.activeSelf ? "riding" : "fallen");
	}
}
