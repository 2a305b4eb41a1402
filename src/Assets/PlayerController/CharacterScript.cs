/*
 * Drives a 2D player character from the generated Player input actions, moving it by setting its
 * Rigidbody2D velocity each frame and feeding grounded and walking states to the Animator. Awake
 * builds the input object before OnEnable enables it, and the body is fetched in Start, so Update
 * relies on both having run. The trigger callbacks set a flag that Update reads to let the
 * Interact action finish the level through GameManager. The Restart action likewise calls into
 * GameManager.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Animations;

public class CharacterScript : MonoBehaviour
{

    /// <summary>
    /// Horizontal axis for this frame, negated when the body is upside down; its sign also picks
    /// the sprite facing.
    /// </summary>
    float moveInput;
    Rigidbody2D rb;
    Player playerInput;

    [SerializeField] private LayerMask jumpLayer;

    public GameManager gameManager;

    /// <summary>
    /// True while the player overlaps the object named "Exit".
    /// </summary>
    bool collidingExit;

    private Animator animator;

    public float moveSpeed = 20f;
    public float jumpHeight = 5f;
    public float airFrictionDuration = 1f;

    private void Awake()
    {
        playerInput = new Player();
        animator = GetComponent<Animator>();
    }
    private void OnEnable()
    {
        playerInput.Enable();
    }
    private void OnDisable()
    {
        playerInput.Disable();
    }
    bool IsGrounded()
    {
        // Casts the collider's own box 0.1 units downward against jumpLayer; any hit counts as
        // grounded through RaycastHit2D's bool conversion.
        return Physics2D.BoxCast(GetComponent<Collider2D>().bounds.center, GetComponent<Collider2D>().bounds.size, 0f, Vector2.down, .1f, jumpLayer);
    }
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        moveInput = playerInput.Character.Move.ReadValue<float>();

        Debug.Log(transform.localEulerAngles);
        // Exact comparison, so only a rotation of exactly 180 degrees reverses the input.
        if (transform.localEulerAngles.z == 180f) moveInput = -moveInput;

        CheckAnimation();

        if (playerInput.Character.Jump.WasPressedThisFrame() && IsGrounded())
        {
            rb.velocity = new Vector2(rb.velocity.x, jumpHeight);
        }
        if (IsGrounded())
        {
            // Speed is added only while below moveSpeed in the input direction; one step can
            // overshoot, e.g. at 60 fps with moveSpeed 20 a grounded step adds 16 × 0.0167 × 20 ≈
            // 5.3.
            if (moveInput < 0 && rb.velocity.x > -moveSpeed || moveInput > 0 && rb.velocity.x < moveSpeed) 
            { 
            rb.velocity = new Vector2(rb.velocity.x + 16 * Time.deltaTime * moveInput * moveSpeed, rb.velocity.y);
            }
        }
        else if (moveInput < 0 && rb.velocity.x > -moveSpeed || moveInput > 0 && rb.velocity.x < moveSpeed)
        {
            rb.velocity = new Vector2(rb.velocity.x + 8 * Time.deltaTime * moveInput * moveSpeed, rb.velocity.y);
        }

        if (IsGrounded() && moveInput == 0)
        {
            Debug.Log("Up");
            // Component-wise multiply by (0, 1) zeroes horizontal speed and keeps vertical, so
            // grounded with no input stops at once.
            rb.velocity *= Vector2.up;
        }
        // Catches small leftover drift between -1 and 1 with no input, which in practice means
        // airborne motion since grounded motion was already zeroed.
        if (rb.velocity.x < 1 && rb.velocity.x > -1 && rb.velocity.x != 0 && moveInput == 0)
        {
            Debug.Log("Stop");
            rb.velocity = new Vector2(0, rb.velocity.y);
        }
        if (collidingExit)
       {
            if (playerInput.Character.Interact.WasReleasedThisFrame())
            {
                gameManager.LevelComplete();
            }
        }

        if (playerInput.Character.Restart.WasReleasedThisFrame())
        {
            gameManager.Restart();
        }

        // Hard limit of ±20 on both axes regardless of moveSpeed or jumpHeight.
        rb.velocity = new Vector2(Mathf.Clamp(rb.velocity.x, -20, +20), Mathf.Clamp(rb.velocity.y, -20, +20));
    }
    void CheckAnimation()
    {
        if (IsGrounded()) animator.SetBool("IsGrounded", true);
        else if (!IsGrounded()) animator.SetBool("IsGrounded", false);

        // Zero input leaves flipX as it was, so the sprite keeps facing its last direction.
        if (moveInput > 0)
        {
            GetComponent<SpriteRenderer>().flipX = false;
            animator.SetBool("Walking", true);
        }
        else if (moveInput < 0)
        {
            GetComponent<SpriteRenderer>().flipX = true;
            animator.SetBool("Walking", true);
        }
        else if (moveInput == 0)
        {
            animator.SetBool("Walking", false);
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Matches by object name, not tag.
        if (collision.gameObject.name == "Exit")
        {
            collidingExit = true;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collidingExit)
        {
            if (collision.gameObject.name == "Exit")
            {
                collidingExit = false;
            }
        }
    }

}
