/*
 * Moves a player's rigidbody by "Horizontal" or "Vertical" axis input, one axis at a time, and
 * only while canMove is set; GameController clears canMove on the other players when one is
 * chosen. Each physics step first cancels input toward walls found by short raycasts, then moves.
 * While inside a Corner trigger, it snaps x and z to whole numbers once input stops near them.
 * Goal sets reachedGoal, which turns the material white. Once the static playerWon flag is set,
 * each player plays Shrink and stops moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag is shared by all players; each player's Start sets it back to false when
    /// a scene loads.
    /// </summary>
    public static bool playerWon;
    
    public float speed;
    /// <summary>
    /// Largest distance from the rounded grid point at which a corner snap still happens.
    /// </summary>
    public float snapDistance = 0.5f;
    public bool canMove;
    public GameObject pointer;
    public bool reachedGoal;
    /// <summary>
    /// Set and cleared by Corner trigger callbacks; FixedUpdate snaps to the grid only while this
    /// is true.
    /// </summary>
    public bool insideCorner;
    /// <summary>
    /// Layers the wall raycasts can hit; trigger colliders are ignored by those casts.
    /// </summary>
    public LayerMask layerMask;

    public int PlayerIndex { get; set; }

    private Rigidbody rb;
    private Material material;
    private GameController gc;
    private Animator anim;

    private Vector3 movement;
    private Color oldColor;

    private float v;
    private float h;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        material = GetComponentInChildren<Renderer>().material;
        anim = GetComponent<Animator>();

        // Without a tagged GameController the lookup returns null and GetComponent throws; that is
        // caught so the player still runs alone, with gc left null.
        try
        {
            gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        }
        catch (System.NullReferenceException)
        {
            Debug.LogWarning("Can't find a game controller but will run anyway");
        }
    }

    void Start()
    {
        oldColor = material.color;
        reachedGoal = false;
        playerWon = false;
    }

    void Update()
    {
        h = Input.GetAxisRaw("Horizontal");
        v = Input.GetAxisRaw("Vertical");

        // Horizontal wins when both axes are held: h=1, v=1 clears v here, so the next check sees
        // v=0 and keeps h, and the player never moves diagonally.
        if (Mathf.Abs(h) > 0.0f)
        {
            v = 0.0f;
        }

        if (Mathf.Abs(v) > 0.0f)
        {
            h = 0.0f;
        }

        // The pointer shows only on the player that can currently move.
        pointer.SetActive(canMove);

        if (reachedGoal)
        {
            material.color = Color.white;
        }
        else
        {
            material.color = oldColor;
        }

        // This runs every frame while the flag stays set, so a new coroutine starts on each frame.
        if (playerWon)
        {
            StartCoroutine(PlayAnimationAfterDelay());
        }
    }

    private void FixedUpdate()
    {
        if (canMove)
        {
            // This must run before the movement vector is built, because it zeroes h or v toward
            // blocked directions.
            RestrictPlayerMovement();

            movement = new Vector3(h, 0f, v);
            rb.MovePosition(rb.position + movement * speed * Time.fixedDeltaTime);

            if (insideCorner)
            {
                // Snaps when the vertical button is released or no input remains; e.g. at x=2.3,
                // z=4.0 with snapDistance 0.5, the distance to (2, y, 4) is 0.3, so the body jumps
                // there.
                if (Input.GetButtonUp("Vertical") || (v == 0 && h == 0))
                {
                    if (Vector3.Distance(rb.position, DiscreteVector3(rb.position)) <= snapDistance)
                    {
                        Debug.Log("Can Snap");
                        rb.position = DiscreteVector3(rb.position);
                    }
                }
                if (Input.GetButtonUp("Horizontal") || (h == 0 && v == 0))
                {
                    if (Vector3.Distance(rb.position, DiscreteVector3(rb.position)) <= snapDistance)
                    {
                        rb.position = DiscreteVector3(rb.position);
                    }
                }
            }
        }
    }

    void OnMouseDown()
    {
        canMove = true;
        // gc is checked here because Awake may have left it null.
        if (gc != null)
        {
            gc.ThereCanBeOnlyOne(PlayerIndex);
        }
    }

    public void ToggleCanMove()
    {
        // Does nothing for a player that is already in control.
        if (!canMove)
        {
            canMove = true;
            gc.ThereCanBeOnlyOne(PlayerIndex);
        }
    }

    /// <summary>
    /// Rounds x and z to the nearest whole number and leaves y as it is; e.g. (2.6, 0.5, -1.2)
    /// becomes (3, 0.5, -1). Mathf.Round sends exact halves to the even number, so 2.5 becomes 2.
    /// </summary>
    Vector3 DiscreteVector3(Vector3 position)
    {
        if (position.x % 1.0f != 0.0f)
        {
            position.x = Mathf.Round(position.x);
        }
        if (position.z % 1.0f != 0.0f)
        {
            position.z = Mathf.Round(position.z);
        }

        return position;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Corner"))
        {
            insideCorner = true;
        }
    }

    /// <summary>
    /// The flag is set again on each physics step inside a corner, so if the player leaves one of
    /// two overlapping corners, the cleared flag is restored on the next step.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Corner"))
        {
            insideCorner = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Corner"))
        {
            insideCorner = false;
        }
    }

    /// <summary>
    /// Casts three parallel rays 0.5 long per direction: one from the centre and one 0.45 to each
    /// side, so a wall at either edge of the body also blocks. A hit cancels only input moving
    /// toward that wall, so moving along it or away from it still works.
    /// </summary>
    private void RestrictPlayerMovement()
    {
        Ray forwardRay = new Ray(transform.position, Vector3.forward);
        Ray leftForwardRay = new Ray(transform.position + new Vector3(-0.45f, 0, 0), Vector3.forward);
        Ray rightForwardRay = new Ray(transform.position + new Vector3(0.45f, 0, 0), Vector3.forward);
        Ray backRay = new Ray(transform.position, Vector3.back);
        Ray leftBackRay = new Ray(transform.position + new Vector3(-0.45f, 0, 0), Vector3.back);
        Ray rightBackRay = new Ray(transform.position + new Vector3(0.45f, 0, 0), Vector3.back);
        Ray leftRay = new Ray(transform.position, Vector3.left);
        Ray leftDownRay = new Ray(transform.position + new Vector3(0, 0, -0.45f), Vector3.left);
        Ray leftUpRay  = new Ray(transform.position + new Vector3(0, 0, 0.45f), Vector3.left);
        Ray rightRay = new Ray(transform.position, Vector3.right);
        Ray rightDownRay = new Ray(transform.position + new Vector3(0, 0, -0.45f), Vector3.right);
        Ray rightUpRay = new Ray(transform.position + new Vector3(0, 0, 0.45f), Vector3.right);

        if (Physics.Raycast(forwardRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (v > 0.0f)
            {
                v = 0.0f;
            }
        }
        if (Physics.Raycast(leftForwardRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (v > 0.0f)
            {
                v = 0.0f;
            }
        }

        if (Physics.Raycast(rightForwardRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (v > 0.0f)
            {
                v = 0.0f;
            }
        }
        if (Physics.Raycast(backRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (v < 0.0f)
            {
                v = 0.0f;
            }
        }

        if (Physics.Raycast(leftBackRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (v < 0.0f)
            {
                v = 0.0f;
            }
        }

        if (Physics.Raycast(rightBackRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (v < 0.0f)
            {
                v = 0.0f;
            }
        }
        if (Physics.Raycast(leftRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (h < 0.0f)
            {
                h = 0.0f;
            }
        }
        if (Physics.Raycast(leftDownRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (h < 0.0f)
            {
                h = 0.0f;
            }
        }
        if (Physics.Raycast(leftUpRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (h < 0.0f)
            {
                h = 0.0f;
            }
        }
        if (Physics.Raycast(rightRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (h > 0.0f)
            {
                h = 0.0f;
            }
        }
        if (Physics.Raycast(rightDownRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (h > 0.0f)
            {
                h = 0.0f;
            }
        }
        if (Physics.Raycast(rightUpRay, 0.5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            if (h > 0.0f)
            {
                h = 0.0f;
            }
        }
    }

    /// <summary>
    /// Waits 0.15 s, then fires Shrink and clears canMove so input no longer moves this player.
    /// </summary>
    IEnumerator PlayAnimationAfterDelay()
    {
        yield return new WaitForSeconds(0.15f);
        anim.SetTrigger("Shrink");
        canMove = false;
    }
}
