/*
 * Plays a fixed loading animation, then loads the scene chosen by typeOfLoading: 0 loads Shop, 1
 * saves and loads GamePlay, 2 loads GameDefense, and any other value stays put. Start resets the
 * time scale so the coroutine's WaitForSeconds can advance even if an earlier scene was paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingController : MonoBehaviour {
    public tk2dClippedSprite clipBar;
    float stepPercent;
    public int typeOfLoading;
    public Transform Player;
    // Use this for initialization
    void Start () {
        GameManager.isMSGamePlay = false;
        Time.timeScale = 1f;
        // Sixty steps of 1.665/100 move the clip rect's x by about 0.999 in all.
        stepPercent = 1.665f;
        StartCoroutine(EndLoading());
    }

    IEnumerator EndLoading()
    {
        for (int i = 0; i < 60; i++)
        {
            // The whole sequence takes at least 60 × 0.02 = 1.2 s, plus 0.5 s before the scene
            // load.
            yield return new WaitForSeconds(0.02f);
            clipBar.ClipRect = new Rect(clipBar.ClipRect.x + stepPercent / 100, 0f, 1f, 1f);
            // The player's x runs linearly from -4.1 at i 0 to -4.1 + 1.665 × 59 × 8.3 / 100 ≈
            // 4.05 at i 59, in step with the bar.
            Player.position = new Vector3(-4.1f + stepPercent * i * 8.3f / 100, Player.position.y, 0f);
        }
        yield return new WaitForSeconds(0.5f);
        if (typeOfLoading == 0)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Shop");
        }
        else if(typeOfLoading == 1)
        {
            SaveGameController.SaveAllGame();
            UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlay");
        }
        else if(typeOfLoading == 2)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("GameDefense");
        }
    }
}
