/*
 * A pack offer popup. ShowPackIndex activates only the matching pack object and remembers its
 * index, and Buy appends that index to the product id. After Buy, the popup closes only if
 * GameManager.packUnlock already marks that pack as unlocked.
 */
using UnityEngine;

public class SystemPackController : MonoBehaviour
{
    public GameObject[] packs;
    private int idPack;

    public void ShowPackIndex(int packIndex)
    {
        idPack = packIndex;
        for (int i = 0; i < packs.Length; i++)
        {
            packs[i].SetActive(i == packIndex);
        }
    }

    void OnclickBuy()
    {
        AudioController.Instance.SoundButtonAll();
        InappController.Buy("com.mirorex.stickman.ghost2.pack" + idPack);
        if (GameManager.packUnlock[idPack] == 1)
        {
            Destroy(gameObject);
        }
    }

    void OnclickClose()
    {
        AudioController.Instance.SoundButtonAll();
        Destroy(gameObject);
    }
}
