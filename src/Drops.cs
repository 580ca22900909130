/*
 * Spawned pickups drift slowly down to a random ground line and can be grabbed after one second.
 * They fly to movePosition when touched by the object named "Pickup" or when the round ends. On
 * arrival they grant their reward and are destroyed. Collect stays subscribed to
 * StatManager.roundOver from Start until OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Drops : MonoBehaviour
{
    [SerializeField] private Vector2 movePosition;
    [SerializeField] private Vector2 sizePotential;

    private float ground; //Y value of ground surface
    private float collectSpeed = 1.2f; //speed the pickup travels to player
    private float gravityScale = 0.08f; //gravity at start

    private bool pickup;
    public Animator animator;

    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb;

    public StatManager statManager;
    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
        statManager.roundOver.AddListener(Collect);

        //start gravity floaty
        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = gravityScale;

        //set where pickups lie on ground
        ground = Random.Range(-3.5f, -4.5f);
        // Lower ground sorts higher: -4.2 gives order 42, drawn over a drop resting at -3.6 with
        // 36.
        spriteRenderer.sortingOrder = (int)(ground * -10);

        rb.velocity = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(0.1f, 0.5f));

        // Hearts head for the player straight away instead of waiting for a click or the round
        // end.
        if (gameObject.CompareTag("Heart"))
        {
            Collect();
        }

        var size = Random.Range(sizePotential.x, sizePotential.y);
        transform.localScale = new Vector2(size, size);
        //wait until pickup
        Invoke("Pickup",1);
    }
    void Update()
    {
        //stop after reached ground
        if (transform.position.y <= ground)
        {
            // Holds it at the ground line; this runs every frame after landing, so coins keep
            // receiving CoinStop.
            rb.gravityScale = 0;
            rb.velocity = new Vector2(0, 0);
            if (CompareTag("Coin"))
            {
                animator.SetTrigger("CoinStop");
            }
        }
    }
    private void FixedUpdate()
    {
        //move towards player when picked up
        if (pickup)
        {
            // Moves at most 1.2 units per physics step, so the last step lands exactly on the
            // target and the equality check below passes.
            transform.position = Vector2.MoveTowards(transform.position, movePosition, collectSpeed);
            if (CompareTag("Coin"))
            {
                animator.SetTrigger("CoinMove");
            }
            // Compares only x and y, since position is a Vector3 with a z.
            if (new Vector2(transform.position.x, transform.position.y) == movePosition)
            {
                switch (tag)
                {
                    case "Coin":
                        statManager.ChangeCoin(1);
                        break;

                    case "Heart":
                        statManager.ChangeHealth(1);
                        break;

                    // Items grant nothing here but are still destroyed.
                    case "Item":
                        break;
                }
                Destroy(gameObject);
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //when pickup is clicked
        if (collision.name == "Pickup")
        {
            // Turning the collider off stops the pickup trigger from firing again for this drop.
            pickup = true;
            rb.gravityScale = 0;
            rb.velocity = new Vector2(0, 0);
            //disables collision for pickup area
            GetComponent<CircleCollider2D>().enabled = false;
        }
    }
    private void Pickup()
    {
        //enables collision for pickup area
        GetComponent<CircleCollider2D>().enabled = true;
    }
    private void OnDestroy()
    {
        // Unsubscribing keeps roundOver from calling Collect on a destroyed drop.
        statManager.roundOver.RemoveListener(Collect);
    }
    private void Collect()
    {
        StartCoroutine(WaitForPickup());
    }
    private IEnumerator WaitForPickup()
    {
        // Float overload, so the delay falls between 1 and 2.2 seconds, staggering drops that all
        // collect at round end.
        yield return new WaitForSeconds(Random.Range(1,2.2f));
        pickup = true;
    }
}
