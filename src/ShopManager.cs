/*
 * Runs the shop. OpenShop shows a greeting and deals items. ItemButtonClick charges coins and
 * applies the upgrade to the owned gun the slot names. ChangeShopItems deals a distinct unlocked
 * item to every button, then refreshes each slot. GunSystems.AddGun grows unlockedShopItems.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class ShopManager : MonoBehaviour
{
    public StatManager statManager;
    public string[] thingsToSayBefore;
    public string[] thingsToSayAfter;
    public TextMeshProUGUI speech;
    public ShopItems[] unlockedShopItems;
    /// <summary>
    /// Scratch copy that shrinks as items are dealt.
    /// </summary>
    public ShopItems[] unlockedShopItemsSubtract;
    public UnityEvent refreshShopItems;
    public GameObject[] buttons;

    private void Awake()
    {
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
    }
    public void OpenShop()
    {
        //random start text
        speech.text = thingsToSayBefore[Random.Range(0, thingsToSayBefore.Length)];
        ChangeShopItems();
    }

    public void ItemButtonClick(int index)
    {
        var itemDisplay = buttons[index].GetComponent<ShopItemDisplay>();

        // A price equal to the coin count is affordable.
        if (itemDisplay.fullCost <= statManager.coinCount)
        {
            //remove gold if enough
            statManager.ChangeCoin(-itemDisplay.fullCost);

            //random saying for successful purchase
            speech.text = thingsToSayAfter[Random.Range(0, thingsToSayAfter.Length)];

            //checks which gun to apply upgrade to
            GameObject currentOwnedGun = null;
            // The loop doesn't stop at a match, so with two owned guns of the same name the last
            // one gets the upgrade.
            for (int i = 0; i < statManager.gunSystems.ownedGuns.Length; i++)
            {
                if (statManager.gunSystems.ownedGuns[i].GetComponent<GunInstance>().gunName == itemDisplay.gunName)
                {
                    currentOwnedGun = statManager.gunSystems.ownedGuns[i];
                }
            }

            if (currentOwnedGun != null)
            {
                //checks effects apply to gun
                var currentOwnedGunInstance = currentOwnedGun.GetComponent<GunInstance>();
                // maxAmmo adds the quantity truncated to an int, while the others multiply. A
                // quantity of 0.8 cuts reload time or shot delay by 20%, and 1.5 raises damage by
                // half. Any other effect string changes nothing. GunSystems copies these values
                // into its own fields in ChangeGun.
                switch (itemDisplay.effect)
                {
                    case "maxAmmo":
                        currentOwnedGunInstance.maxAmmo = currentOwnedGunInstance.maxAmmo + (int)itemDisplay.quantity;
                        break;

                    case "reloadSpeed":
                        currentOwnedGunInstance.reloadSpeed = currentOwnedGunInstance.reloadSpeed * itemDisplay.quantity;
                        break;

                    case "shootSpeed":
                        currentOwnedGunInstance.shotDelay = currentOwnedGunInstance.shotDelay * itemDisplay.quantity;
                        break;

                    case "damage":
                        currentOwnedGunInstance.damage = currentOwnedGunInstance.damage * itemDisplay.quantity;
                        break;
                }
            }
            else
                Debug.Log("Not a gun upgrade but i'm too lazy to add that rn");

            // Every slot rerolls after a purchase.
            ChangeShopItems();
        }
        else
        {
            //if not enough gold
            speech.text = "Ehh.. Sorry you can't afford that";
        }
    }
    public void ChangeShopItems()
    {
        //smaller array to pick random from each pass
        System.Array.Resize<ShopItems>(ref unlockedShopItemsSubtract, unlockedShopItems.Length);
        unlockedShopItems.CopyTo(unlockedShopItemsSubtract, 0);

        for (int i = 0; i < buttons.Length; i++)
        {
            int pick = Random.Range(0, unlockedShopItemsSubtract.Length);
            buttons[i].GetComponent<ShopItemDisplay>().shopItems = unlockedShopItemsSubtract[pick];
            // Swap-remove: with [A,B,C,D] and pick 1, B is dealt and the array becomes [A,D,C], so
            // no item appears twice.
            unlockedShopItemsSubtract[pick] = unlockedShopItemsSubtract[unlockedShopItemsSubtract.Length - 1]; //remove current used number
            System.Array.Resize<ShopItems>(ref unlockedShopItemsSubtract, unlockedShopItemsSubtract.Length - 1);
        }

        // Slots refresh only after all of them have items.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<ShopItemDisplay>().RefreshShop();
        }
    }
}
