/*
 * Runs a three-second bubble booster: ApplyBubbleBooster shows the bubble above the player, and
 * Update then drags the player two units under it while front and back inputs tilt the player.
 * When the time is up Update hides the bubble, makes its body kinematic, unparents the player and
 * clears the shared Bouncing.isEnabled flag; otherwise the bubble just follows the player. A
 * booster icon slides in when the ground is at least three units below and the booster is off, and
 * slides out on activation or on touching objects whose parent is not tagged Ground.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D)), RequireComponent(typeof(EdgeCollider2D))]
public class Bubble : MonoBehaviour
{
    public GameObject player;
    /// <summary>
    /// Time.time of activation, or 0 while inactive.
    /// </summary>
    float activatedTime = 0;
    public CarController2D bikeRef;
    public float DistanceFromGround;
    public LayerMask myLayerMask;
    /// <summary>
    /// These flags slide the booster icon in or out by five local units per frame, between x 200
    /// and 0.
    /// </summary>
    private bool EnableIcon;
    private bool disableIcon;
    public GameObject boosterIcon;
    public SpriteRenderer bubble;


    // Use this for initialization
    void Start()
    {
        transform.position = player.transform.position;
        Physics2D.IgnoreCollision(player.GetComponent<PolygonCollider2D>(), GetComponent<CircleCollider2D>());
        Physics2D.IgnoreCollision(player.GetComponent<BoxCollider2D>(), GetComponent<CircleCollider2D>());
        gameObject.transform.position = player.transform.position;
        bubble = GetComponent<SpriteRenderer>();
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.position;
        // After activation the bubble sits three units above the player, so holding the player two
        // below lifts it one unit.
        pos.y -= 2;
        
        if (activatedTime > 0)
        {
            player.transform.position = pos;
        }
        else {
            transform.position = player.transform.position;
        }
        
        RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 100f, myLayerMask);
        if (hit.collider != null && hit.collider.transform.parent != null && hit.collider.transform.parent.tag.Equals("Ground"))
        { 
            DistanceFromGround = Mathf.Abs(hit.point.y-transform.position.y);
        }

        
        if (DistanceFromGround>=3 && !Bouncing.isEnabled)
        {
            EnableIcon = true;
            disableIcon = false;
        }
        

        pos = transform.position;

        if (pos.y < 0)
        {
            pos.y = 0;
            transform.position = pos;
        }

        if(Time.time-activatedTime> 3&&activatedTime!=0) {

            player.transform.SetParent(null, true);
            
            GetComponent<SpriteRenderer>().enabled = false;
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            Bouncing.isEnabled = false;
            activatedTime = 0;

        }
        
        if (bikeRef.playerInput.back&&Bouncing.isEnabled)
        {
            // Three degrees per frame, about 180 per second at 60 frames per second; front turns
            // the other way.
            Vector3 eulerAngles = player.transform.eulerAngles;
            eulerAngles.z += 3;
            player.transform.eulerAngles = eulerAngles;
            Bouncing.isHitGround = false;
        }
        
        
        if (bikeRef.playerInput.front&&Bouncing.isEnabled)
        {
            Vector3 eulerAngles = player.transform.localEulerAngles;
            eulerAngles.z -= 3;
            player.transform.localEulerAngles = eulerAngles;
            Bouncing.isHitGround = false;
        }

        // Sliding in needs Count above 0 and is dropped while the bubble shows; the return skips
        // the slide-out for this frame.
        if (EnableIcon && Count>0)
        {
            if (bubble.enabled)
            {
                EnableIcon = false;
                return;
            }

            Vector3 pos1 = boosterIcon.transform.localPosition;

            if (pos1.x > 0)
            {
                pos1.x -= 5;
                boosterIcon.transform.localPosition = pos1;
            }
            else
            {
                EnableIcon = false;
            }
            return;
        }

        if (disableIcon)
        {
            Vector3 pos1 = boosterIcon.transform.localPosition;

            if (pos1.x < 200)
            {
                pos1.x += 5;
                boosterIcon.transform.localPosition = pos1;
            }
            else
            {
                disableIcon = false;
            }
        }
        
    }


    public void ApplyBubbleBooster()
    {
        // A crashed rider gets no booster; the icon is only slid away.
        if (CarController2D.IsCrashed) { disableIcon = true; return; }
        GetComponent<SpriteRenderer>().enabled = true;
        Vector3 pos = player.transform.position;
        pos.y += 3;
        transform.position = pos;
        Bouncing.isEnabled = true;
        activatedTime = Time.time;
        Bouncing.isEnabled = true;
        this.GetComponent<Rigidbody2D>().isKinematic = false;
        disableIcon = true;
        // The bubble starts at the player's velocity; from then on its own physics moves it and
        // Update pulls the player along.
        GetComponent<Rigidbody2D>().velocity = player.GetComponent<Rigidbody2D>().velocity;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        
        if (coll.transform.parent != null && coll.transform.tag != "Player")
        {
            Debug.Log(coll.gameObject.name+" name ");
        }
        
        }

    void OnCollisionStay2D(Collision2D coll)
    {
        // Touching anything whose parent's tag is not Ground cancels the icon and slides it out.
        if (coll.transform.parent != null && coll.transform.parent.tag != "Ground")
        {
            EnableIcon = false;
            disableIcon = true;
        }
    }

    void CreateCircle()
    {
        // One extra point repeats the first to close the loop: with NumPoints 32 there are 33
        // points 11.25 degrees apart, starting at (0, Radius) and going clockwise.
        Vector2[] points = new Vector2[NumPoints + 1];
        for (int i = 0; i <= NumPoints; i++)
        {
            float angle = (Mathf.PI * 2 / NumPoints) * i;
            points[i] = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * Radius;
        }
        EdgeCollider.points = points;
        CurrentRadius = Radius;
    }

    public float Radius = 50f;
    public int NumPoints = 32;
    EdgeCollider2D EdgeCollider;
    float CurrentRadius;
    public int Count = 2;

}
