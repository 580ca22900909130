using UnityEngine;

public class GunInstance : MonoBehaviour
{
    public string gunName;
    public bool holdToFire; //press/hold to fire [For conversions between gun types]
    public int baseMaxAmmo;
    public int maxAmmo;
    public int ammo; //Ammo per clip. MUST BE MORE THAN OR EQUAL TO MAXAMMO
    public int baseDamage;
    public float baseShotDelay;
    /// <summary>
    /// Must stay above 0.1 because the hit collider closes 0.1 s after each shot.
    /// </summary>
    public float shotDelay; //Delay inbetween shots fired, this must be larger than 0.1f due to collider cooldown
    public float baseSpread;
    public float spread; //spread the shot
    public float baseReloadSpeed;
    public float reloadSpeed;
    public float damage; //baseDamage
    public Sprite crossHair; //crosshair when this gun is active
    public Vector2 distanceFromMouse; //distance the gun is offset from the hand
    public ShopItems[] gunShopItems;

    /// <summary>
    /// Sets the working stats from the base values. Shop upgrades change the working values only.
    /// </summary>
    void Awake()
    {
        damage = baseDamage;
        maxAmmo = baseMaxAmmo;
        ammo = maxAmmo;
        shotDelay = baseShotDelay;
        spread = baseSpread;
        reloadSpeed = baseReloadSpeed;
    }
}
