/*
 * Drives a 2D bike without a player. Each physics step, FixedUpdate reads the rigidbody and the
 * wheel contact flags in ProcessEnv, then CalculateApplyControls sets the throttle, brake, front
 * and back input on the CarController2D. SetVehicle must run first, because FixedUpdate does
 * nothing until it binds the bike and its wheels. Along the way the class records one position and
 * velocity sample per whole second of play. When _AutoTestEnable is on, it also measures the
 * distance travelled over 0.25 s windows and raises _ThrottleLevel, or forces a loss, when the
 * bike stops moving. GameWon and GameLost feed the static currTest totals and restart the run
 * through Reset.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
public class AIPlayerParams
{
	public float _MaxRayCastDist = 20.0f;                       //In a predicted path of vehicle whats the max length a ray cast hit can happen
	public float _BrakeIfAngleBetweenForwardAndGroundIsMoreThan = 30.0f; //We may need to put some breaking pressure as the Front Wheel Lands
	/// <summary>
	/// Compared with the rigidbody's speed magnitude; above it CalculateApplyControls releases the
	/// throttle and brakes, and this overrides every other choice.
	/// </summary>
	public float _MaxSpeed = 100.0f;                             //Cap speed at this much
	/// <summary>
	/// Traced through CalculateApplyControls: 1 throttles only with both wheels down, 2 also while
	/// the front wheel is up and the back is down, 3 keeps throttle on in every wheel state, and 4
	/// also skips the brake that a steep wheelie would otherwise press.
	/// </summary>
	[Range(1, 4)]public int _ThrottleLevel = 1;					//Levels for controlling throttle / brakes for various levels of complexity
    [Range(1, 100)]public int maxTests=20;
    [Range(1, 20)] public int waveComplexity = 4;
    public float height=5.0f;
    public float scale=0.1f;
    public float frequencyMin=1;
    public float frequencyMax=10;
    public int numSegments=10;
    public float lenOfSegment=10.0f;
    [Range(10,100)]public int CoinsProbability=50;
    [Range(10, 100)] public int levelPassPercent = 10;

    public string levelNamePrefix = "Gen";
    public string segmentName = "EasyHill2DSegment";
}

public class AIPlayer : MonoBehaviour
{
    public bool _AutoTestEnable = false;
    
    [Serializable]
    public class CurrentTestData
    {
        public int testCounter;
        public int levelCompletedCount;
        public float avgTime;
        public float totalAirTime;
        public float intensity;
    }

    /// <summary>
    /// Static, so totals from won runs accumulate across AIPlayer instances and scene loads;
    /// nothing here clears them.
    /// </summary>
    public static CurrentTestData currTest = new CurrentTestData();

    public AIPlayerParams _AiParams = new AIPlayerParams();

    [Serializable]
    public class PathData
    {
        public float posx, posy;
        public float rotation;
        public float velx, vely;
    }

    [Serializable]
    public class PathSaveData : SaveClassBase
    {
        public float timeToFinish;
        public Dictionary<int, PathData> pathData;
    }

    /// <summary>
    /// Filled per run only when _AutoTestEnable is on: air time with both wheels off the ground,
    /// and intensity from the stuck check.
    /// </summary>
    public class PlayEval
    {
        public float totalAirTime;
        public float intensity;
        public float avgTime;
    }

	private CarController2D bikeRef;
    private bool isTestPlayerBike = false;
    private int motorCycleLayerID;
    private int layerMaskForGround = -1;
	private Vector2 bikeForwardVector = Vector2.right;
    private Vector2 bikeVelocityVector = Vector2.right;
    private Vector2 bikeCheckVector = Vector2.right;
    private Vector2 targetForward = Vector2.right;
    private Vector2 velocityVecGroundIntersection;
    
    /// <summary>
    /// Starts at -1 so the first physics step, where wholeSeconds is 0, takes a sample.
    /// </summary>
    private int timerCount = -1;

    private float bikeVelocity;
    private bool drawDebugLineForGroundInt;

    private Vector3 crossOfForwardAndTarget;
    private FrontWheel frontWheel;
    private BackWheel backWheel;
    /// <summary>
    /// Set by ProcessEnv while both wheels are airborne; CalculateApplyControls clears it after
    /// using crossOfForwardAndTarget.
    /// </summary>
    private bool bApplyRotationForLanding = false;

    /// <summary>
    /// Keyed by whole seconds of playTimer from 0 upward; a key is never added twice, because
    /// timerCount only rises between resets.
    /// </summary>
    private Dictionary<int, PathData> pathData;

    [HideInInspector] public PlayEval evalPlay;

    /// <summary>
    /// Summed displacement, in world units, below which eight windows count as stuck; timeDiff is
    /// the window length in seconds.
    /// </summary>
    private float MAX_DIFFVEC_MAG_FOR_STUCK = 5.0f;
    private float timeDiff = 0.25f;
    /// <summary>
    /// One slot of the stuck ring: the number of physics steps with throttle held during a window,
    /// and the bike position at the end of that window.
    /// </summary>
    public class DispEnergy
    {
        public int throttle;
        public Vector2 pos;
    }
    static int MAX_EVALSTUCK_ARRAY = 8;

    DispEnergy[] evalStruck;
    bool shouldEvalStuck = false;
    float timer = 0.0f;
    int currEvalStuckID = 0;
    int throttleSpend = 0;

    /// <summary>
    /// Runs on Start, on a loss and on a win; it clears the path, the play timer and timerCount.
    /// </summary>
    void Reset()
    {
        // evalStruck is allocated only under this flag, and FixedUpdate reads it only under the
        // same flag.
        shouldEvalStuck = _AutoTestEnable;

        if (shouldEvalStuck)
        {
            evalStruck = new DispEnergy[MAX_EVALSTUCK_ARRAY];
            for (int i = 0; i < MAX_EVALSTUCK_ARRAY; i++)
            {
                evalStruck[i] = new DispEnergy();
            }
        }

        if (_AutoTestEnable)
        {
            evalPlay = new PlayEval();
        }

        // NameToLayer gives a layer index; shifting 1 by it gives the single-bit mask that the
        // landing raycast filters on.
        layerMaskForGround = 1 << LayerMask.NameToLayer("Ground");   //Find the layermask for ground
        pathData = new Dictionary<int, PathData>();
        playTimer = 0;
        timerCount = -1;
    }

    void Start()
    {
        Reset();
    }

    float playTimer = 0.0f;
    float lastDiffVec = 0;

    void FixedUpdate()
	{

		if (bikeRef == null)
        {
			return;
		}
        
		ProcessEnv();

        CalculateApplyControls();

        // Inside FixedUpdate, Time.deltaTime is the fixed step, so playTimer measures simulated
        // play time.
        playTimer += Time.deltaTime;

        // Truncation: 2.98 s gives 2, so the sample for second 2 is taken in the first step after
        // playTimer reaches 2.0.
        int wholeSeconds = (int)playTimer;

        // Takes one sample per whole second.
        if (wholeSeconds > timerCount)
        {
            timerCount = wholeSeconds;
            PathData pt = new PathData();            
            Rigidbody2D player_rigidbody2d = bikeRef.gameObject.GetComponent<Rigidbody2D>();
            pt.posx = player_rigidbody2d.position.x;
            pt.posy = player_rigidbody2d.position.y;
            pt.velx = player_rigidbody2d.velocity.x;
            pt.vely = player_rigidbody2d.velocity.y;
            pt.rotation = player_rigidbody2d.rotation;
            // If one step spans more than a second, only the latest second gets a sample.
            pathData.Add(timerCount, pt);
        }

        if (shouldEvalStuck)
        {
            timer += Time.deltaTime;
            // Counts the steps in the current window whose throttle input, just set by
            // CalculateApplyControls, is held.
            throttleSpend += (bikeRef.playerInput.throttle) ? 1 : 0;

            //evaluate how far we have travelled recently, if its not enough, raise the throttle level or give up
            if ( timer > timeDiff )
            {
                timer = 0;
                // Writes the next slot, then wraps the index, so after slot 7 writing starts again
                // at 0.
                DispEnergy p = evalStruck[currEvalStuckID++];
                currEvalStuckID = currEvalStuckID % MAX_EVALSTUCK_ARRAY;
                p.throttle = throttleSpend;
                throttleSpend = 0;
                Rigidbody2D player_rigidbody2d = bikeRef.gameObject.GetComponent<Rigidbody2D>();
                p.pos = player_rigidbody2d.position;

            
                // Runs once per lap of the ring, right after slot 6 is written, so roughly every
                // eight windows, about 2 s.
                if (currEvalStuckID == MAX_EVALSTUCK_ARRAY-1)
                {
                    int throttleCount = 0;
                    Vector2 v = new Vector2(0, 0);
                    for (int i = 0; i < MAX_EVALSTUCK_ARRAY; i++)
                    {
                        throttleCount += evalStruck[i].throttle;
                        // Adds the offset from each stored position to the current one; for
                        // example, eight samples each 1 unit behind give a magnitude of 8, which
                        // is not stuck.
                        v += player_rigidbody2d.position - evalStruck[i].pos;
                    }

                    if (v.magnitude >= MAX_DIFFVEC_MAG_FOR_STUCK)
                    {
                        if (evalPlay != null)
                        {
                            // Throttle steps per unit moved, squared: 40 steps over 10 units gives
                            // 4, which adds 16.
                            evalPlay.intensity += (throttleCount / v.magnitude) * (throttleCount / v.magnitude); //add by the square of the count
                        }
                    }

                    if (v.magnitude < MAX_DIFFVEC_MAG_FOR_STUCK)
                    {
                        // Below level 4, each stuck result raises the level by one, and 2 s later
                        // CheckIfWeAreNotStuck may drop it back to 1.
                        if (_AiParams._ThrottleLevel < 4)
                        {
                            _AiParams._ThrottleLevel++;
                            Debug.Log("Looks like we are stuck somewhere. Increasing throttle level to " + _AiParams._ThrottleLevel);
                            Invoke( "CheckIfWeAreNotStuck", 2.0f);
                        }
                        else
                        {
                            Debug.Log("Bike is stuck !!");
                            // The new instance is replaced by the bodyTrigger child of the Bigfoot
                            // object for the test bike, or of this object otherwise, and
                            // CallOnLose is invoked on it.
                            BodyTrigger_ bt = new BodyTrigger_();

                            if (isTestPlayerBike)
                            {
                                GameObject bikeObj = GameObject.Find("Bigfoot");
                                if (bikeObj != null)
                                {
                                    bt = bikeObj.transform.FindChild("bodyTrigger").GetComponent<BodyTrigger_>();
                                }
                            }
                            else
                            {
                                bt = transform.FindChild("bodyTrigger").GetComponent<BodyTrigger_>();
                            }
                            bt.CallOnLose();                            
                        }
                    }

                    // Kept for CheckIfWeAreNotStuck, which reads it when its delayed call fires.
                    lastDiffVec = v.magnitude;
                }
            }
        }
	}

    public void CheckIfWeAreNotStuck()
    {
        // Needs more than 25 units, five times the stuck limit, of summed displacement in the
        // latest check; otherwise the raised level stays.
        if ( lastDiffVec > MAX_DIFFVEC_MAG_FOR_STUCK * 5 && _AiParams._ThrottleLevel > 1)
        {
            _AiParams._ThrottleLevel = 1;
            Debug.Log("Looks like we are not stuck anymore. Hurray!! Setting throttle level to " + _AiParams._ThrottleLevel);
        }
    }

    #region GamePlayNotification
    public void GameLost()
    {
        Reset();
    }

    public void GameWon()
    {
        currTest.levelCompletedCount++;
        // avgTime accumulates the sum of winning playTimer values, kept next to the count of wins.
        currTest.avgTime += playTimer;

        if (evalPlay != null)
        {
            currTest.totalAirTime += evalPlay.totalAirTime;
            currTest.intensity += evalPlay.intensity;
        }

        Reset();
    }
    #endregion

    public void SetVehicle(GameObject go)
    {
        // Must be called before the AI acts: FixedUpdate skips everything while bikeRef is null,
        // and ProcessEnv needs both wheel components found below.
        bikeRef = go.GetComponent<CarController2D>();
		bikeRef.isUnderAIControl = true;

        // Needs a Game_Play HUD object with a GamePlayScript; its start flags and startTime are
        // set here as if play began now.
        GameObject hud_go = GameObject.Find("Game_Play HUD");
        GamePlayScript hud_gameplayScript = hud_go.GetComponent<GamePlayScript>();
		hud_gameplayScript.touchFlag = true;

        hud_gameplayScript.start = true;
        hud_gameplayScript.startTime = Time.time;

		motorCycleLayerID = go.layer;

		//Set the wheels
		backWheel = bikeRef.transform.FindChild("BackWheelPivot").FindChild("BackWheel").GetComponent<BackWheel>();
		frontWheel = bikeRef.transform.FindChild("FrontWheelPivot").FindChild("FrontWheel").GetComponent<FrontWheel>();

        // The name match marks the bike whose on-screen buttons the press helpers also drive, and
        // whose bodyTrigger the stuck check finds by object name.
        isTestPlayerBike = go.name == "Bigfoot";
	}

	/// <summary>
	/// Scans linearly for the ground vertex nearest p, keeping the first one on ties, then returns
	/// the unit direction from it to the next vertex. With no vertices, or when the last vertex is
	/// nearest, it returns +x. Example: vertices (0,0), (1,1), (2,1) and p (0.9,0.8) give index 1
	/// as nearest, so the result is (1,0).
	/// </summary>
	public static Vector2 FindTargetVecOnGroundAt(EasyHill2DNode hillCurve,Vector2 p)
	{
		float closestDistance = -1;
		int index = -1;

		for ( int i = 0; i < hillCurve.groundVertices.Length; i++)
		{
			float d = (p - new Vector2(hillCurve.groundVertices[i].x, hillCurve.groundVertices[i].y)).magnitude;

			if ( i == 0)
			{
				closestDistance = d;
				index = 0;
			}
			else
			{
				if (d < closestDistance)
				{
					closestDistance = d;
					index = i;
				}
			}
		}

		if (index != -1 && index < (hillCurve.groundVertices.Length - 1))
		{
			Vector2 v2 = (Vector2)(hillCurve.groundVertices[index + 1] - hillCurve.groundVertices[index]);
			v2.Normalize();
			return v2;
		}
		else
			return new Vector2(1, 0);
	}

	/// <summary>
	/// Refreshes the speed and the unit forward and velocity directions each step; while both
	/// wheels are airborne, it predicts the landing slope by casting a ray along the velocity.
	/// </summary>
	void ProcessEnv()
	{
		Rigidbody2D rb2d = bikeRef.gameObject.GetComponent<Rigidbody2D>();
		float angularVelocity = rb2d.angularVelocity;
		bikeVelocityVector = rb2d.velocity;
		bikeVelocity = bikeVelocityVector.magnitude;
		float rotInRad = Mathf.Deg2Rad * rb2d.rotation;
		// Rigidbody2D.rotation is in degrees, counterclockwise, so 0 faces +x.
		bikeForwardVector = new Vector2(Mathf.Cos(rotInRad), Mathf.Sin(rotInRad));
        bikeVelocityVector.Normalize();
        bikeForwardVector.Normalize();

		float newRotInRad = Mathf.Deg2Rad * rb2d.rotation - 0.1f;
		bikeCheckVector = new Vector2(Mathf.Cos(newRotInRad), Mathf.Sin(newRotInRad));

        drawDebugLineForGroundInt							    = false;
        if (frontWheel.isInAir && backWheel.isInAir)
        {
            //Check where we will land
            // Cast our ray along the velocity against the ground layer.
            RaycastHit2D[] hits = Physics2D.RaycastAll(rb2d.position, rb2d.velocity, _AiParams._MaxRayCastDist, layerMaskForGround);

            // If several hits carry an EasyHill2DNode, the last one in the array sets the target.
            foreach (var hit in hits)
            {
                if ( hit.collider != null)
                {
                    velocityVecGroundIntersection = hit.point;
                    EasyHill2DNode eh2d = hit.collider.gameObject.GetComponent<EasyHill2DNode>();
                    if ( eh2d != null)
                    {
                        targetForward = FindTargetVecOnGroundAt(eh2d, hit.point);
                        // Both vectors have z 0, so only z is non-zero: forward.x*target.y -
                        // forward.y*target.x. A nose up 45° at (0.707,0.707) against flat ground
                        // (1,0) gives -0.707, meaning the ground direction is clockwise of the
                        // bike.
                        crossOfForwardAndTarget = Vector3.Cross(bikeForwardVector, targetForward);
                        bApplyRotationForLanding = true;
                        drawDebugLineForGroundInt = true;
                    }
                }
            }

            // With no ground hit within range, the bike aims to level out against +x.
            if ( !bApplyRotationForLanding)
            {
                crossOfForwardAndTarget = Vector3.Cross(bikeForwardVector, Vector2.right);
                bApplyRotationForLanding = true;
            }
		}
	}

	/// <summary>
	/// Scene-view aid: a blue line to the predicted landing point, a red one along the forward
	/// vector and a yellow one along the target ground direction, the last two 10 units long.
	/// </summary>
	void OnDrawGizmos()
	{
		if ( bikeRef == null)
			return;
		
		if (drawDebugLineForGroundInt)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(bikeRef.transform.position, new Vector3(velocityVecGroundIntersection.x, velocityVecGroundIntersection.y));
		}

		Gizmos.color = Color.red;
		Gizmos.DrawLine(bikeRef.transform.position, bikeRef.transform.position + new Vector3(bikeForwardVector.x, bikeForwardVector.y) * 10.0f);

		Gizmos.color = Color.yellow;
        Gizmos.DrawLine(bikeRef.transform.position, bikeRef.transform.position + new Vector3(targetForward.x, targetForward.y) * 10.0f);
	}

	/// <summary>
	/// Each press helper passes the state to the HUD button of the same role when driving the
	/// Bigfoot bike, then writes the flag on playerInput.
	/// </summary>
	void BackPress(bool isPressed)
	{
        if (isTestPlayerBike)
        {
            UIButton bbtn = GameObject.Find("Back").GetComponent<UIButton>();            
            bbtn.OnPress(isPressed);           
        }

        bikeRef.playerInput.back = isPressed;
	}

	void FrontPress(bool isPressed)
	{
        if (isTestPlayerBike)
        {
            UIButton fbtn = GameObject.Find("Forward").GetComponent<UIButton>();
            fbtn.OnPress(isPressed);           
        }

        bikeRef.playerInput.front = isPressed;
    }

	void ThrottlePress(bool isPressed)
	{
        if (isTestPlayerBike)
        {
            UIButton tbtn = GameObject.Find("Throttle").GetComponent<UIButton>();
            tbtn.OnPress(isPressed);           
        }

        bikeRef.playerInput.throttle = isPressed;
    }

	void BrakePress(bool isPressed)
	{
        if (isTestPlayerBike)
        {
            UIButton brbtn = GameObject.Find("Brake").GetComponent<UIButton>();
            brbtn.OnPress(isPressed);           
        }

        bikeRef.playerInput.brake = isPressed;
    }

	
	/// <summary>
	/// Several branches set the same input within one step, and only the last call counts, so later
	/// blocks override earlier ones.
	/// </summary>
	void CalculateApplyControls()
	{
        // Both wheels down; otherwise a wheel is off the ground, and with both off the step counts
        // as air time.
        if (!frontWheel.isInAir && !backWheel.isInAir)
        {
            if (_AiParams._ThrottleLevel >= 1)
            {
                ThrottlePress(true);
            }
        }
        else
        {
            if (evalPlay != null && frontWheel.isInAir && backWheel.isInAir)
            {
                evalPlay.totalAirTime += Time.deltaTime;
            }

            ThrottlePress(false);

            if (_AiParams._ThrottleLevel >= 3)
            {
                ThrottlePress(true);
            }
        }

		if ( frontWheel.isInAir && !backWheel.isInAir )
		{
            if (_AiParams._ThrottleLevel >= 2)
            {
                ThrottlePress(true);
            }

            // Angle in degrees, 0 to 180, between the bike's forward and the ground direction
            // under the back wheel.
            float angle = Vector2.Angle(bikeForwardVector, backWheel.forwardVecAtGround);

            // Brakes only when the back wheel reports a ground direction and the tilt exceeds the
            // limit, e.g. 35° against the default 30; at level 4 the brake keeps whatever it was.
            if (backWheel.forwardVecAvailable && 
                _AiParams._BrakeIfAngleBetweenForwardAndGroundIsMoreThan < angle)
            {
                if (_AiParams._ThrottleLevel < 4)
                {
                    BrakePress(true);
                }
            }
            else
            {
                BrakePress(false);
            }

            FrontPress(true);
		}
		else
		{
            BrakePress(false);
            FrontPress(false);
        }

		// Back input only when the front wheel touches and the back wheel is up.
		if ( !frontWheel.isInAir && backWheel.isInAir)
		{
			BackPress(true);
		}
		else
		{
			BackPress(false);
		}

        // In the air these presses replace the front and back presses set above, so the landing
        // tilt decides the final state.
        if (frontWheel.isInAir && backWheel.isInAir && bApplyRotationForLanding)
        {
            // Negative z means the ground runs clockwise of the forward vector, so front input is
            // used; otherwise back.
            if (crossOfForwardAndTarget.z < 0.0f)
            {
                FrontPress(true);
                BackPress(false);
            }
            else
            {
                FrontPress(false);
                BackPress(true);
            }

            // Used once; ProcessEnv must set it again in the next airborne step.
            bApplyRotationForLanding = false;
        }

        // This is the last block, so the speed cap wins over every choice above.
        if (bikeVelocity > _AiParams._MaxSpeed)
        {
            ThrottlePress(false);
            BrakePress(true);
        }
    }
}
