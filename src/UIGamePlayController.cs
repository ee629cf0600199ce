/*
 * Runs a gameplay scene. Awake resets the shared GameManager state, and Start begins the spawn
 * loop unless the scene is an arena. SpawnEnemies then re-invokes itself, creating enemies in
 * waves and counting kills through their EnemyKilled event. Whichever of Win or Lose comes first
 * sets isEnd, which halts spawning, halves the time scale and, after a delay, shows the result
 * popup under pointMid. The class also updates the money, combo and special-gauge displays.
 */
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
    int countWave = -1;
    int countEnemyOfTurn, maxWave;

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
        // AllEnemy and AllColumn are static and outlive scenes; emptying them here drops what the
        // previous scene left, and the wave check in SpawnEnemies waits for AllEnemy to be empty.
        GameManager.AllEnemy.Clear();
        GameManager.AllColumn.Clear();
    }

    void Start()
    {
        if (!GameManager.isArena)
        {
            StartInstanceStage1();
        }
    }

    public void Win()
    {
        if (!isEnd)
        {
            isEnd = true;
            GameManager.isStop = true;
            Time.timeScale = 0.5f;
            // Outside the arena, clearing the highest unlocked stage (stage equal to key_stage)
            // unlocks the next one, stopping at 150; replaying an earlier stage unlocks nothing.
            if (!GameManager.isArena && GameManager.stage == GameManager.key_stage && GameManager.stage < 150)
            {
                GameManager.key_stage++;
            }
            StartCoroutine(AfterWin());
        }
    }

    IEnumerator AfterWin()
    {
        // WaitForSeconds counts scaled time, so at the 0.5 time scale set in Win or Lose this
        // lasts about 4 real seconds.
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
            // countWave starts at -1 and is 0 during the first wave, so adding 1 reports waves
            // counted from 1.
            stL.GetComponent<SystemLoseGameDefense>().Wave = countWave + 1;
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
        // A time scale of 0 also stalls the spawn loop, because Invoke delays run on scaled time.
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
        // ExpSpecial is capped at 100 and the rect is slid left by the missing part: 40 gives x =
        // -0.6, so only the first 40 percent of the sprite lies inside the rect.
        clipSpecial.ClipRect = new Rect(Mathf.Min(GameManager.ExpSpecial, 100) / 100f - 1, 0, 1, 1);
    }

    // the enemies come in: a stage's waves of its map's enemies then the map's boss, a boss stage's boss, the black
    // hole's waves without end, or the defense's waves from both sides
    public void StartInstanceStage1()
    {
        Invoke("SpawnEnemies", 1f);
    }

    void SpawnEnemies()
    {
        // Returning without calling Invoke ends the loop once Win or Lose has run.
        if (isEnd)
        {
            return;
        }
        // from both sides of the tower, or from the player's right
        float x = GameManager.isDefense ? (countEnemyOfTurn % 2 == 0 ? -12 : 18) : GameObject.FindGameObjectWithTag("Player").transform.position.x + 10;
        // A new wave begins only after its whole quota has spawned and AllEnemy is empty. On the
        // first call both counters are 0, so wave 0 starts at once.
        if (countEnemyOfTurn >= maxWave && GameManager.AllEnemy.Count == 0)
        {
            countWave++;
            countEnemyOfTurn = 0;
            // The quota for defense is 12 plus half the wave index, truncated (wave 0 gives 12,
            // wave 3 gives 13); other modes get 3 plus the index (3, 4, 5).
            maxWave = GameManager.isDefense ? (int)(12 + 0.5f * countWave) : 3 + countWave;
            if (GameManager.isDefense)
            {
                GameObject newWave = Instantiate(Resources.Load("NewWave")) as GameObject;
                newWave.GetComponent<NewWave>().numberWave = countWave + 1;
                newWave.transform.parent = pointMid;
                newWave.transform.localPosition = Vector3.zero;
            }
            else if (GameManager.stage < 165 && (GameManager.stage >= 150 || countWave == 3))
            {
                // Stages 150 to 164 spawn boss 31 + (stage - 150) on wave 0, and other stages
                // below 165 spawn boss 31 + stage / 10 on wave 3 (stage 42 spawns enemy 35 after
                // waves of 3, 4 and 5). Returning skips the re-invoke, so the boss is the last
                // spawn.
                InstanceEnemy(31 + (GameManager.stage >= 150 ? GameManager.stage - 150 : GameManager.stage / 10), x);
                return;
            }
        }
        if (countEnemyOfTurn < maxWave)
        {
            if (GameManager.isDefense)
            {
                // Defense enemies come from prefabs 0 to 9 and get 1.2 and 0.6 times the wave
                // number, plus the number itself: in wave 2 that is 2.4, 1.2 and 2.
                InstanceEnemy(Random.Range(0, 10), x).SetDataDefense(1.2f * (countWave + 1), 0.60f * (countWave + 1), countWave + 1);
            }
            else if (GameManager.stage == 165)
            {
                // Stage 165 draws from prefabs 0 to 24 with the same scaling, and the boss
                // condition never holds for it.
                InstanceEnemy(Random.Range(0, 25), x).SetDataEndless(1.2f * (countWave + 1), 0.60f * (countWave + 1), countWave + 1);
            }
            else
            {
                // Other stages draw from ten consecutive prefabs starting at stage / 10, so stage
                // 42 picks from 4 to 13.
                InstanceEnemy(GameManager.stage / 10 + Random.Range(0, 10), x);
            }
            countEnemyOfTurn++;
        }
        // This runs whether or not anything spawned, so after a quota is filled the loop keeps
        // checking every 0.5 to 1.5 s until the field clears.
        Invoke("SpawnEnemies", Random.Range(0.5f, 1.5f));
    }

    EnemyController InstanceEnemy(int idEnemy, float x)
    {
        GameObject enemy = Instantiate(Resources.Load("Enemy/" + idEnemy), new Vector3(x, -2.05f, 0), Quaternion.identity) as GameObject;
        enemy.GetComponent<EnemyController>().EnemyKilled += OnDeath;
        GameManager.AllEnemy.Add(enemy);
        return enemy.GetComponent<EnemyController>();
    }

    void OnDeath(object sender, System.EventArgs e)
    {
        // countKillArena is handed to the win and lose popups as the kill count.
        countKillArena++;
        GameManager.countEnemy++;
    }
}
