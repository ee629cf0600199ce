/*
 * Fills the lose screen when a run fails. Arena battles show zero rewards and hide Replay. Other
 * modes name the failed stage and show the coins and gems dropped beside base amounts of zero.
 * Replay reloads the same stage index, and Home returns to the shop loader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SystemLoseController : MonoBehaviour
{

    public int crrStage;
    public int countKillE;
    public tk2dTextMesh textMeshStage;
    public tk2dTextMesh textMeshGem;
    public tk2dTextMesh textMeshGemdrop;
    public tk2dTextMesh textMeshCoin;
    public tk2dTextMesh textMeshCoinDrop;
    public tk2dTextMesh textMeshKill;
    public GameObject btnReplay;

    void Start()
    {
        if (GameManager.isArena)
        {
            btnReplay.SetActive(false);
            textMeshStage.text = "PVP Battle Complete";
            textMeshCoin.text = "0";
            textMeshCoinDrop.text = "(+0)";
            textMeshGem.text = "0";
            textMeshGemdrop.text = "(+0)";
            textMeshKill.text = countKillE.ToString();
            textMeshKill.ToString();
        }
        else
        {
            // Stage indices are zero-based: 0 shows "Stage 1", 150 to 164 show "Boss 1" to "Boss
            // 15", and 165 or more show Black Hole.
            if (crrStage < 150)
            {
                textMeshStage.text = "Stage " + (crrStage + 1) + " Failed";
            }
            else if (crrStage < 165)
            {
                textMeshStage.text = "Boss " + (crrStage - 149) + " Failed";
            }
            else
            {
                textMeshStage.text = "Black Hole Failed";
            }
            textMeshCoin.text = "0";
            textMeshCoinDrop.text = "(+" + GameManager.coinDrop + ")";
            textMeshGem.text = "0";
            textMeshGemdrop.text = "(+" + GameManager.gemDrop + ")";
            textMeshKill.text = countKillE.ToString();
            textMeshKill.ToString();
            // While Tutorial is 1, the player cannot replay from this screen.
            if (GameManager.Tutorial == 1)
            {
                btnReplay.SetActive(false);
            }
        }
    }

    void OnclickReplay()
    {
        AudioController.Instance.SoundButtonAll();
        // Sets the stage before loading so the gameplay loader starts the failed stage again.
        GameManager.stage = crrStage;
        SceneManager.LoadScene("LoadingGamePlay");
    }

    void OnclickHome()
    {
        AudioController.Instance.SoundButtonAll();
        SceneManager.LoadScene("LoadingShop");
    }
}
