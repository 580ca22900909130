/*
 * Asset data for one upgrade: display text, image, target gun name, effect key, amount and base
 * price.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Upgrade", menuName = "ShopUpgrade")]
public class ShopItems : ScriptableObject
{
    public string upgradeName;
    public string gunName;
    public string description;
    public string effect;
    public float quantity;
    public int baseCost;
    public Sprite image;
}
