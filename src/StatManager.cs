/*
 * Runs the wave loop and tracks health, coins and score for the HUD. Start builds the heart icons
 * and calls RoundStart, which schedules RoundEnd by name. RoundEnd reschedules itself every two
 * seconds until no spawned fish remain, then raises roundOver and opens the shop three seconds
 * later. ExitShopMenu closes the shop and starts the next wave. ChangeHealth redraws the hearts
 * and, at zero or less, shows the game-over menu and cancels the pending RoundEnd.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class StatManager : MonoBehaviour
{
    public int healthCount = 3;
    public int maxHealthCount = 3;
    /// <summary>
    /// Must not exceed the 8 rows of hearts, since Start and ChangeHealth index every row up to
    /// this count.
    /// </summary>
    private int maxPossibleHealth = 8;

    [SerializeField] int roundLength;
    public int coinCount;
    public int round;
    public int score;

    /// <summary>
    /// Row i holds the heart container in column 0 and its first child, the filled part, in column
    /// 1.
    /// </summary>
    public GameObject[,] hearts = new GameObject[8, 2];
    public FishSpawner fishSpawner;
    public GunSystems gunSystems;
    public ShopManager shopManager;
    public UnityEvent roundOver;

    public TextMeshProUGUI coinTextHUD;
    public TextMeshProUGUI coinTextShop;
    public TextMeshProUGUI roundText;
    public Animator coinAnimatorHUD;
    public Animator coinAnimatorShop;
    public Animator heartAnimator;
    public GameObject emptyHeart;
    public GameObject Shop;
    public GameObject HUD;
    public GameObject HealthBar;
    public GameObject GameOverMenu;
    public GameObject DebugMenu;
    public GameObject bloodParticles;
    void Awake()
    {
        // A new event replaces any inspector-assigned listeners, so listeners must be added in
        // code after Awake.
        roundOver = new UnityEvent();
        // Start relies on these lookups by scene object name having already run.
        roundText = GameObject.Find("RoundText").GetComponent<TextMeshProUGUI>();
        fishSpawner = GameObject.Find("Spawner").GetComponent<FishSpawner>();
        gunSystems = GameObject.Find("Gun").GetComponent<GunSystems>();
        shopManager = Shop.GetComponent<ShopManager>();
    }
    void Start()
    {
        shopManager.gameObject.SetActive(false);
        Shop.SetActive(false);

        for (int i = 0; i < maxPossibleHealth; i++)
        {
            GameObject Heart = Instantiate(emptyHeart);
            Heart.transform.SetParent(GameObject.Find("HeartGrid").transform);
            hearts[i, 0] = Heart;
            hearts[i, 1] = Heart.transform.GetChild(0).gameObject;
            // Scale is reset to 1 because SetParent keeps world scale by adjusting local scale.
            hearts[i, 0].transform.localScale = new Vector3(1f, 1f, 1f);
            hearts[i, 1].transform.localScale = new Vector3(1f, 1f, 1f);
        }

        healthCount = maxHealthCount;
        round = 0;
        // Draws the starting hearts; with amount 0 the collect animation is skipped.
        ChangeHealth(0);
        RoundStart();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F3))
        {
            DebugMenu.SetActive(!DebugMenu.activeSelf);
        }
    }

    private void RoundStart()
    {
        // ReloadAll receives the round number before the increment, so the first wave passes 0.
        gunSystems.ReloadAll(round);
        round++;
        gunSystems.gameObject.SetActive(true);
        gunSystems.gunActive = true;
        Cursor.visible = false;

        roundText.text = $"Wave {round}";
        fishSpawner.StartRound();
        
        // Wave end is checked after roundLength seconds, while the banner clears after 2 seconds.
        Invoke("RoundEnd", roundLength);
        Invoke("ClearRoundText", 2f);
    }
    private void RoundEnd()
    {
        fishSpawner.fishSpawningActive = false;
        if (fishSpawner.spawnedFishCount == 0)
        {
            roundOver.Invoke();
            roundText.text = $"Wave {round} Complete";
            Invoke("ClearRoundText", 2f);
            Invoke("OpenShopMenu", 3f);
        }      
        else
        {
            // Fish are still alive, so the check repeats in 2 seconds; spawning stays off
            // meanwhile.
            Invoke("RoundEnd", 2);
        }
    }
    private void OpenShopMenu()
    {
        shopManager.OpenShop();
        gunSystems.gunActive = false;
        gunSystems.gameObject.SetActive(false);
        Cursor.visible = true;
        HUD.SetActive(false);
        Shop.SetActive(true);
    }
    public void ExitShopMenu()
    {
        Cursor.visible = false;
        HUD.SetActive(true);
        Shop.SetActive(false);
        // Re-equips the current gun, which was deactivated when the shop opened.
        gunSystems.ChangeGun(gunSystems.currentGunNum); 
        RoundStart();
    }

    public void ChangeHealth(int amount)
    {
        // Health is capped only at the top and may go below zero. With max 3 and health 2, amount = 2
        // gives 3.
        if (healthCount + amount <= maxHealthCount)
        {
            healthCount += amount;
        }
        else
        {
            healthCount = maxHealthCount;
        }

        // With max 3 and health 2, slots 0 and 1 show filled, slot 2 shows an empty container, and
        // slots 3 to 7 are hidden; the fill state is settled by the second if.
        for (int i = 0; i < maxPossibleHealth; i++)
        {
            if (i > maxHealthCount - 1)
            {
                hearts[i, 0].SetActive(false);
            }
            else
            {
                hearts[i, 1].SetActive(true);
            }

            if (i <= healthCount - 1) { hearts[i, 1].SetActive(true); }
            else { hearts[i, 1].SetActive(false); }
        }

        if (amount > 0)
        {
            // Animates the newest filled slot; with health 3 that is index 2.
            hearts[healthCount - 1, 1].gameObject.GetComponent<Animator>().SetTrigger("CollectHeart");
        }

        if (healthCount <= 0)
        {
            GameOverMenu.SetActive(true);
            fishSpawner.fishSpawningActive = false;
            // Cancelling stops a pending wave-end check from opening the shop after game over.
            CancelInvoke("RoundEnd");
            gunSystems.gunActive = false;
            gunSystems.gameObject.SetActive(false);
            Cursor.visible = true;
            HUD.SetActive(false);
            GameOverMenu.transform.Find("ScoreText").gameObject.GetComponent<TextMeshProUGUI>().text = $"Score: {score}";
        }
    }
    public void ChangeCoin(int amount)
    {
        coinCount += amount;

        //update coin UI text
        coinTextHUD.text = coinCount.ToString();
        coinTextShop.text = coinCount.ToString();
        // The trigger goes to whichever coin display is currently visible.
        if (Shop.activeSelf)
        {
            coinAnimatorShop.SetTrigger("CollectCoin");
        }
        else
        {
            coinAnimatorHUD.SetTrigger("CollectCoin");
        }   
    }
    void ClearRoundText()
    {
        roundText.text = "";
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ChangeScore(int amount)
    {
        score += amount;
    }
}
