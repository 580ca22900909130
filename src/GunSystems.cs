/*
 * Moves the current gun with the mouse and switches guns by number keys or the scroll wheel. It
 * also fires and reloads. A shot turns the trigger collider on briefly so fish it touches take the
 * gun's damage, and timers reopen shooting after shotDelay. ChangeGun copies the gun's stats from
 * its GunInstance into private fields, while ammo is read and written on the GunInstance directly.
 * AddGun also adds the gun's shop items to ShopManager's pool.
 */
using UnityEngine;
using TMPro;

public class GunSystems : MonoBehaviour
{
    /// <summary>
    /// Key i selects ownedGuns[i], so only the first five owned guns get a key.
    /// </summary>
    KeyCode[] keyCodes = new KeyCode[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5 };

    public int startingGun;

    /// <summary>
    /// Prefabs; AddGun instantiates from this list by index.
    /// </summary>
    public GameObject[] gunList = new GameObject[5];
    public GameObject[] ownedGuns;
    public GameObject currentGun;
    public GameObject crossHair;
    public TextMeshProUGUI ammoTextHUD;

    public Collider2D gunCollider;
    public Animator animator;

    private GunInstance gunInstance;
    public ShopManager shopManager;

    private string gunName;
    private bool holdToFire;
    /// <summary>
    /// True from a shot until CoolDownEnd runs shotDelay seconds later.
    /// </summary>
    private bool coolDown; //get when gun is no longer firing in shot delay
    private bool reloading;
    /// <summary>
    /// Latch for press-to-fire guns: set on a shot and cleared on mouse release, so each click
    /// fires once; hold-to-fire guns never set it.
    /// </summary>
    private bool mouseDown;

    public int maxAmmo;
    public int currentGunNum;

    private float shotDelay;
    private float spread;
    private float reloadSpeed;
    private float damage;
    private Vector2 distanceFromMouse;

    public bool gunActive;
    void Start()
    {
        //At start of game
        gunActive = true;

        ammoTextHUD = GameObject.Find("AmmoTextHUD").GetComponent<TextMeshProUGUI>();
        gunCollider = GetComponent<Collider2D>();
        // Off between shots; only a shot turns it on.
        gunCollider.enabled = false;

        AddGun(startingGun);
    }
    void Update()
    {
        if (gunActive == true)
        {
            //Move to mouse pos
            transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0);

            //RootGunStuff
            for (int i = 0; i < keyCodes.Length; i++)
            {
                // The length check ignores keys for guns not yet owned.
                if (Input.GetKeyDown(keyCodes[i]) && i < ownedGuns.Length && ownedGuns.Length != 0)
                {
                    ChangeGun(i);
                }
            }

            if (Input.mouseScrollDelta.y != 0)
            {
                // Wraps around: with 3 guns at index 2, scrolling up by 1 gives 2+1+1 = 4 > 3, so
                // gun 0. Scrolling down from 0 gives -1, so the last gun.
                if (currentGunNum + 1 + Input.mouseScrollDelta.y > ownedGuns.Length)
                {
                    ChangeGun(0);
                }else if (currentGunNum + Input.mouseScrollDelta.y < 0)
                {
                    ChangeGun(ownedGuns.Length -1);
                }
                else
                {
                    ChangeGun(currentGunNum + (int)Input.mouseScrollDelta.y);
                }
            }

            if (Input.GetMouseButton(0) && !coolDown && !reloading && !mouseDown && currentGun.GetComponent<GunInstance>().ammo > 0)
            {
                //use height of shot
                if (!mouseDown && !holdToFire)
                {
                    mouseDown = true;
                }

                animator.SetTrigger("GunShoot");
                FindObjectOfType<AudioManager>().PlaySound(gunName + "Shoot");
                // The collider stays on until the first contact or 0.1 s later, whichever comes
                // first.
                gunCollider.enabled = true;

                currentGun.GetComponent<GunInstance>().ammo -= 1;
                coolDown = true;

                // shotDelay sets the fire rate, separate from the fixed 0.1 s hit window.
                Invoke("CoolDownEnd", shotDelay);
                Invoke("TriggerCooldown", 0.1f);
                ammoTextHUD.text = $"{currentGun.GetComponent<GunInstance>().ammo}/{maxAmmo}";
            }
            // Reloads on its own once the clip is empty.
            if (currentGun.GetComponent<GunInstance>().ammo <= 0 && !reloading)
            {
                reloading = true;
                Invoke("ReloadEnd", reloadSpeed);
            }
            if (Input.GetMouseButtonUp(0))
            {
                mouseDown = false;
            }
        }
        // Checked outside the gunActive block, so R reloads even while the gun is inactive.
        if (Input.GetKeyDown("r") && gunInstance.ammo != maxAmmo)
        {
            reloading = true;
            Invoke("ReloadEnd", reloadSpeed);
        }
    }
    /// <summary>
    /// Any collider this trigger touches must carry a Fish component. Turning the collider off
    /// right after ends the shot.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        //damage the fish project based on gun
        collision.gameObject.GetComponent<Fish>().Damage(true, damage);
        TriggerCooldown();
    }
    private void TriggerCooldown()
    {
        //time between bullets of same gun
        gunCollider.enabled = false;
    }
    private void CoolDownEnd()
    {
        //reopen shooting
        coolDown = false;
    }
    private void ReloadEnd()
    {
        //equalize ammo in clip to finish reload
        currentGun.GetComponent<GunInstance>().ammo = maxAmmo;
        reloading = false;
        ammoTextHUD.text = $"{currentGun.GetComponent<GunInstance>().ammo}/{maxAmmo}";
    }
    void AddGun(int index)
    {
        //Adds gun
        if (gunList.Length > index)
        {
            var namedGun = Instantiate(gunList[index]);
            namedGun.transform.SetParent(gameObject.transform);
            // Appends the new gun and switches to it before its shop items are added.
            System.Array.Resize(ref ownedGuns, ownedGuns.Length + 1);
            ownedGuns[ownedGuns.Length - 1] = namedGun;
            ChangeGun(ownedGuns.Length - 1);

            GunInstance component = namedGun.GetComponent<GunInstance>();
            for (int i = 0; i < component.gunShopItems.Length; i++)
            {
                // Each of the gun's shop items joins the shop pool, so ChangeShopItems can deal
                // it.
                System.Array.Resize<ShopItems>(ref shopManager.unlockedShopItems, shopManager.unlockedShopItems.Length + 1);
                shopManager.unlockedShopItems[shopManager.unlockedShopItems.Length - 1] = component.gunShopItems[i];
            }
        }
        else
            Debug.Log($"Gun {index} does not exist on gunList");

        //UI
        ammoTextHUD.text = $"{currentGun.GetComponent<GunInstance>().ammo}/{maxAmmo}";
    }
    public void ChangeGun(int index)
    {
        //cancel reload
        CancelInvoke("ReloadEnd");
        // Cancelling a pending reload keeps ReloadEnd from refilling the new gun.
        reloading = false;

        //deactivate all guns
        currentGun = ownedGuns[index];
        currentGunNum = index;
        // All guns go inactive first, then the chosen one is enabled, so exactly one owned gun
        // stays active.
        for (int i = 0; i < ownedGuns.Length; i++)
        {
            ownedGuns[i].SetActive(false);
        }
        //activate and reassign gun stats
        ownedGuns[index].SetActive(true);

        gunInstance = currentGun.GetComponent<GunInstance>();

        // Snapshot: shop upgrades written to the GunInstance only reach these fields at the next
        // ChangeGun.
        gunName = gunInstance.gunName;
        holdToFire = gunInstance.holdToFire;
        maxAmmo = gunInstance.maxAmmo;
        shotDelay = gunInstance.shotDelay;
        spread = gunInstance.spread;
        reloadSpeed = gunInstance.reloadSpeed;
        damage = gunInstance.damage;
        distanceFromMouse = gunInstance.distanceFromMouse;

        animator = currentGun.GetComponentInChildren<Animator>();

        //Changes current gun automatically for UI and spacing
        currentGun.transform.localPosition = distanceFromMouse;
        crossHair.GetComponent<SpriteRenderer>().sprite = gunInstance.crossHair;
        // spread sets the radius of the area a shot hits.
        GetComponent<CircleCollider2D>().radius = spread;
        ammoTextHUD.text = $"{currentGun.GetComponent<GunInstance>().ammo}/{maxAmmo}";

        // Switching to an empty gun schedules its refill.
        if (gunInstance.ammo == 0)
        {
            Invoke("ReloadEnd", reloadSpeed);
        }
    }
    /// <summary>
    /// Refills every owned gun. The HUD text updates only when round is not zero.
    /// </summary>
    public void ReloadAll(int round)
    {
        for (int i = 0; i < ownedGuns.Length; i++)
        {
            // Each gun is refilled to its own maxAmmo; the HUD below uses the copied maxAmmo of
            // the current gun.
            ownedGuns[i].GetComponent<GunInstance>().ammo = ownedGuns[i].GetComponent<GunInstance>().maxAmmo;
        }

        if (round != 0)
            ammoTextHUD.text = $"{currentGun.GetComponent<GunInstance>().ammo}/{maxAmmo}";
    }
}
