/*
 * Asks the store for a purchase and, once the store reports it paid, adds the matching coins,
 * gems, pet or pack to GameManager and saves the game; an unpaid purchase is only logged.
 */
using UnityEngine;

public static class InappController
{
    /// <summary>
    /// Every product id that Grant recognises is this prefix plus a short name.
    /// </summary>
    const string prefix = "com.mirorex.stickman.ghost2.";

    public static void Buy(string productId)
    {
        Store.Purchase(productId, paid =>
        {
            if (paid)
            {
                Grant(productId);
            }
            else
            {
                Debug.Log("Purchase not completed: " + productId);
            }
        });
    }

    static void Grant(string productId)
    {
        switch (productId)
        {
            case prefix + "10000gold":
                GameManager.totalCoin += 10000;
                break;
            case prefix + "60000gold":
                GameManager.totalCoin += 60000;
                break;
            case prefix + "135000gold":
                GameManager.totalCoin += 135000;
                break;
            case prefix + "300000gold":
                GameManager.totalCoin += 300000;
                break;
            case prefix + "100diamond":
                GameManager.totalGem += 100;
                break;
            case prefix + "600diamond":
                GameManager.totalGem += 600;
                break;
            case prefix + "1350diamond":
                GameManager.totalGem += 1350;
                break;
            case prefix + "3000diamond":
                GameManager.totalGem += 3000;
                break;
            case prefix + "pet":
                GameManager.levelPet[2] = 1;
                break;
            case prefix + "pack0":
            case prefix + "pack1":
            case prefix + "pack2":
                // The id's last character, a digit from 0 to 2, picks the pack, so "pack1" sets
                // packUnlock[1].
                GameManager.packUnlock[productId[productId.Length - 1] - '0'] = 1;
                break;
            default:
                Debug.Log("Unknown product: " + productId);
                // Returning here skips the save, so the game is saved only after a known product
                // is granted.
                return;
        }
        SaveGameController.SaveAllGame();
    }
}
