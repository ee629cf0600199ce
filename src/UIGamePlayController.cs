using System.Collections;
using UnityEngine;

public class UIGamePlayController : MonoBehaviour
{
    public int countKillArena;
    public GameObject joystick;
    public Transform pointMid;
    public tk2dTextMesh textMeshMoneyA, textMeshMoneyB;
    public tk2dClippedSprite clipSpecial;
    public ComboNoti comboNoti;
    bool isEnd;

    void Awake()
    {
        // the defense scene is the one with the tower
        GameManager.isDefense = FindObjectOfType<MyTowerController>() != null;
        GameManager.isMSGamePlay = true;
        GameManager.isStop = false;
        GameManager.coinDrop = 0;
        GameManager.gemDrop = 0;
        GameManager.medalDrop = 0;
        GameManager.totalDiamond = 0;
        GameManager.AllEnemy.Clear();
        GameManager.AllColumn.Clear();
    }

    public void Win()
    {
        if (!isEnd)
        {
            isEnd = true;
            GameManager.isStop = true;
            Time.timeScale = 0.5f;
            if (!GameManager.isArena && GameManager.stage == GameManager.key_stage && GameManager.stage < 150)
            {
                GameManager.key_stage++;
            }
            StartCoroutine(AfterWin());
        }
    }

    IEnumerator AfterWin()
    {
        yield return new WaitForSeconds(2f);
        AudioController.Instance.SoundWin();
        joystick.SetActive(false);
        GameObject stWin = Instantiate(Resources.Load("UIGamePlay/SystemWin")) as GameObject;
        stWin.GetComponent<SystemWinController>().crrStage = GameManager.stage;
        stWin.GetComponent<SystemWinController>().countKillE = countKillArena;
        stWin.GetComponent<SystemWinController>().coinPVP = ArenaController.coinBonus;
        stWin.GetComponent<SystemWinController>().gemPVP = ArenaController.gemBonus;
        stWin.transform.parent = pointMid;
        stWin.transform.localPosition = Vector3.zero;
    }

    public void Lose()
    {
        if (!isEnd)
        {
            isEnd = true;
            GameManager.isStop = true;
            Time.timeScale = 0.5f;
            StartCoroutine(AfterLose());
        }
    }

    IEnumerator AfterLose()
    {
        yield return new WaitForSeconds(2f);
        AudioController.Instance.SoundLose();
        joystick.SetActive(false);
        GameObject stL;
        if (GameManager.isDefense)
        {
            stL = Instantiate(Resources.Load("UIGamePlay/SystemLoseGameDefense")) as GameObject;
        }
        else
        {
            stL = Instantiate(Resources.Load("UIGamePlay/SystemLose")) as GameObject;
            stL.GetComponent<SystemLoseController>().crrStage = GameManager.stage;
            stL.GetComponent<SystemLoseController>().countKillE = countKillArena;
        }
        stL.transform.parent = pointMid;
        stL.transform.localPosition = Vector3.zero;
    }

    void OnclickPause()
    {
        AudioController.Instance.SoundButtonAll();
        joystick.SetActive(false);
        GameObject stP = Instantiate(Resources.Load("UIGamePlay/SystemPause")) as GameObject;
        stP.GetComponent<Spine.SystemPause>()._UIGamePlay = gameObject;
        stP.GetComponent<Spine.SystemPause>().crStage = GameManager.stage;
        stP.transform.parent = pointMid;
        stP.transform.localPosition = Vector3.zero;
        Time.timeScale = 0;
    }

    public void ShowJoytick()
    {
        joystick.SetActive(true);
    }

    public void SetMoney(int moneyTeamA, int moneyTeamB)
    {
        textMeshMoneyA.text = moneyTeamA.ToString();
        textMeshMoneyA.Commit();
        textMeshMoneyB.text = moneyTeamB.ToString();
        textMeshMoneyB.Commit();
    }

    public void SetCombo(int comboTimes)
    {
        comboNoti.SetNewCombo(comboTimes);
    }

    // the zodiac gauge, full at 100
    public void SetClipSpecial()
    {
        clipSpecial.ClipRect = new Rect(Mathf.Min(GameManager.ExpSpecial, 100) / 100f - 1, 0, 1, 1);
    }

    // after the tutorial's first skill: the first enemies of stage 1 come in
    public void StartInstanceStage1()
    {
        for (int i = 0; i < 2; i++)
        {
            GameObject enemy = Instantiate(Resources.Load("Enemy/0"), new Vector3(6 + 2 * i, 0, 0), Quaternion.identity) as GameObject;
            GameManager.AllEnemy.Add(enemy);
        }
    }
}
