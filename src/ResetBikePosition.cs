/*
 * Handles the player vehicle's respawn and restart. ResetPos puts it at the fixed start or at a
 * saved point, clears its motion and recentres the camera. AssignPlayerPosition finds that saved
 * point by stepping upward out of ground colliders. GameRestart rebuilds the dragged ragdoll rider
 * from Resources, restarts play through the game manager and restores the HUD and timers. The
 * static playerPosition is shared by every instance and also feeds GetDistanceToFinish.
 */
using UnityEngine;

public class ResetBikePosition : MonoBehaviour {

	public GameObject GameManagerObject;
	public GameObject finishObject;
	private Transform BikePositions;
	private Transform PlayerTrans;
	private Transform FixedPositions;

	private CarController2D Motorcycle_ControllerRef;

    public float pauseTime;

    public GameObject gamePlayHUD;
    public GameObject bgGameOver;
    public GameObject outOfCoinsHUD;
    public GameObject getLifePayHUD;

    public static Vector3 playerPosition;
	
	/// <summary>
	/// Ratio of the saved point's distance to the finish over the start object's distance to the
	/// finish. Example: a start 200 units away and a saved point 50 units away give 0.25, so values
	/// fall toward 0 near the goal.
	/// </summary>
	public float GetDistanceToFinish () {
		if (finishObject == null) finishObject = GameObject.FindGameObjectWithTag("Finish");
		return (Vector3.Distance (playerPosition, finishObject.transform.position) / Vector3.Distance (GameManagerObject.transform.position, finishObject.transform.position));
	}
	void Awake () {
		BikePositions = transform; //Get reset position
        // The GameManager object's transform supplies the start position and rotation for
        // ResetPos.
        FixedPositions = GameObject.Find("GameManager").transform; //Fixed positon
		Motorcycle_ControllerRef = gameObject.GetComponent<CarController2D> ();
	}

	
	// Update is called once per frame
	void Update () { 
		if (Input.GetKeyDown (KeyCode.W)) {
            ShootInput();
		}
	}

    public void ShootInput()
    {
        // Fires only while the car is running, and in multiplayer the shot is also reported to the
        // game manager.
        if (ShootController.pInstance != null && Motorcycle_ControllerRef.playerState == CarController2D.PlayerStates.Running)
        {
            ShootController.pInstance.Shoot(transform.position, transform.right, gameObject);
            if (RetainedUserPicksScript.Instance.multiplayerGame)
            {
                GameManagerScript.pInstance.SendShootingStatus();
            }
        }
    }

	/*
	This function is used to set player reset position
	*/
	public void ResetPos (bool isRePosition = false) {
        Motorcycle_ControllerRef.Enabled = true;
        BikePositions.rotation = FixedPositions.rotation;
		CheckToFinish.enterBool = false;
		// A reposition restores the point saved by AssignPlayerPosition; otherwise the vehicle
		// returns to the fixed start.
		BikePositions.position = isRePosition ? playerPosition : FixedPositions.position;
		Motorcycle_ControllerRef.gameObject.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		Motorcycle_ControllerRef.gameObject.GetComponent<Rigidbody2D> ().angularVelocity = 0;
		Motorcycle_ControllerRef.IsBreak = false;
		// The camera jumps straight to the bike at a fixed depth, without easing toward it.
		GameObject.Find ("Main Camera").GetComponent<CameraFollow2D>().transform.position = BikePositions.position +
            new Vector3 (0, 0, -15.6334f);// center camera to bike when player reset position
	}

    public void AssignPlayerPosition()
    {
        finishObject = GameObject.FindGameObjectWithTag("Finish");
        // Starts one unit above the vehicle and tests a 4.52-unit square around the point. While
        // the reported collider's parent is tagged Ground, the point rises one unit. The loop
        // stops at an empty square or at a collider that is not under Ground.
        playerPosition = transform.position + new Vector3(0f, 1f, 0f);
        do
        {
            Collider2D hit = Physics2D.OverlapArea(new Vector2(playerPosition.x - 2.26f, playerPosition.y - 2.26f), new Vector2(playerPosition.x + 2.26f, playerPosition.y + 2.26f));
            if (hit != null)
            {
                Debug.Log(hit.name);
                if (hit.transform.parent != null && hit.transform.parent.CompareTag("Ground"))
                {
                    playerPosition = playerPosition + new Vector3(0f, 1f, 0f);
                }
                else
                {
                    break;
                }

            }
            else
            {
                break;
            }
        }

        while(true);
    }

    public void GameRestart()
    {
        // Order matters: the rider is swapped back before play restarts, and the new dragged
        // ragdoll is created after that.
        ResetBigFoot();
        GameManagerScript.pInstance.StartGamePlay(true);
        ReSpawnPlayer();
        ResetUI();
    }
    void ResetBigFoot()
    {
         // Destroys the dragged ragdoll and reactivates the seated one; both are found by exact
         // child name.
         Destroy(transform.FindChild("2D ragdoll side view_Drag").gameObject);
         transform.FindChild("2D ragdoll side view").gameObject.SetActive(true);
    }
    void ReSpawnPlayer()
    {

        GameObject ragDoll = (GameObject)(Instantiate(Resources.Load("2D ragdoll side view_Drag"), Vector3.zero, Quaternion.identity));
        ragDoll.transform.parent = transform;
        // Dropping the "(Clone)" suffix lets ResetBigFoot find this child by name on the next
        // restart.
        ragDoll.name = "2D ragdoll side view_Drag";// new spawned bodies are without "-(clone)" abuvariation
        ragDoll.transform.localPosition = new Vector3(3.815239f, 1.155235f, 0f);
        ragDoll.transform.rotation = Quaternion.Euler(0, 0, 0);
        ragDoll.SetActive(false);

       // The new ragdoll starts inactive and is handed to the body trigger, when present, and to
       // the controller.
       Transform trigger = transform.FindChild ("bodyTrigger");
        if(trigger != null)
			trigger.GetComponent<BodyTrigger_> ().CharacterDragable = ragDoll;

        Motorcycle_ControllerRef.CharacterDragable = ragDoll;
    }
    void ResetUI()
    {
        
        gamePlayHUD.SetActive(true);
        if (!RetainedUserPicksScript.Instance.multiplayerGame)
        {
            CheckToFinish.LevelCompleteFlag = true;
            // Shifts startTime so paused time is not counted. Example: started at 10, paused at 40
            // and resumed at 55 gives startTime 25, so elapsed time still reads 30.
            GamePlayScript.pInstance.startTime = Time.time - (pauseTime - GamePlayScript.pInstance.startTime);
            AIManager.pInstance.ResumeAllAIPlayers();
            if (GameOverScript.pInstance.isWait)
                StartCoroutine(GameOverScript.pInstance.WaitThreeSecs());
            GameOverScript.pInstance.playerPositionHUD.SetActive(true);
            bgGameOver.SetActive(false);
        }
        outOfCoinsHUD.SetActive(false);
        getLifePayHUD.SetActive(false);
    }
	public void FinishLevel() {
		finishObject = GameObject.FindGameObjectWithTag ("Finish");
		// Places the vehicle 10 units left of and 5 units above the finish object.
		transform.position = finishObject.transform.position + new Vector3 (-10,5,0);
	}
}
