/*
 * Settles rewards on the win screen. Arena wins add coinPVP, and gemPVP when it is under 1000, to
 * the totals. Other wins look up a coin reward by stage index and compute a gem reward, paying
 * more on a stage's first clear than on repeats, and add both to the totals. The X2 button appears
 * only when a rewarded video is ready, and WatchSuccess grants the reward a second time. Start
 * saves the totals at its end in both modes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class SystemWinController : MonoBehaviour
{

    public int crrStage;
    public int countKillE;
    public tk2dTextMesh textMeshStage;
    public tk2dTextMesh textMeshGem, textMeshGemDrop, textMeshCoin, textMeshCoinDrop, textMeshKill;
    public GameObject btnNext, btnReplay;
    /// <summary>
    /// _bnsCoin and _bnsGem hold the reward granted in Start, so WatchSuccess can grant it again.
    /// </summary>
    private int _bnsCoin, _bnsGem, _bnsCoinVIP, HesoVip;
    public GameObject _btnX2;
    /// <summary>
    /// Coin reward per stage index: 165 entries, one for each index from 0 to 164, read as
    /// bonusCoin[crrStage].
    /// </summary>
    private int[] bonusCoin = new int[]
    {
        1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 2500,
        2000, 2200, 2400, 2600, 2800, 3000, 3200, 3400, 3600, 5000,
        4000, 4200, 4500, 4600, 4800, 5000, 5200, 5400, 5600, 8000,
        6000, 6200, 6500, 6500, 6800, 7000, 7200, 7400, 7600, 12000,
        8000, 8200, 8500, 8800, 9000, 9200, 9200, 9500, 9500, 18000,
        10000, 10500, 11000, 11500, 12000, 12500, 13000, 14000, 15000, 25000,
        16000, 16000, 17000, 17000, 18000, 18000, 19000, 19000, 20000, 35000,
        20000, 21000, 22000, 23000, 24000, 25000, 26000, 27000, 28000, 50000,
        30000, 31000, 32000, 33000, 34000, 35000, 36000, 37000, 38000, 80000,
        40000, 41000, 42000, 43000, 44000, 45000, 46000, 47000, 48000,120000,
        50000, 52000, 54000, 56000, 58000, 60000, 62000, 64000, 66000,150000,
        70000, 72000, 74000, 76000, 78000, 80000, 82000, 84000, 86000,200000,
        80000, 82000, 84000, 86000, 88000, 90000, 92000, 94000, 96000,250000,
        100000, 105000, 110000, 115000, 120000, 125000, 130000, 135000, 140000,300000,
        140000, 145000, 150000, 155000, 160000, 165000, 170000, 175000, 180000,400000,
        6000, 12000, 18000,25000,36000,50000,75000,120000,160000,240000,300000,400000,500000,600000,750000
    };
    /// <summary>
    /// Gem reward for indices 150 to 164, read as bonusGem[crrStage - 150]; lower indices use the
    /// formulas in Start instead.
    /// </summary>
    private int[] bonusGem = new int[]
    {
        40, 60, 100, 140, 180, 240, 300, 400, 520, 660, 800, 1000, 1200, 1500,2000
    };

    //PVP
    public int gemPVP, coinPVP;


    // Use this for initialization
    void Start()
    {
        if (GameManager.isArena)
        {
            btnNext.SetActive(false);
            btnReplay.SetActive(false);
            textMeshStage.text = "PVP Battle Complete";
            textMeshCoin.text =coinPVP.ToString();
            textMeshCoin.Commit();
            textMeshCoinDrop.text = "(+0)";
            textMeshCoinDrop.Commit();
            textMeshGem.text =gemPVP.ToString();
            textMeshGem.Commit();
            textMeshGemDrop.text = "(+0)";
            textMeshGemDrop.Commit();
            textMeshKill.text = countKillE.ToString();
            textMeshKill.ToString();
            // PVP coins are always added, but PVP gems are added only when below 1000, while the
            // screen still shows the full gemPVP value.
            GameManager.totalCoin += coinPVP;
                if(gemPVP < 1000)
                {
                    GameManager.totalGem += gemPVP;
                }
            _btnX2.SetActive(false);
        }
        else
        {
            // Next is hidden from index 149 up, so OnclickNext only ever sets stage indices up to
            // 149.
            if (crrStage >= 149)
            {
                btnNext.SetActive(false);
            }

            //TEXT
            if (crrStage < 150)
                        {
                            textMeshStage.text = "Stage " + (crrStage + 1) + " Complete";
                        }
                        else if (crrStage < 165)
                        {
                            textMeshStage.text = "Boss " + (crrStage - 149) + " Complete";
                        }
                        textMeshStage.Commit();
                        //check first time
                        if (GameManager.bonusStage[crrStage] == 0)
                        {
                            _bnsCoin = bonusCoin[crrStage] * 2;
                            if (crrStage < 150)
                            {
                                // Index 9 has (9 + 1) % 10 == 0 and wa 1, so it gets 15 + 30 = 45
                                // gems; index 12 has wa 2 and gets 15 + 10 = 25.
                                int wa = crrStage / 10 + 1;
                                if (((crrStage + 1) % 10) == 0)
                                {
                                    _bnsGem = 15 + 30 * wa;
                                }
                                else
                                {
                                    _bnsGem = 15 + 10 * (wa - 1);
                                }
                            }
                            else _bnsGem = bonusGem[crrStage - 150];
                            GameManager.bonusStage[crrStage]++;
                        }
                        else
                        {
                            // Repeat clears pay half the table coin value, using integer division.
                            _bnsCoin = bonusCoin[crrStage] / 2;
                            if (crrStage < 150)
                            {
                                // Repeat example: index 9 gives 5 + 1 × 2 = 7 gems and index 12
                                // gives 3 + 2 = 5. Boss indices get a tenth of their table value.
                                int wa = crrStage / 10 + 1;
                                if (((crrStage + 1) % 10) == 0)
                                {
                                    _bnsGem = 5 + wa * 2;
                                }
                                else
                                {
                                    _bnsGem = 3 + wa;
                                }
                            }
                            else _bnsGem = bonusGem[crrStage - 150] / 10;
                        }
                     
                        GameManager.totalCoin += _bnsCoin;
                        GameManager.totalGem += _bnsGem;
                        textMeshCoin.text = _bnsCoin.ToString();
                        textMeshCoin.Commit();
                        textMeshCoinDrop.text = "(+" + GameManager.coinDrop.ToString() + ")";
                        textMeshCoinDrop.Commit();
                        textMeshGem.text = _bnsGem.ToString();
                        textMeshGem.Commit();
                        textMeshGemDrop.text = "(+" + GameManager.gemDrop.ToString() + ")";
                        textMeshGemDrop.Commit();
                        textMeshKill.text = countKillE.ToString();
                        textMeshKill.ToString();
                        if (GameManager.Tutorial == 1)
                        {
                            btnReplay.SetActive(false);
                            btnNext.SetActive(false);
                        }

            // X2 is offered only if either ad source has a rewarded video ready when the screen
            // opens.
            if ((AdsVideoController.rewardBasedVideo != null && AdsVideoController.rewardBasedVideo.IsLoaded()) || Advertisement.IsReady("rewardedVideo"))
            {
                _btnX2.SetActive(true);
            }
            else
            {
                _btnX2.SetActive(false);
            }
        }
        // Saves after the totals change, so the rewards from this screen persist.
        SaveGameController.SaveAllGame();

    }

    void OnclickReplay()
    {
        AudioController.Instance.SoundButtonAll();
        GameManager.stage = crrStage;
        SceneManager.LoadScene("LoadingGamePlay");
    }
    void OnclickNext()
    {
        AudioController.Instance.SoundButtonAll();
        // Advances to the next stage index through the gameplay loader.
        GameManager.stage = crrStage + 1;
        SceneManager.LoadScene("LoadingGamePlay");
    }
    public void OnclickX2()
    {
        AudioController.Instance.SoundButtonAll();
        AdsVideoController.ShowRewardedVideoDouble();
    }
    public void WatchSuccess()
    {
        // Adds the stored reward to the totals again, then doubles the shown figures. For example,
        // a 2000-coin reward ends with 4000 added in all and shows 4000. Hiding the button first
        // keeps it from being pressed again.
        _btnX2.SetActive(false);
        GameManager.totalCoin += _bnsCoin;
        GameManager.totalGem += _bnsGem;
        _bnsCoin = _bnsCoin * 2;
        _bnsGem = _bnsGem * 2;
        textMeshCoin.text = _bnsCoin.ToString();
        textMeshGem.text = _bnsGem.ToString();
    }

    void OnclickHome()
    {
        AudioController.Instance.SoundButtonAll();
        SceneManager.LoadScene("LoadingShop");
    }
}
