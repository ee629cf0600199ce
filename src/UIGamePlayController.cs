using UnityEngine;

public class UIGamePlayController : MonoBehaviour
{
    public int countKillArena;
    public void Win() { }
    public void Lose() { }
    public void SetMoney(int moneyTeamA, int moneyTeamB) { }
    public void SetCombo(int comboTimes) { }
    public void SetClipSpecial() { }
    public void StartInstanceStage1() { }
    public void ShowJoytick() { }
}
