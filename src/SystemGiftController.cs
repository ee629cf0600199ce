/*
 * A gift popup that at start rolls a random index from 0 to 2, stores it in GameManager.BonusGift
 * and shows its name (Coins, HP or Gems). Both buttons close it; Watch first shows a video ad.
 */
using UnityEngine;

public class SystemGiftController : MonoBehaviour
{
    public tk2dTextMesh textMeshGift;

    private string[] nameGift = new string[] { "Coins", "HP", "Gems" };

    void Start()
    {
        GameManager.BonusGift = Random.Range(0, nameGift.Length);
        textMeshGift.text = nameGift[GameManager.BonusGift];
        textMeshGift.Commit();
    }

    void OnclickWatch()
    {
        AudioController.Instance.SoundButtonAll();
        AdsVideoController.ShowAds();
        Destroy(gameObject);
    }

    void OnclickClose()
    {
        AudioController.Instance.SoundButtonAll();
        Destroy(gameObject);
    }
}
