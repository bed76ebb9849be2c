/*
 * Drives the player character. FixedUpdate checks the ground and holds a steady horizontal speed.
 * Update turns a tap on the right half of the screen into a jump and a tap on the left half into a
 * slide, and the animator state picks the enabled collider. A head start makes the runner
 * kinematic, faster and blinking until the camera reaches the head-start distance. Hitting a block
 * uses up a shield or kills the runner and fades in the end panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Runner : MonoBehaviour
{
	private Rigidbody2D myRigidbody;
	private Animator myAnimator;
    public float runSpeed;
    public float jumpForce;
    public float hitForce;
    public float spinScale;
    public Transform groundCheck;
    public LayerMask whatIsGround;
    [SerializeField]
    private List<PolygonCollider2D> colliders;
    public CanvasGroup endGameCanvasGroup;

    public AudioClip jumpSound;
    public AudioClip slideSound;
    public AudioClip coinSound;
    public AudioClip hitSound1;
    public AudioClip hitSound2;
    public AudioClip shieldSound;

    public Button pauseButton;

    private int currentColliderIndex;

    private bool die = false;

    private bool grounded = true;
    private float groundRadius = 0.2f;

    private bool isInvincible = false;
    private bool warningMode = false;
    private Coroutine blinkCoroutine;

    private Vector2 touchOrigin = -Vector2.one;

    void Start()
	{
		this.myRigidbody = GetComponent<Rigidbody2D>();
		this.myAnimator = GetComponent<Animator>();
	}

	void FixedUpdate()
	{
        this.grounded = Physics2D.OverlapCircle(this.groundCheck.position, this.groundRadius, this.whatIsGround);
        this.myAnimator.SetBool("Grounded", grounded);

		this.myAnimator.SetFloat("vSpeed", this.myRigidbody.velocity.y);

        // Once dead, velocity is no longer overwritten, so the knockback from the hit is not
        // cancelled.
        if (!this.die)
        {
            this.myRigidbody.velocity = new Vector2(this.runSpeed, this.myRigidbody.velocity.y);
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch is read, on the frame it begins; a jump or slide also needs
            // ground under the runner and no head start in progress.
            Touch myTouch = Input.touches[0];

            if (myTouch.phase == TouchPhase.Began)
            {
                touchOrigin = myTouch.position;

                if (touchOrigin.x > Screen.width * 0.5 && grounded && !die && !isInvincible)
                {
                    this.myRigidbody.AddForce(new Vector2(0, this.jumpForce));
                    SoundManager.instance.PlaySingle(jumpSound);
                }
                else if (touchOrigin.x < Screen.width * 0.5 && grounded && !die && !isInvincible)
                {
                    // Skips the trigger while already sliding, so no second slide is queued.
                    if (!this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Slide"))
                    {
                        this.myAnimator.SetTrigger("Slide");
                        SoundManager.instance.PlaySingle(slideSound);
                    }
                        
                }
            }
        }

        if (this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Slide"))
        {
            this.SetCollider(1);
        }
        else if (this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Jump"))
        {
            float vSpeed = this.myAnimator.GetFloat("vSpeed");
            // vSpeed is the vertical velocity sent in FixedUpdate; falling faster than 6, e.g. at
            // -7, uses the fall collider.
            if (vSpeed < -6)
            {
                this.SetCollider(3);
            }
            else
            {
                this.SetCollider(2);
            }
        }
        else if (this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Die"))
        {
            this.SetCollider(4);
        }else
        {
            this.SetCollider(0);
        }


        if (PlayConfig.instance.HeadStart)
        {

            int camPosX = (int) Camera.main.transform.position.x;

            if (camPosX < PlayConfig.instance.HeadStartDistance && !this.isInvincible)
            {
                // Runs once per head start because isInvincible is now set; the kinematic body
                // ignores gravity and forces but still moves at the faster velocity.
                this.isInvincible = true;
                
                this.blinkCoroutine = StartCoroutine(blinkSmooth(10f, Color.black));
                this.runSpeed = this.runSpeed * this.spinScale;

                this.myRigidbody.isKinematic = true;
            }
            else if (camPosX > PlayConfig.instance.HeadStartDistance - PlayConfig.instance.WarningDistance
                && !this.warningMode && this.isInvincible)
            {
                // Near the end, within WarningDistance, speed returns to normal once while the
                // runner still blinks.
                this.warningMode = true;
                this.runSpeed = this.runSpeed / this.spinScale;
            }
            else if (camPosX >= PlayConfig.instance.HeadStartDistance)
            {
                // At or past the head-start distance the blink stops, the sprite turns white again
                // and physics applies once more.
                this.isInvincible = false;
                this.warningMode = false;


                StopCoroutine(this.blinkCoroutine);
                GetComponent<SpriteRenderer>().material.color = Color.white;
                this.myRigidbody.isKinematic = false;
            }
        }
    }

    void SetCollider(int order)
    {
        // Disables the current collider before enabling the chosen one, so only one is ever
        // active.
        this.colliders[this.currentColliderIndex].enabled = false;
        this.currentColliderIndex = order;
        this.colliders[this.currentColliderIndex].enabled = true;
    }

    public void OnCollisionEnter2D(Collision2D collision) 
    {
        if (collision.gameObject.tag == "Block" && !this.die)
        {
            if (PlayConfig.instance.Shield)
            {
                // A shield is spent on one block, which is hidden so the runner passes through.
                collision.gameObject.SetActive(false);
                PlayConfig.instance.Shield = false;

                SoundManager.instance.PlaySingle(shieldSound);
            }
            else
            {
                this.die = true;
                this.myAnimator.SetBool("Die", true);
                this.myRigidbody.AddForce(new Vector2(-hitForce, hitForce));
                SoundManager.instance.RandomizeSfx(hitSound1, hitSound2);
                StartCoroutine("ShowEndGamePanel");
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Coin" && !this.die)
        {
            collision.gameObject.SetActive(false);
            PlayConfig.instance.Coin++;

            SoundManager.instance.PlaySingle(this.coinSound);
        }
    }

    IEnumerator ShowEndGamePanel()
    {
        this.pauseButton.interactable = false;

        this.endGameCanvasGroup.gameObject.SetActive(true);
        if (!PlayConfig.instance.NoAds)
        {
            GoogleAdsController.instance.HideBanner();
            GoogleAdsController.instance.ShowBannerTop();
        }
        

        // Alpha rises by the frame time each frame, so a panel starting at 0 is fully shown after
        // about one second.
        while(endGameCanvasGroup.alpha < 1)
        {
            endGameCanvasGroup.alpha+= Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator blinkSmooth(float timeScale, Color blinkColor)
    {
        Material material = GetComponent<SpriteRenderer>().material;

        float elapsedTime = 0;

        while (true)
        {
            material.color = blinkColor;
            // Alpha ping-pongs between 0 and 1, taking 0.1 seconds each way when timeScale is 10;
            // the loop ends only on StopCoroutine.
            blinkColor.a = Mathf.PingPong(elapsedTime * timeScale, 1);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }
}
