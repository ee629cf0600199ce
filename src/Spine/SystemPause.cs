/*
 * Drives a pause panel that pops the board in and keeps the sound and music off markers in step
 * with the GameManager flags. It also handles the continue, replay, menu and toggle buttons.
 * Continue shrinks the board, and then Finish restores normal time outside arena mode and destroys
 * the panel. The tweens run on unscaled time, so they play whatever Time.timeScale is.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Spine
    {
public class SystemPause : MonoBehaviour
{
    public int crStage;
    public GameObject board;
    public GameObject OFFSound, OFFMusic,_UIGamePlay;
    // Use this for initialization
    void Start()
    {
        board.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // SetUpdate(true) runs the tween on unscaled time, so it still animates when
        // Time.timeScale is zero.
        board.transform.DOScale(1, 0.25f).SetEase(Ease.Linear).SetUpdate(true);
        checkSoundandMusic();
    }

    void OnclickContinue()
    {
            AudioController.Instance.SoundButtonAll();
            _UIGamePlay.GetComponent<UIGamePlayController>().ShowJoytick();
        board.transform.DOScale(0, 0.25f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(Finish);
    }
    void OnclickReplay()
    {
        AudioController.Instance.SoundButtonAll();
        // In defense mode, replay goes back through the shop loader. Other modes reload the stage
        // stored in crStage.
        if (GameManager.isDefense)
        {
            SceneManager.LoadScene("LoadingShop");
        }
        else
        {
            GameManager.stage = crStage;
            SceneManager.LoadScene("LoadingGamePlay");
        }
    }

    void OnclickMenu()
    {
            AudioController.Instance.SoundButtonAll();
            SceneManager.LoadScene("LoadingShop");
    }

    void Finish()
    {
        if (!GameManager.isArena)
        {
            Time.timeScale = 1;
        }
        Destroy(this.gameObject);
    }

    void OnclickSound()
    {
        AudioController.Instance.SoundButtonAll();

        // A flag of 0 means off and shows the OFFSound marker, and each click flips the flag and
        // the marker together.
        if (GameManager.key_sound == 0)
        {
            GameManager.key_sound = 1;
            OFFSound.SetActive(false);
        }
        else
        {
            GameManager.key_sound = 0;
            OFFSound.SetActive(true);
        }

    }
    void OnclickMusic()
    {
        AudioController.Instance.SoundButtonAll();

        if (GameManager.key_music == 0)
        {
            GameManager.key_music = 1;
            OFFMusic.SetActive(false);
        }
        else
        {
            GameManager.key_music = 0;
            OFFMusic.SetActive(true);
        }

    }

     void checkSoundandMusic()
    {
        if (GameManager.key_sound == 0)
        {
            OFFSound.SetActive(true);

        }
        else
        {
            OFFSound.SetActive(false);
        }
        if (GameManager.key_music == 0)
        {
            OFFMusic.SetActive(true);

        }
        else
        {
            OFFMusic.SetActive(false);
        }
    }

}
    }
