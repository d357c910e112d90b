using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class BirdsAnimationController : MonoBehaviour {

    private bool hit;

    private AudioSource _audio;
    private AudioClip _clip;
    public Sprite deathSprite;
    public UILabel bonusText;
    private GameObject bonusMsg;
    public UILabel bonusLabel;

    private void Start()
    {
        AssignBirdPosition();
        // The whole parent group is destroyed ten seconds after spawn, whether or not any bird was
        // hit.
        Invoke("DestroyAllBirds", 10f);
        if (this.gameObject.transform.parent != null)
        {
            // The parent's source and clip are shared by every bird in the group, and AddCoins
            // plays them.
            _audio = this.gameObject.transform.parent.GetComponent<AudioSource>();
            _clip = _audio.clip;
        }
    }
    private void FixedUpdate()
    {
        if (!hit)
        {
            // The bird moves a fixed 0.1 units per physics step, so at the default 0.02 s step it
            // flies 5 units per second.
            this.transform.position += new Vector3(-0.1f, 0, 0);
            this.transform.rotation = Quaternion.Euler(0, 0, 0);
        }

        if (bonusMsg != null)
        {
            bonusMsg.transform.position += new Vector3(0, 0.005f, 0);
            // Alpha drops by 0.015 per step, so from 1 it is about 0.25 when the copy is destroyed
            // after 1 s at 50 steps per second.
            bonusLabel.color = new Color(bonusLabel.color.r, bonusLabel.color.g, bonusLabel.color.b, (bonusLabel.color.a-0.015f));
        }
    }

    public void AssignBirdPosition()
    {
        Vector3 thisPos = transform.position;

        //hit ground set false
        bool isHitGround = false;
        //looped overlap detection
        do
        {
            isHitGround = false;
            //overlap square detection
            Collider2D overlapCheck = Physics2D.OverlapArea(new Vector2(thisPos.x - 2.26f, thisPos.y - 2.26f), new Vector2(thisPos.x + 2.26f, thisPos.y + 30f));

            // Only colliders whose parent is tagged Ground count. The bird rises 5 units per pass
            // until the box is clear.
            if (overlapCheck != null && overlapCheck.transform.parent != null && overlapCheck.transform.parent.CompareTag("Ground"))
            { //relocate bird position
                isHitGround = true;
                thisPos += new Vector3(0, 5f, 0);
                transform.position = thisPos;
            }

        } while (isHitGround);
    }

    /// <summary>
    /// Every branch sets hit, so a bird reacts to at most one trigger.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        //ignore when already hit, will act like a ghost bird
        if (hit) return;
        //if hit player, remove and gain coins
        if (other.gameObject.CompareTag("Player"))
        {
            Debug.Log("player objects!");
            AddCoins();
            EnableDeathAnimation();
        //hit ground, remove bird
        }
        else if (other.transform.parent != null && other.transform.parent.CompareTag("Ground"))
        {
            hit = true;
            Destroy(this.gameObject);
        //if bullet fire, all nearby bird inside withing the same parent will die
        } else if (other.gameObject.name == "bullet(Clone)")
        {
            // A bullet kills every bird under the same parent not hit yet, at 5 coins each, so a
            // group of three gives 15. Each scheduled DestroyAllBirds call targets the same group,
            // so the first one to run removes it.
            GameObject parent = this.transform.parent != null ? this.transform.parent.gameObject : this.gameObject;
            BirdsAnimationController[] birds = parent.GetComponentsInChildren<BirdsAnimationController>();
            foreach (BirdsAnimationController bird in birds)
            {
                if (bird.hit) continue;
                bird.AddCoins();
                bird.EnableDeathAnimation();
                Invoke("DestroyAllBirds", 5f);
            }
        }
    }


    public void DestroyAllBirds()
    {
        if (this.transform.parent != null)
        {
            Destroy(this.transform.parent.gameObject);
        }
    }

    private void DestroyBird()
    {
        Destroy(this.gameObject);
    }

    public void AddCoins()
    {
        ScoreKeeper scorekeeper = GameObject.Find("ScoreKeeper").GetComponent<ScoreKeeper>();
        if (scorekeeper != null)
        {
            scorekeeper.coinOwned += 5;
        }
        // Play restarts the parent's clip, and PlayOneShot layers the same clip once more on top;
        // a bird with no parent has no sound.
        if (_audio != null)
        {
            _audio.Play();
            _audio.PlayOneShot(_clip);
        }
        // Setting hit stops the horizontal drift in FixedUpdate.
        hit = true;
    }

    public void EnableDeathAnimation()
    {
        Rigidbody2D rb = this.GetComponent<Rigidbody2D>();
        // Turning kinematic off lets the two forces fling the body up and to the right.
        rb.isKinematic = false;
        rb.AddForce(this.transform.up * 15000);
        rb.AddForce(this.transform.right * 2000);
        this.GetComponent<Image>().sprite = deathSprite;
        this.transform.FindChild("Wings").gameObject.SetActive(false);
        StartCoroutine(BonusMessage());
        Invoke("DestroyBird", 5f);
    }


    IEnumerator BonusMessage()
    {   //add some effect for bonus
        if (bonusText == null)
        {
            bonusText = GameObject.Find("BirdsHitBonusLabel").GetComponent<UILabel>();
        }

        if (bonusText != null)
        {
            // The template label is copied so that each hit gets its own floating text, which
            // FixedUpdate raises and fades.
            GameObject hitScr = Instantiate(bonusText.gameObject) as GameObject;
            hitScr.transform.SetParent(bonusText.transform.parent);
            hitScr.transform.position = bonusText.transform.position;
            hitScr.transform.localScale = bonusText.transform.localScale;
            bonusLabel = hitScr.GetComponent<UILabel>();
            bonusLabel.text = Selected_locale.pInstance.thisLanguageManager.GetTextValue("Coins") + " +5";
            bonusMsg = hitScr;
            yield return new WaitForSeconds(1f);
            Destroy(hitScr);
        }
        yield return new WaitForSeconds(1f);
        // This clears the template label's text 2 s after the coroutine starts.
        bonusText.text = string.Empty;
    }

}
