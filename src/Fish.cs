using UnityEngine;
using UnityEngine.UI;

public class Fish : MonoBehaviour
{
    public string type;

    public int baseMaxHealth;

    public int coinValue; //amount of coin dropped
    public int xpValue; //score gained from kill
    public int maxDropCount; //max number of pickups

    public float extraHealthMultiplier; //percent of extra health when new healthbar is started
    public float healthBarHeight; ////height ofset of health bar
    public float maxHealth;
    public float health;

    public FishSpawner fishSpawner;
    public StatManager statManager;

    public GameObject drop; //drop item the fish drops
    public GameObject healthBar; //base of healthbar
    public GameObject healthBarInstance; //instance after base has been instanciated
    public GameObject healthBarFill; //the moving parts for the health


    [SerializeField] private Vector2 minMaxSpeed;
    [SerializeField] private Vector2 minMaxScale;
    private float speed;
    private float scale;
    private int dropCount;
    void Start()
    {
        GetComponent<SpriteRenderer>().sortingOrder = Random.Range(0, 3);
        fishSpawner = GameObject.Find("Spawner").GetComponent<FishSpawner>();

        if (!fishSpawner.menu)
        {
            statManager = GameObject.Find("Manager").GetComponent<StatManager>();
            healthBar = statManager.HealthBar;
            // Speed and health grow by 1/12 per round. At round 6 the factor is 1.5, so a base
            // health of 10 becomes 15.
            speed = Random.Range(minMaxSpeed.x, minMaxSpeed.y) * (statManager.round / 12f + 1);
            scale = Random.Range(minMaxScale.x, minMaxScale.y);
            maxHealth = (int)(baseMaxHealth * (statManager.round / 12f + 1));
            health = maxHealth;
        }
        else
        {
            // The menu uses the fixed factor of round 1 (1 + 1/12).
            speed = Random.Range(minMaxSpeed.x, minMaxSpeed.y) * 1.0833334f;
            scale = Random.Range(minMaxScale.x, minMaxScale.y);
        }

        //randomizes scale
        transform.localScale = new Vector2(scale, scale);

        //randomizes spawn height
        transform.position = new Vector2(9.7f, Random.Range(-4,3.8f));
        // The integer Random.Range excludes its upper bound, so this gives 1 or 2, a 50% chance.
        if (Random.Range(1, 3) == 1)
        {
            //spawn on left side instead of right
            transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
            speed *= -1;
            transform.position = new Vector2(transform.position.x * -1, transform.position.y);
        }
    }
    void Update()
    {
        //pretty self explanitory
        transform.Translate(Vector3.left * Time.deltaTime * speed);

        //healthbar stuff
        if (healthBarInstance != null)
        {
            healthBarInstance.transform.position = new Vector2(transform.position.x, transform.position.y + healthBarHeight);
        }
    }
    private void FixedUpdate()
    {
        //healthbar stuff
        if (healthBarInstance != null)
        {
            // Each physics step moves the bar a third of the way toward the real health fraction.
            // For example, going from 1.0 to a target of 0.4 gives 0.8.
            healthBarFill.GetComponent<Image>().fillAmount = ((healthBarFill.GetComponent<Image>().fillAmount - health / maxHealth) / 1.5f + health / maxHealth);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //deletes when gets to edge
        if (collision.CompareTag("FishDeleter"))
        {
            Die(false);
        }
    }
    public void Damage(bool byPlayer, float amount)
    {
        //reacts to damage
        if (byPlayer)
        {
            //red colouring
            Instantiate(statManager.bloodParticles, transform.position, transform.rotation);
            gameObject.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.6f);
            Invoke("ColourBright", 0.07f);
        }
        //if full health healthbar is turned on
        if (health == maxHealth)
        {
            if (health - amount > 0)
            {
                healthBarInstance = Instantiate(healthBar);
                healthBarInstance.transform.SetParent(GameObject.Find("HealthBars").transform);
                healthBarInstance.transform.localScale = new Vector3(1, 1, 1);
                healthBarFill = healthBarInstance.transform.Find("HealthBar").gameObject;
            }
        }
            health -= amount;
        //health bar end

        if (health <= 0)
        {
            Die(byPlayer);
        }
    }

    /// <summary>
    /// byPlayer is true when the player killed the fish. Escaping without a kill costs the player one
    /// health, unless the fish is a HeartFish.
    /// </summary>
    public void Die(bool byPlayer)
    {
        //opposite as if died

        if (!fishSpawner.menu)
        {
            if (!byPlayer)
            {
                if (type != "HeartFish")
                {
                    statManager.ChangeHealth(-1);
                }
            }

            if (drop != null)
            {
                if (byPlayer)
                {
                    dropCount = Random.Range(1, maxDropCount + 1);
                    for (int i = 0; i < dropCount; i++)
                    {
                        Instantiate(drop, transform.position, transform.rotation);
                    }
                    statManager.ChangeScore(xpValue);
                }
            }

            if (healthBarInstance != null)
            {
                Destroy(healthBarInstance);
            }
        }

        //to make less important fishes spawn less
        fishSpawner.spawnedFishCount--;
        Destroy(gameObject);
    }

    //stop flashing from damage
    private void ColourBright()
    {
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
    }
}
