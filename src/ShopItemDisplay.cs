/*
 * Runs one shop slot. Awake caches its child widgets by name. RefreshShop fills them from the
 * assigned ShopItems with a random price scaled by round. It also copies the upgrade's gun, effect
 * and quantity for ShopManager to apply on purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopItemDisplay : MonoBehaviour
{
    public StatManager statManager;
    public ShopItems shopItems;
    public ShopManager shopManager;

    public Image upgradeImage;
    public TextMeshProUGUI upgradeName;
    public TextMeshProUGUI description;
    public TextMeshProUGUI cost;
    public int fullCost;

    public float quantity;
    public string gunName;
    public string effect;
    private void Awake()
    {
        //set ui after round change
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
        shopManager = GameObject.Find("Shop").GetComponent<ShopManager>();

        //item descriptor
        upgradeImage = transform.Find("UpgradeImage").GetComponent<Image>();
        upgradeName = transform.Find("Name").GetComponent<TextMeshProUGUI>();
        description = transform.Find("Description").GetComponent<TextMeshProUGUI>();
        cost = transform.Find("Cost").GetComponent<TextMeshProUGUI>();
    }

    public void RefreshShop()
    {
        //refresh item slots on round change
        fullCost = Random.Range(shopItems.baseCost - shopItems.baseCost / 5, shopItems.baseCost + shopItems.baseCost / 5) * ((statManager.round / 4) + 1);

        //item descriptor
        upgradeImage.sprite = shopItems.image;
        upgradeName.text = shopItems.upgradeName;
        description.text = shopItems.description;
        cost.text = fullCost.ToString();

        //item stats
        gunName = shopItems.gunName;
        effect = shopItems.effect;
        quantity = shopItems.quantity;
    }
}
