/*
 * Spawns the AI opponents for a race and gives each a parameter set and colour from PickNumber. In
 * a single-player game it also ranks the player against them every frame by progress and adjusts
 * each AI's maximum speed to keep the race close. CreateAI must run before SetupAI, the pause and
 * resume methods and the ranking, since they all walk the _aiPlayers array it fills; until then
 * GetPlayerPosition returns early. The singleton is published in Start, so pInstance is null
 * before that.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AIManager : MonoBehaviour {

    public GameObject bigFootAI;
    public UILabel playerPositionLabel;
    public AIPlayerParams[] AIPlayersChars = new AIPlayerParams[3];
    [HideInInspector]
    public int noOfPlayersFinished;
    [HideInInspector]
    public int playerPosition;
    [HideInInspector]
    public int aiCount = 3;
    [HideInInspector]
    public int minimumPositionToClear = 2;
    private static AIManager mInstance = null;

    private float playerProgress;
    private AIController[] _aiPlayers;
    private List<int> randomNumbers = new List<int>();

    public static AIManager pInstance
    {
        get
        {
            return mInstance;
        }
    }
    // Use this for initialization
    void Start () 
    {
        mInstance = this;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!RetainedUserPicksScript.Instance.multiplayerGame)
        {
            GetPlayerPosition();
        }
    }

    public void CreateAI ()
    {
        _aiPlayers = new AIController[aiCount];
        playerPositionLabel.gameObject.transform.parent.gameObject.SetActive (true);
        GenNumbers ();
        for(int iLoop = 0; iLoop < aiCount; iLoop ++)
        {
            var aiBigFoot = Instantiate(bigFootAI, transform.position, Quaternion.identity) as GameObject;
            aiBigFoot.SetActive(true);
            // Each pick selects one AIPlayersChars entry and the bike colour with the same number,
            // so the AIs differ from one another.
            int chooseNum = PickNumber ();
            AIPlayer player = aiBigFoot.GetComponent<AIPlayer> ();
            player._AiParams = AIPlayersChars[chooseNum - 1];
            aiBigFoot.GetComponent<Rigidbody2D>().isKinematic = false;
            _aiPlayers[iLoop] = aiBigFoot.GetComponent<AIController>();
            _aiPlayers[iLoop].SetColor(chooseNum);
            CarController2D _bikeControl = aiBigFoot.GetComponent<CarController2D>();
            _bikeControl.playerState = CarController2D.PlayerStates.Ready;
        }
        GameObject bigFootObject = GameObject.Find("Bigfoot");
        if (bigFootObject != null)
        {
            // Colour 4 lies outside the 1–3 range that PickNumber gives the AIs.
            bigFootObject.GetComponent<CarController2D>().SetBikeColor(4);
        }
    }

    public void SetupAI()
    {
        foreach(var player in _aiPlayers)
        {
            var playerBike = player.GetComponent<CarController2D>();

            playerBike.Enabled = true;
            playerBike.playerState = CarController2D.PlayerStates.Running;
            playerBike.IsBreak = false;

            var playerAI = player.GetComponent<AIPlayer>();
            playerAI.SetVehicle(player.gameObject);
        }
    }

    void GenNumbers ()
    {
        // With aiCount 3 the list becomes {2, 3, 4}; in a multiplayer game it stays empty.
        randomNumbers = new List<int>();
        if (!RetainedUserPicksScript.Instance.multiplayerGame)
        {
            for (int jLoop = 1; jLoop <= aiCount; jLoop++)
            {
                randomNumbers.Add (jLoop + 1);
            }
        }
    }

    int PickNumber ()
    {
        if (randomNumbers.Count <= 0)
            return -1;
        int posn = Random.Range (0, randomNumbers.Count);
        int retVal = randomNumbers [posn];
        randomNumbers.RemoveAt (posn);
        // Maps the drawn value onto 1–3: 2 gives 2, 3 gives 3 (remainder 0), 4 gives 1. Three
        // picks from {2, 3, 4} therefore yield 1, 2 and 3 in random order, and an empty list
        // yields -1.
        return retVal % 3 > 0 ? retVal % 3 : 3;
    }

    void GetPlayerPosition ()
    {
        if ((_aiPlayers == null) || (_aiPlayers.Count() <= 0))
            return;

        if (GamePlayScript.pInstance != null)
        {
            playerProgress = GamePlayScript.pInstance.progress;
        }

        // The rank starts at 1 and grows by one for every AI ahead of the player.
        int tempPosition = 1;
        foreach (var player in _aiPlayers) 
        {
            AIPlayerParams aiParams = player.GetComponent<AIPlayer>()._AiParams;
            // An AI ahead is slowed (cap 30 within 0.05, otherwise 5); one level or behind is
            // pushed (30 within 0.1, otherwise 80). Example: player 0.50, AI 0.53 puts that AI
            // ahead with cap 30. Once player progress exceeds 1, every AI counts as behind.
            if (playerProgress <= 1 && playerProgress < player.progress)
            {
                if (player.progress - playerProgress < 0.05f)
                {
                    aiParams._MaxSpeed = 30;
                }
                else
                {
                    aiParams._MaxSpeed = 5;
                }
                tempPosition++;
            }
            else
            {
                if (playerProgress - player.progress < 0.1f)
                {
                    aiParams._MaxSpeed = 30;
                }
                else
                {
                    aiParams._MaxSpeed = 80;
                }
            }
        }
        // The label text is only rebuilt when the rank changes.
        if (playerPosition == tempPosition)
            return;
        playerPosition = tempPosition;
        playerPositionLabel.text = GameManagerScript.pInstance.GetPositionString(playerPosition);
    }

    public void PauseAllAIPlayers ()
    {
        foreach(var player in _aiPlayers)
        {
            if (player != null)
            {
                var playerBike = player.GetComponent<CarController2D>();
                // Only Running bikes are paused, so Ready and other states stay as they are;
                // ResumeAllAIPlayers likewise only restores bikes in Pause.
                if (playerBike.playerState == CarController2D.PlayerStates.Running)
                {
                    playerBike.playerState = CarController2D.PlayerStates.Pause;
                }
            }
        }
    }

    public void ResumeAllAIPlayers()
    {
        foreach(var player in _aiPlayers)
        {
            if (player != null)
            {
                var playerBike = player.GetComponent<CarController2D>();
                if (playerBike.playerState == CarController2D.PlayerStates.Pause)
                {
                    playerBike.playerState = CarController2D.PlayerStates.Running;
                }
            }
        }
    }
    public string GetPosition ()
    {
        // Ranks by how many players have finished, not by the live playerPosition.
        return GameManagerScript.pInstance.GetPositionString (noOfPlayersFinished);
    }
}
