/*
 * Runs a bubble booster. ApplyBubbleBooster, called by the Left Shift key or from outside, spends
 * one of Count charges and sets the static isEnabled flag, which Update copies onto the bubble
 * renderer each frame. 35 s after activation the bubble fades and the flag clears. Update also
 * slides a booster icon in and out by its local x: in when the object is at least 3 units above
 * ground and charges remain, out after activation. The trigger callbacks record when ground
 * contact starts and while it lasts.
 */
using UnityEngine;

public class Bouncing : MonoBehaviour
{
    /// <summary>
    /// Static, so every Bouncing instance shares one on/off state.
    /// </summary>
    public static bool isEnabled = false;
    public int Count = 2;
    private Vector3 epicentro;
    public SpriteRenderer bubble;

    private float exitTime;
    private float enterTime;
    Vector2 prevPos;
    Vector2 currPos;
    float lastUpdateTime;

    // For DUDE the Player
    public GameObject Player;
    private float activatedTime;
    public static bool isHitGround;
    public CarController2D bikeRef;

    public GameObject boosterIcon;
    bool EnableIcon;
    bool disableIcon;

    public UILabel countText;
    public float DistanceFromGround;
    public LayerMask myLayerMask;

    void Start()
    {
        epicentro = gameObject.transform.position;
        ButtonAnim();
    }
    void Update()
    {
        bubble.gameObject.transform.position = Player.transform.position;
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            ApplyBubbleBooster();
        }

        // Casts 100 units straight down; DistanceFromGround changes only on a hit whose parent is
        // tagged Ground, and otherwise keeps its last value.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 100f, myLayerMask);
        if (hit.collider != null )
        {
            if( hit.collider.transform.parent != null)
            if( hit.collider.transform.parent.tag.Equals("Ground") )
            DistanceFromGround = Mathf.Abs( hit.point.y - transform.position.y);
        }
        if (DistanceFromGround >= 3)
        {
            EnableIcon = true;
            disableIcon = false;
        }

        // activatedTime is 0 until the first activation, so this branch runs every frame once
        // Time.time passes 35, even without a booster.
        if ((Time.time - activatedTime) > 35)
        {
            Color32 col = bubble.color;
            
            // Alpha drops by 2 per frame from the 80 set on activation: after 39 frames it is 2,
            // and the next frame ends the booster.
            if (col.a > 2)
            {
                col.a -= 2;
                bubble.color = col;
            }
            else
            {
                isEnabled = false;
                isHitGround = false;
                countText.text = Count.ToString();
                EnableIcon = true;
            }
        }

        // Once a second currPos takes the current position, so prevPos holds where the object was
        // a second earlier.
        if (Time.time - lastUpdateTime >= 1f)
        {
            lastUpdateTime = Time.time;
            prevPos = currPos;
            currPos = gameObject.transform.position;
        }
        // Slides the icon in by 5 local units per frame until x reaches 0; an active bubble
        // cancels the slide-in.
        if (EnableIcon && Count > 0)
        {
            if (bubble.enabled)
            {
                EnableIcon = false;
            }
            else
            {
                Vector3 bi = boosterIcon.transform.localPosition;
                if (bi.x > 0)
                {
                    bi.x -= 5;
                    boosterIcon.transform.localPosition = bi;
                }
                else
                {
                    EnableIcon = false;
                }
            }
        }
        else if (disableIcon)
        {
            Vector3 bi = boosterIcon.transform.localPosition;
            // Slides the icon out by 5 per frame until x reaches 200.
            if (bi.x < 200)
            {
                bi.x += 5;
                boosterIcon.transform.localPosition = bi;
            }
            else
            {
                disableIcon = false;
            }
        }

        bubble.enabled = isEnabled;
    }

    void OnEnable()
    {
    }
    void OnDisable()
    {
        isEnabled = false;
    }
    void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.transform.parent != null)
        {
            if (collision.transform.parent.CompareTag("Ground"))
            {

                // Ground pieces named EndCollider are ignored; any other ground contact stamps
                // enterTime and stops the icon slide-in.
                if (collision.gameObject.name == "EndCollider")
                {
                    return;
                }
                else
                {   
                    enterTime = Time.time;
                    Vector2 velocityB4ImpactOnHill = gameObject.GetComponentInParent<Rigidbody2D>().velocity;
                    EnableIcon = false;
                }
            }
        }

    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.transform.parent != null)
        {
            if (collision.transform.parent.CompareTag("Ground"))
            {
                exitTime = Time.time;
            }
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.transform.parent != null)
        {
            if (collision.transform.parent.CompareTag("Ground"))
            {
                exitTime = Time.time;
            }
        }
    }

    void ApplyBounce(float _exittime)
    {

        float TimeDuringAir = enterTime - _exittime;

        Rigidbody2D rb = Player.GetComponent<Rigidbody2D>();
        float force = TimeDuringAir * 30000;
        Vector2 vec = gameObject.transform.position;
        Vector2 dir = vec - currPos;
        float distance = dir.magnitude;
        Vector2 dir_norm = dir / distance;
        Debug.Log(force + " Force" + dir_norm);
    }

    void ButtonAnim()
    {

    }
    public void ApplyBubbleBooster()
    {
        // Refused while a bubble is active or no charges remain; countText is refreshed only when
        // the bubble expires in Update.
        if (Count > 0 && !isEnabled)
        {	// should not able to click many time
            Count--;
            activatedTime = Time.time;
            isEnabled = true;
            isHitGround = false;
            if (bubble != null)
            {
                Color32 col = bubble.color;
                col.a = 80;
                bubble.color = col;
            }
            disableIcon = true;
        }
    }
}
