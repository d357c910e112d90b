/*
 * Runs one race scene: it starts the player's bike, loads the terrain (a saved world level, or a
 * freshly generated one during AI auto-testing) and, in multiplayer, keeps the race in step with
 * peers over either Google Play real-time or Nearby, as chosen in RetainedUserPicksScript. Start
 * fills the static instance and, for multiplayer, SetupMultiplayerGame places every bike and
 * registers this object as the update listener. After that, each Update broadcasts a state packet
 * and re-ranks the players by progress. Outgoing messages are byte lists that begin with the
 * protocol version and a type letter. Incoming ones arrive through the listener methods and are
 * passed to the OpponentBikeController for the sender's id. Finish state is shared through
 * _finishTimes, which uses sentinel values; CheckForMPGameOver counts those values to decide when
 * to leave the match.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;

public class GameManagerScript : MonoBehaviour,MPUpdateListener {
	public GameObject levelManager;
	/// <summary>
	/// Index 1 colours the local player's rank label and index 0 colours every other player's
	/// label.
	/// </summary>
	public Color32[] labelColors;
	public GameObject MotorCycleRef;
	public BackgroundSelection BackgroundSelectionRef;
	public CarController2D Motorcycle_ControllerRef;
	public ResetBikePosition resetBikeRef;
	public GameObject addonModules;
	GameObject terrain;
	public GameObject opponentPrefab;
	public GameObject playerPositionHUD;
	public GameObject timeLabel;

	public GameObject multiPlayerMsgHUD;
	public UILabel multiPlayerMsg;
	public UILabel multiplayerCompleteLabel;
	public UILabel multiplayerGameoverHeader;
	/// <summary>
	/// Rank labels, filled top-down by AssignPlayersPosition; players beyond the label count are
	/// not shown.
	/// </summary>
	public UILabel[] PlayerNameLabels;

	bool _multiplayerGame;
	bool _multiplayerReady;  // Whether multiplayer mode is ready

	string _myParticipantId;
	
	// A Dictionary of OpponentScripts, keyed by participant ID
	Dictionary<string,OpponentBikeController> _opponentScripts;

	// A Dictionary of player finish times, keyed by participant ID
	Dictionary<string,float> _finishTimes;

	/// <summary>
	/// Time.time of the latest DisplayMsg, which DisableMsgDelay reads to tell whether a newer
	/// message has replaced the one it was started for.
	/// </summary>
	float msgShownTime;

	/// <summary>
	/// Progress per participant id; its key order is the displayed ranking, rebuilt in descending
	/// progress by FindPositionOfPlayers.
	/// </summary>
	Dictionary<string,float> _playersPosition;

	public List<Participant> allPlayersGooglePlay;
	public List<EndpointDetails> allPlayersNearByPlayer;
	
	LevelManager.KeyPair keyPair;

		
	int _LevelNum = 1;

	// Starting point & offset of participants
	Vector2 _startingPoint = new Vector2( 18.39509f, 16.40368f);
	/// <summary>
	/// Each participant's start x is shifted by this offset times its list index, so bikes do not
	/// spawn on top of each other.
	/// </summary>
	float _startingPointXOffset = 0.02f;
	
	/// <summary>
	/// Sent as the first byte of every outgoing message.
	/// </summary>
	public byte _protocolVersion = 1;
	float _nextBroadcastTime;  // When do we send the next update?
	List<byte> _updateMessage;
	/// <summary>
	/// Pre-incremented before each update packet, so the first packet carries 1.
	/// </summary>
	public int _myMessageNum=0;

	/// <summary>
	/// An unfinished opponent whose controller's lastUpdateTime is older than this many seconds is
	/// treated as having left the room.
	/// </summary>
	public float timeOutThreshold = 10.0f;  // Seconds between messages before we time out
	float _timeOutCheckInterval = 1.0f;  // How often should we check timeouts?
	float _nextTimeoutCheck;
	public enum ShoppingType
	{
		none = 0,
		GetLife,
		InMenu,
		ClearLevel,
		GetBoosters,
	}
	/// <summary>
	/// Set in Start, so pInstance stays null until this component's Start has run.
	/// </summary>
	private static GameManagerScript mInstance = null;
	public static GameManagerScript pInstance
	{
		get { return GameManagerScript.mInstance; }
	}
	public delegate void TerrainCallback();
	/// <summary>
	/// Raised at the end of SettingLevelAccordingToWorld after the terrain prefab is instantiated;
	/// it is null-checked because it may have no subscribers.
	/// </summary>
	public static event TerrainCallback Spawned;


	[HideInInspector]
	public ShoppingType myShopping = ShoppingType.none;

	// Use this for initialization
	void Start () {

		// Fills the static instance first and links LevelManager's static instance if it is still
		// empty, before anything else reads them.
		mInstance = this;
		if (LevelManager.mInstance == null)
		{
			LevelManager.mInstance = levelManager.GetComponent<LevelManager>();
		}
	
		myShopping = ShoppingType.none;
		_multiplayerGame = RetainedUserPicksScript.Instance.multiplayerGame;


	
		if (RetainedUserPicksScript.Instance.googlePlayMultiplayer) {
			// The list capacity comes from whichever transport is active; the buffer is created
			// even for single-player, before the early return below.
			_updateMessage = new List<byte>(MultiplayerController.Instance._updateMessageLength);
		}else
		{
			_updateMessage = new List<byte>(NearByPlayerController.Instance._unReliableMsgLength);
		}

		if (!_multiplayerGame) {
			multiPlayerMsgHUD.gameObject.SetActive(false);
			return;
		}


		SetupMultiplayerGame();

	}
	
	// Update is called once per frame
	bool autoTest;
	void Update () {

		// While the bike is in the Ready state, the brake and crash flags are cleared on every
		// frame, so it always starts running unbraked.
		if (Motorcycle_ControllerRef.playerState == CarController2D.PlayerStates.Ready)
		{
			Motorcycle_ControllerRef.IsBreak = false;
			Motorcycle_ControllerRef.brake = false;
			CarController2D.IsCrashed = false;
		}
		if(_multiplayerGame)
		{
			// In multiplayer, every frame sends a fresh state packet and re-checks the ranking,
			// and single-player work is skipped.
			DoMultiplayerUpdate();
			FindPositionOfPlayers();
			return;
		}else if(RetainedUserPicksScript.Instance.multiplayerGame && !RetainedUserPicksScript.Instance.googlePlayMultiplayer && !NearByPlayerController.Instance.isGameStarted)
		{
			NearByPlayerController.Instance.CheckGameStart();
		}


	}



	void SetupMultiplayerGame() {

		// We will accept messages from anyone
		MultiplayerController.Instance.updateListener = this;
		// Both controllers point back to this object, so incoming messages reach it whichever
		// transport delivers them.
		NearByPlayerController.Instance.updateListener = this;
		// Hook us up to the multiplayer framework
		_multiplayerReady = true;

		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
			_myParticipantId = MultiplayerController.Instance.GetMyParticipantId();
			
			// Get all participants
			allPlayersGooglePlay = MultiplayerController.Instance.GetAllPlayers();
			
			// Opponent controllers are keyed by participant id; the local player gets no entry,
			// only finish-time and progress entries.
			_opponentScripts = new Dictionary<string,OpponentBikeController>(allPlayersGooglePlay.Count-1);
			
			_finishTimes = new Dictionary<string, float>(allPlayersGooglePlay.Count);
			_playersPosition = new Dictionary<string, float>(allPlayersGooglePlay.Count);
			for (int i = 0; i < allPlayersGooglePlay.Count; i++) {
				string pId = allPlayersGooglePlay[i].ParticipantId;
				
				// By default, opponents have a finish time of 999998 (never finished)
				_finishTimes[pId] = 999998.0f;
				_playersPosition[pId] = 0f;
				
				Debug.Log("Setting up car for " + pId);
				
				// Grid slot from list index, e.g. i = 2 gives x = 18.39509 + 2 * 0.02 = 18.43509
				// at the same y.
				Vector3 startPos = new Vector3(_startingPoint.x + (i * _startingPointXOffset),_startingPoint.y,0f);
				
				if (pId == _myParticipantId) {
					
					Debug.Log("This is Mine");
					
					// Colour number is list index plus one, matching the numbering given to
					// opponents below.
					Motorcycle_ControllerRef.SetBikeColor(i+1);
					
					MotorCycleRef.transform.position = startPos;
					
					
				} else {
					
					Debug.Log("This is Opponent");
					
					// Make a copy of the opponent
					GameObject newOpponent = Instantiate(opponentPrefab,startPos,Quaternion.identity) as GameObject;
					OpponentBikeController script = newOpponent.GetComponent<OpponentBikeController>();
					
					script.SetBikeColor(i+1);
					
					// And store their script in the dictionary
					_opponentScripts[pId] = script;
					
				}
			}
		}else
		{
			// Same setup as the Google Play branch, but ids are Nearby endpoint ids and names come
			// from the endpoint list.
			_myParticipantId = NearByPlayerController.Instance.GetMyEndPointId();
			
			// Get all participants
			allPlayersNearByPlayer = NearByPlayerController.Instance.GetAllEndPoints();
			
			_opponentScripts = new Dictionary<string,OpponentBikeController>(allPlayersNearByPlayer.Count-1);
			
			_finishTimes = new Dictionary<string, float>(allPlayersNearByPlayer.Count);
			_playersPosition = new Dictionary<string, float>(allPlayersNearByPlayer.Count);
			for (int i = 0; i < allPlayersNearByPlayer.Count; i++) {
				string pId = allPlayersNearByPlayer[i].EndpointId;
				
				// By default, opponents have a finish time of 999998 (never finished)
				_finishTimes[pId] = 999998.0f;
				_playersPosition[pId] = 0f;
				
				Debug.Log("Setting up car for " + pId);
				
				Vector3 startPos = new Vector3(_startingPoint.x + (i * _startingPointXOffset),_startingPoint.y,0f);
				
				if (pId == _myParticipantId) {
					
					Debug.Log("This is Mine");
					
					Motorcycle_ControllerRef.SetBikeColor(i+1);
					
					MotorCycleRef.transform.position = startPos;
					
					
				} else {
					
					Debug.Log("This is Opponent");
					
					// Make a copy of the opponent
					GameObject newOpponent = Instantiate(opponentPrefab,startPos,Quaternion.identity) as GameObject;
					OpponentBikeController script = newOpponent.GetComponent<OpponentBikeController>();
					
					script.SetBikeColor(i+1);
					
					// And store their script in the dictionary
					_opponentScripts[pId] = script;
					
				}
			}
		}

		// Fills the rank labels in the order players were added, before any progress has been
		// measured.
		AssignPlayersPosition();
	
	}
	
	public void BeginTestingAfterLevelSaved()
	{
		// Polls once a second, through Invoke, until the generated level prefab exists at this
		// project-relative path, then loads it.
		string path = "Assets/Resources/Worlds/GenLevel" + LevelGen.levelToGenerate + ".prefab";
		if(File.Exists(path))
		{
			SettingLevelAccordingToWorld();
		}
		else
		{
			Invoke("BeginTestingAfterLevelSaved", 1.0f);
		}
	}
	public void GameStart()
	{
		// Sets up the bike before the terrain loads. autoTest is set below, synchronously, so it
		// is already known when the SetAIControll call scheduled by StartGamePlay runs 0.5 s
		// later.
		StartGamePlay(false);
		SettingLevelAccordingToWorld();

		GameObject playerGO = GameObject.Find("PfAIPlayer");
		AIPlayer AiRef = null;
		if(playerGO != null)
		{
			AiRef = playerGO.GetComponent<AIPlayer>();
			if(AiRef._AutoTestEnable)
			{
				autoTest = true;
			}
		}

		// AI opponents are created only in single-player races that are not auto-tests.
		if(!RetainedUserPicksScript.Instance.multiplayerGame && !autoTest)
		{
			AIManager.pInstance.CreateAI();
		}

	}
	public void StartGamePlay(bool isReposition = false)
	{
		
		// Turns physics back on for the bike, and the state is set to Ready. SetRunning switches
		// it to Running half a second later.
		MotorCycleRef.GetComponent<Rigidbody2D>().isKinematic = false;
		resetBikeRef.ResetPos(isReposition);
		Motorcycle_ControllerRef.playerState = CarController2D.PlayerStates.Ready;
		BackgroundSelectionRef.BackGroundSelection();
		Invoke("SetRunning", 0.5f);
		// A reposition keeps the existing AI; only a fresh start schedules AI setup.
		if(!isReposition)
		{
			Invoke("SetAIControll", 0.5f);
		}
		
	}

	string GetTimeStr(float t)
	{
		// Each part is cut from t, e.g. t = 125.5 gives min 2, sec 5 and hundredths 50, formatted
		// as "02:05:50".
		int min = (int)t / 60;
		int sec = (int)t % 60;
		int hundredths = (int)(t*100)%100;
		return string.Format("{0:00}:{1:00}:{2:00}", min, sec, hundredths);
	}
	void SettingLevelAccordingToWorld()
	{
		try
		{
			// Removes the current Ground-tagged terrain before a new one is instantiated; any
			// exception is only logged, so loading still goes on.
			GameObject go = GameObject.FindGameObjectWithTag("Ground");
			Destroy(go);
		}
		catch(Exception e)
		{
			Debug.Log(e.Message);
		}
		// This local shadows the field, so only the field set in GameStart is seen by
		// SetAIControll.
		bool autoTest = false;
		GameObject playerGO = GameObject.Find("PfAIPlayer");
		AIPlayer AiRef = null;
		if(playerGO != null)
		{
			AiRef = playerGO.GetComponent<AIPlayer>();
			if(AiRef._AutoTestEnable)
			{
				autoTest = true;
			}
		}
	
		string name;
		if(autoTest)
		{
			// Every maxTests runs, the batch is scored and a level is generated; this includes the
			// very first call, when testCounter is 0.
			if(AIPlayer.currTest.testCounter % AiRef._AiParams.maxTests == 0)
			{
				bool isLevelPass = true;
				if(LevelGen.levelToGenerate >= 1)
				{
					// Pass rate as a whole percent of maxTests, e.g. 7 completions out of 10 tests
					// gives 70. The averages below divide the sums by the completions only.
					int passPercent = (int)((float)AIPlayer.currTest.levelCompletedCount / (float)AiRef._AiParams.maxTests * 100);
					float avgTime = AIPlayer.currTest.avgTime / AIPlayer.currTest.levelCompletedCount;
					float avgAirTime = AIPlayer.currTest.totalAirTime / AIPlayer.currTest.levelCompletedCount;
					float levelIntensity = AIPlayer.currTest.intensity / AIPlayer.currTest.levelCompletedCount;
					string avgTimeStr = GetTimeStr(avgTime);
					string avgAirTimeStr = GetTimeStr(avgAirTime);
				
					// The batch counters are zeroed here, before the pass decision, so the next
					// batch starts clean whether or not this level passed.
					AIPlayer.currTest.testCounter =0;
					AIPlayer.currTest.levelCompletedCount = 0;
					AIPlayer.currTest.avgTime = 0;
					AIPlayer.currTest.totalAirTime = 0;
					AIPlayer.currTest.intensity = 0;
					if(passPercent >= AiRef._AiParams.levelPassPercent)
					{
						// A passing level appends one CSV line (level, pass percent, average air
						// time, intensity, average time) to the shared report string.
						LevelGen.autoTestInfoStr = LevelGen.autoTestInfoStr + LevelGen.levelToGenerate + "," + passPercent + "%," + avgAirTimeStr + "," + levelIntensity + "," + avgTimeStr + "\n";
						isLevelPass = true;
					}
					else
					{
						isLevelPass = false;
					}
				}
				if(isLevelPass)
				{
					// Only a pass moves on to the next level number; a fail regenerates the same
					// number with the current parameters.
					LevelGen.levelToGenerate += 1 ;

				}
				// Generator settings are copied from the AI player's parameters on every
				// generation, so changing those parameters affects the next level produced.
				LevelGen.waveComplexity = AiRef._AiParams.waveComplexity;
				LevelGen.height = AiRef._AiParams.height;
				LevelGen.scale = AiRef._AiParams.scale;
				LevelGen.frequencyMin = AiRef._AiParams.frequencyMin;
				LevelGen.frequencyMax = AiRef._AiParams.frequencyMax;
				LevelGen.numSegments = AiRef._AiParams.numSegments;
				LevelGen.lenOfSegment = AiRef._AiParams.lenOfSegment;
				LevelGen.levelNamePrefix = AiRef._AiParams.levelNamePrefix;
				LevelGen.coinsProbability = AiRef._AiParams.CoinsProbability;
				LevelGen.segmentName		= AiRef._AiParams.segmentName;
				LevelGen.Generate();
				LevelGen.ReCalc();
				LevelGen.PickupGen();

				LevelGen.Save();
			}
			// The auto-test path is built from the generator's path and prefix; normal play loads
			// from Resources using the saved world name and unlock count.
			name = LevelGen.fileMainPath + LevelGen.levelNamePrefix + "/Level" + LevelGen.levelToGenerate;
			AIPlayer.currTest.testCounter ++;
		}
		else
		{
			name = "Worlds/" + PlayerPrefs.GetString("worldName") + "/Level" + PlayerPrefs.GetInt("_levelUnlock");
		}
		
		// Resources.Load takes the path without extension, relative to a Resources folder.
		terrain = Instantiate(Resources.Load(name), new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
	
	

		if(Spawned!=null){
			Spawned();
		}





	}

	void SetRunning()
	{
		// Runs 0.5 s after StartGamePlay; the addon modules are enabled only once the bike is
		// running.
		Motorcycle_ControllerRef.playerState = CarController2D.PlayerStates.Running;
		addonModules.SetActive(true);
		GameObject playerGO = GameObject.Find("PfAIPlayer");
		if(playerGO != null)
		{
			AIPlayer AiRef = playerGO.GetComponent<AIPlayer>();
			// If the AI player object is present, it is handed the object named Bigfoot to drive.
			GameObject playerObject = GameObject.Find("Bigfoot");
			AiRef.SetVehicle(playerObject);
		}
		
	}
	void SetAIControll()
	{
		if(!RetainedUserPicksScript.Instance.multiplayerGame && !autoTest)
		{
			AIManager.pInstance.SetupAI();
		}
	}

	public int LevelUnlock
	{
		
		get
		{
			// Each get reads PlayerPrefs again, so _LevelNum only caches the last value read or
			// written.
			_LevelNum = PlayerPrefs.GetInt("_levelUnlock");
			return _LevelNum;
		}
		
		set
		{
			_LevelNum = value;
			PlayerPrefs.SetInt("_levelUnlock", _LevelNum);
			
		}
		
	}
	
	
	void DoMultiplayerUpdate() {
		
		// Timeouts are checked at most once per _timeOutCheckInterval, not on every frame.
		if (Time.time > _nextTimeoutCheck) {
			CheckForTimeOuts();
			_nextTimeoutCheck = Time.time + _timeOutCheckInterval;
		}
		
		// The buffer is reused each frame, and its layout is fixed: version, 'U', int message
		// number, then five floats (x, y, velocity x, velocity y, z rotation), 26 bytes in all.
		_updateMessage.Clear();
		
		_updateMessage.Add(_protocolVersion);  // Single byte, protocol version
		
		_updateMessage.Add((byte)'U');  // Single byte, message type
		
		_updateMessage.AddRange(System.BitConverter.GetBytes(++_myMessageNum));  // Four bytes: message number
		
		_updateMessage.AddRange(System.BitConverter.GetBytes(MotorCycleRef.transform.position.x));  // Four bytes, float
		_updateMessage.AddRange(System.BitConverter.GetBytes(MotorCycleRef.transform.position.y));
		
		_updateMessage.AddRange(System.BitConverter.GetBytes(MotorCycleRef.GetComponent<Rigidbody2D>().velocity.x));
		_updateMessage.AddRange(System.BitConverter.GetBytes(MotorCycleRef.GetComponent<Rigidbody2D>().velocity.y));
		
		_updateMessage.AddRange(System.BitConverter.GetBytes(MotorCycleRef.transform.rotation.eulerAngles.z));  // Four bytes, float

		
		byte[] updateMsg = _updateMessage.ToArray();
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
		
			MultiplayerController.Instance.SendMyUpdate(updateMsg);
		}else
		{
			NearByPlayerController.Instance.SendMyUpdate(updateMsg, null);
		}
	}
	
	/// <summary>
	/// Called for each received update packet; the values are handed unchanged to the sender's
	/// opponent controller.
	/// </summary>
	public void UpdateReceived(string senderId,int messageNum, float posX, float posY,float velX, float velY, float rotZ) {
		
		// Pass it to the contestant
		if(_multiplayerReady)
		{
			
			OpponentBikeController script = _opponentScripts[senderId];
			
			if (script!=null) {
				
				
				script.SetBikeInformation(messageNum,posX,posY,velX,velY,rotZ);
			}
		}		

		
	}

	/// <summary>
	/// Respawn notice is only the two header bytes, version and 'R'.
	/// </summary>
	public void SendRespawnOpponent()
	{
		List<byte> respawnMessage ;
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
			 respawnMessage = new List<byte>(MultiplayerController.Instance._reSpawnMessageLength);
		}else
		{
			 // The Nearby build uses one shared reliable length for every non-update message type.
			 respawnMessage = new List<byte>(NearByPlayerController.Instance._reliableMsgLength);
		}
		
		respawnMessage.Add(_protocolVersion);  // Single byte, protocol version
		
		respawnMessage.Add((byte)'R');  // Single byte, message type
		
		
		// Send it to everyone
		byte[] respawnMsg = respawnMessage.ToArray();

		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
		
			MultiplayerController.Instance.SendRespawnOpponent(respawnMsg);
		}else
		{
			NearByPlayerController.Instance.SendRespawnOpponent(respawnMsg, null);
		}
	}

	/// <summary>
	/// Resets the sender's opponent bike after a respawn notice.
	/// </summary>
	public void ReceivedRespawnOpponent(string senderId)
	{
		if(_multiplayerReady)
		{
			
			OpponentBikeController script = _opponentScripts[senderId];
			
			if (script!=null) {
				
				
				script.ResetBike();
			}
		}		
	}

	/// <summary>
	/// Fell-down notice is only the two header bytes, version and 'D'.
	/// </summary>
	public void SendFellDownOpponent()
	{
		List<byte> fellDownMsg ;
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
			fellDownMsg = new List<byte>(MultiplayerController.Instance._fellDownMessageLength);
		}else
		{
			fellDownMsg = new List<byte>(NearByPlayerController.Instance._reliableMsgLength);
		}
		fellDownMsg.Add(_protocolVersion);  // Single byte, protocol version
		
		fellDownMsg.Add((byte)'D');  // Single byte, message type
		
		
		// Send it to everyone
		byte[] fellDownMsgData = fellDownMsg.ToArray();
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
		
			MultiplayerController.Instance.SendFelldownOpponent(fellDownMsgData);
		}else
		{
			NearByPlayerController.Instance.SendFelldownOpponent(fellDownMsgData, null);
		}
	}
	
	public void ReceivedFelldownOpponent(string senderId)
	{
		if(_multiplayerReady)
		{
			Debug.Log("Received Felldown");
			
			OpponentBikeController script = _opponentScripts[senderId];
			
			if (script!=null) {
				
				
				script.Felldown();
			}

			// Announces the fall by name, through DisplayMsg, after the opponent's bike has been
			// updated.
			string message = GetPlayerName(senderId) +  " fell Down";
			DisplayMsg(message);
		}		
	}

	/// <summary>
	/// Finish notice is version, 'F' and the finish time as a four-byte float, six bytes in all.
	/// </summary>
	public void SendTargetReached(float finishedTime)
	{
		List<byte> TargetMsg ;
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
			TargetMsg = new List<byte>(MultiplayerController.Instance._finishMessageLength);
		}else
		{
			TargetMsg = new List<byte>(NearByPlayerController.Instance._reliableMsgLength);
		}
		TargetMsg.Add(_protocolVersion);  // Single byte, protocol version
		
		TargetMsg.Add((byte)'F');  // Single byte, message type
		
		TargetMsg.AddRange(System.BitConverter.GetBytes(finishedTime));
		
		// Send it to everyone
		byte[] TargetMsgData = TargetMsg.ToArray();
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
		
			MultiplayerController.Instance.SendTargetReached(TargetMsgData);
		}else
		{
			NearByPlayerController.Instance.SendTargetReached(TargetMsgData, null);
		}
	}
	
	/// <summary>
	/// Called for every finish report, the local player's own included; only the first real time
	/// for a player replaces the 999998 default, so duplicate reports are ignored.
	/// </summary>
	public void TargetReached(string senderId, float finishTime)
	{
		if(_multiplayerReady)
		{
			
			// Update finish time for that player if it's last updated time is 999998.0f (default value).
			if (_finishTimes[senderId] == 999998.0f) {
				_finishTimes[senderId] = finishTime;
				string message = GetPlayerName(senderId) +" finished";
				DisplayMsg(message);	
			}
		}		
		
		if(senderId.Equals(_myParticipantId))
		{
			multiplayerCompleteLabel.gameObject.SetActive(true);
			multiplayerCompleteLabel.text = "You Finished";
			SmartLocalization.Selected_locale.pInstance.OnValueChangeLocale(multiplayerCompleteLabel);
			// The position is the count of real finish times, which already includes ours, e.g.
			// two earlier finishers make it "3rd".
			string FinishMsg = multiplayerCompleteLabel.text + " " + GetPositionString(GetNoOfPlayersFinished()) + "!";
			multiplayerCompleteLabel.text = FinishMsg;
			multiplayerGameoverHeader.text = FinishMsg;
		}

		// Two seconds later DisableCompleteLabel hides the label and checks whether the match is
		// over, whoever sent this report.
		Invoke("DisableCompleteLabel", 2.0f);
	
	}
	
	/// <summary>
	/// Shot message is version, 'S', the bike position (x, y) and its transform.right direction (x,
	/// y), eighteen bytes in all.
	/// </summary>
	public void SendShootingStatus()
	{
		List<byte> shootingMsg ;
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
			shootingMsg = new List<byte>(MultiplayerController.Instance._shootMessageLength);
		}else
		{
			shootingMsg = new List<byte>(NearByPlayerController.Instance._reliableMsgLength);
		}
		
		shootingMsg.Add(_protocolVersion);  // Single byte, protocol version
		
		shootingMsg.Add((byte)'S');  // Single byte, message type
		

		shootingMsg.AddRange(System.BitConverter.GetBytes(MotorCycleRef.transform.position.x));  // Four bytes, float
		shootingMsg.AddRange(System.BitConverter.GetBytes(MotorCycleRef.transform.position.y));

		
		shootingMsg.AddRange(System.BitConverter.GetBytes(MotorCycleRef.transform.right.x));  // Four bytes, float
		shootingMsg.AddRange(System.BitConverter.GetBytes(MotorCycleRef.transform.right.y));

		
		
		byte[] shootingMsgData = shootingMsg.ToArray();
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
		
			MultiplayerController.Instance.SendShoot(shootingMsgData);
		}else
		{
			NearByPlayerController.Instance.SendShoot(shootingMsgData, null);
		}
	}

	/// <summary>
	/// Lets the opponent's bike fire from the position and direction taken from its shot message.
	/// </summary>
	public void OpponentShootReceived(string senderId, float posX, float posY,float dirX, float dirY)
	{
		if(_multiplayerReady)
		{
			OpponentBikeController script = _opponentScripts[senderId];
			
			if (script!=null) {
				
				script.ShootBullet(posX,posY,dirX,dirY);
			}
		}	
	}

	/// <summary>
	/// Attack notice is only the two header bytes, version and 'A'.
	/// </summary>
	public void SendAttackedByOpponent()
	{
		List<byte> attackedMesg;
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
			attackedMesg = new List<byte>(MultiplayerController.Instance._attackedMessageLength);
		}else
		{
			attackedMesg = new List<byte>(NearByPlayerController.Instance._reliableMsgLength);
		}
		
		attackedMesg.Add(_protocolVersion);  // Single byte, protocol version
		
		attackedMesg.Add((byte)'A');  // Single byte, message type
		
		byte[] attackedMsgData = attackedMesg.ToArray();

		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
		
			MultiplayerController.Instance.SendAttackedByOpponent(attackedMsgData);
		}else
		{
			NearByPlayerController.Instance.SendAttackedByOpponent(attackedMsgData, null);
		}
	}
	
	/// <summary>
	/// Passes the attack on to the sender's opponent controller.
	/// </summary>
	public void AttackedByOpponentReceived(string senderId)
	{
		if(_multiplayerReady)
		{
			Debug.Log("Attack received");
			
			OpponentBikeController script = _opponentScripts[senderId];
			if (script!=null) {
				
				script.AttackedByOpponent();
				
			}		
		}
	}


	/// <summary>
	/// Only positions 1 to 4 have text; any other number gives an empty string.
	/// </summary>
	public string GetPositionString(int position)
	{
		string positionStr = string.Empty;
		switch(position)
		{
		case 1: positionStr = "1st";
			break;
		case 2: positionStr = "2nd";
			break;
		case 3: positionStr = "3rd";
			break;
		case 4: positionStr = "4th";
			break;
		}
		return positionStr;
	}

	bool CheckForMPGameOver()
	{
		// Leavers (999999) are done with the race too.
		int noOfPlayersCompletedRace = GetNoOfPlayersFinished() + _finishTimes.Values.Count(t => t == 999999.0f);
		
		
		if(playerPositionHUD.activeSelf)
		{
			// Sorts by finish time so real times come first, followed by unfinished (999998) and
			// then leavers (999999). GetRank reads ranks from this key order.
			var sortedDictionary = from pair in _finishTimes
				orderby pair.Value ascending
					select pair;
			_finishTimes = sortedDictionary.Select(t=>new{t.Key,t.Value}).ToDictionary(t=>t.Key,t=>t.Value);

			GameOverScript.pInstance.MultiplayerGameOverPanel();
			// The race timer is hidden only when the local bike has reached the level finish.
			if(Motorcycle_ControllerRef.playerState == CarController2D.PlayerStates.LevelFinish)
			{
				timeLabel.SetActive(false);
			}
			
		}

		// The match ends only when every participant, including us, has a real finish time or has
		// left. The 4-second delay leaves the results on screen before leaving the room.
		if((RetainedUserPicksScript.Instance.googlePlayMultiplayer && allPlayersGooglePlay.Count == noOfPlayersCompletedRace)
		   || (!RetainedUserPicksScript.Instance.googlePlayMultiplayer && allPlayersNearByPlayer.Count == noOfPlayersCompletedRace))
		{
			// Hiding the HUD also stops the block above from running again on later calls.
			playerPositionHUD.SetActive(false);
			Invoke("LeaveMPGame", 4.0f);
			return true;
		}

		return false;
	}

	public int GetNoOfPlayersFinished()
	{
		// Counts only real finish times, which lie in the range from 0 up to but not including the
		// 999998 default.
		int noOfPlayersCompletedRace = 0;
		foreach(float finishTime in _finishTimes.Values )
		{

			if(finishTime >= 0.0f && finishTime < 999998.0f)
			{
				noOfPlayersCompletedRace ++ ;
			}
		}		

		return noOfPlayersCompletedRace;
	}
	void LeaveMPGame()
	{
		if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
		{
			MultiplayerController.Instance.LeaveGame();
		}else
		{
			NearByPlayerController.Instance.LeaveGame();
		}
	}
	/// <summary>
	/// Acts only on players still unfinished, so a leave after finishing keeps the real time, and a
	/// repeated leave changes nothing.
	/// </summary>
	public void PlayerLeftRoom(string participantId) {
		
		
		// Update finish time for that player as 999999.0f (Set this to be larger));
		if (_finishTimes[participantId] == 999998.0f) {
			_finishTimes[participantId] = 999999.0f;
			
			if (_opponentScripts[participantId]!= null) {
				_opponentScripts[participantId].HideCar();
			}
			
			string message = GetPlayerName(participantId) +  " Left";
			DisplayMsg(message);

			CheckForMPGameOver();
		}
		
		
		
		
	}
	
	public void LeftRoomConfirmed() {

		// If this departure does not end the match, the player is told and the scene exits after 3
		// s; otherwise CheckForMPGameOver has already scheduled LeaveMPGame.
		if(!CheckForMPGameOver())
		{
			if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
			{
				DisplayMsg("you Left from the Game");  
			}else
			{
				DisplayMsg("you disconnected from server");  
			}
			Invoke("ExitMultiplayerGame",3.0f);
		}
		
	}
	
	void CheckForTimeOuts() {
		
		// Players who have finished or already left are skipped; a silent unfinished opponent is
		// handled exactly like a room departure.
		foreach (string pId in _opponentScripts.Keys) {
			
			// Has this participant finished their race?  Don't worry about them anymore!
			if (_finishTimes[pId] != 999998.0f) continue;
			
			if (_opponentScripts[pId].lastUpdateTime < Time.time - timeOutThreshold) {
				Debug.Log("Haven't heard from " + pId + " in " + timeOutThreshold + " seconds! They're outta here!");
				
				PlayerLeftRoom(pId);
			}
			
		}
		
	}

	public float GetFinishTime(string partcipantId)
	{
		return _finishTimes[partcipantId];
	}

	/// <summary>
	/// One-based index of the id in _finishTimes key order, which is only a ranking after
	/// CheckForMPGameOver has re-sorted it.
	/// </summary>
	public int GetRank(string partcipantId)
	{
		return _finishTimes.Keys.ToList().IndexOf(partcipantId) +1;
	}

	public void Finished()
	{

	}
	
	void FindPositionOfPlayers()
	{
		bool isChanged= false;

		// We first update each player's progress.
		for (int i = 0; i< _playersPosition.Count; i ++)
		{
			_playersPosition [_playersPosition.ElementAt (i).Key] = GetProgressValue (_playersPosition.ElementAt (i).Key);
			for(int j = i +1 ; j< _playersPosition.Count; j++)
			{
				if(_playersPosition.ElementAt(i).Value < GetProgressValue(_playersPosition.ElementAt(j).Key))
				{
					Debug.Log(" Element at j overTakes element at i");
					string message = GetPlayerName (_playersPosition.ElementAt (j).Key) + " Overtakes " + GetPlayerName (_playersPosition.ElementAt (i).Key);
					DisplayMsg(message);
					isChanged = true;
				}
			}
		}
		// With no overtakes the current order is kept and the labels are not rewritten.
		if(!isChanged)
		{
			return;
		}




		//Sort Players Position
		var sortedDictionary = from pair in _playersPosition
			orderby pair.Value descending
				select pair;
		// Rebuilt in descending progress, so the dictionary's key order becomes the displayed
		// ranking.
		_playersPosition = sortedDictionary.Select (t=>new{t.Key, t.Value}).ToDictionary (t=>t.Key, t=>t.Value);
		AssignPlayersPosition();


		


		
	}

	void AssignPlayersPosition()
	{
		int count = 0;
		foreach (UILabel position in PlayerNameLabels) {

			if(count >=	_playersPosition.Count)
				break;

			string playerId = _playersPosition.ElementAt(count).Key;
			// Label text is the one-based rank and the name, e.g. "1.You"; the loop stops at
			// whichever runs out first, labels or players.
			position.text = (count+1) + "." + GetPlayerName(playerId);

			if(playerId.Equals(_myParticipantId))
			{
				position.color = labelColors[1];
			}else
			{
				position.color = labelColors[0];
			}
			count++;
		}
	}

	float GetProgressValue(string participantId)
	{
		// The local player's progress comes from GamePlayScript, and every other player's from
		// that player's opponent controller.
		if(participantId.Equals(_myParticipantId))
		{
			return GamePlayScript.pInstance.progress;
		}
		else
		{
			return _opponentScripts[participantId].progress;
		}
	}

	string GetPlayerName(string participantId)
	{
		if(participantId.Equals(_myParticipantId))
		{
			return "You";
		}else
		{
			if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
			{
				// Names are looked up in the participant list of the active transport.
				return allPlayersGooglePlay.Find(o=> o.ParticipantId.Equals(participantId)).DisplayName;
			}else
			{
				return allPlayersNearByPlayer.Find(o=> o.EndpointId.Equals(participantId)).Name;
			}
		}
	}

	IEnumerator DisableMsgDelay(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		// If a newer message arrived during the wait, the coroutine waits again for the time that
		// message still has. For example, a message at t = 10 and another at t = 11 make the first
		// wait end at 12, and a second wait of 1 s then hides at 13.
		if(Time.time - msgShownTime >= delayTime)
		{
			multiPlayerMsg.text = string.Empty;
			multiPlayerMsgHUD.gameObject.SetActive(false);
		}else
		{
			StartCoroutine(DisableMsgDelay(delayTime - (Time.time - msgShownTime)));
		}
	}

	void DisplayMsg(string message)
	{
		// Messages are shown only once the multiplayer game has started; before that they are
		// dropped.
		if(RetainedUserPicksScript.Instance.isMPGameStarted)
		{
			multiPlayerMsgHUD.gameObject.SetActive(true);
			multiPlayerMsg.text = message;
			msgShownTime = Time.time;
			StartCoroutine(DisableMsgDelay(2.0f));
		}
	}
	public void ExitMultiplayerGame()
	{
		RetainedUserPicksScript.Instance.ResetMultiplayerData();
		if(!MultiplayerUI.Instance.multiplayerAI)
		{
			// Reloads the current scene to leave multiplayer, unless the multiplayer-AI mode is
			// set.
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	void DisableCompleteLabel()
	{
		multiplayerCompleteLabel.gameObject.SetActive(false);
		// Checked after the finish label hides, so a match that ended on this finish now moves on
		// to the results and the leave.
		CheckForMPGameOver();
	}
}
