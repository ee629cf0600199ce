/*
 * Sets the frame rate and grants the pay-version pet. It shows the login dialog to users who are
 * not logged in. Logged-in users instead see a login button only when no user id is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public GameObject taptostart;
    public GameObject _dialogLogin;
    public GameObject btnLogin;
    void Start()
    {
        Application.targetFrameRate = 60;
        // The grant applies only while that pet's level is below 1, so later visits leave it
        // alone.
        if (GameManager.isPayVersion && GameManager.levelPet[2] < 1)
        {
            GameManager.levelPet[2] = 1;
            GameManager.idPet = 2;
        }
        if (GameManager.isLogin == 0)
        {
            _dialogLogin.SetActive(true);
        }
        else
        {
            if (GameManager.userID == string.Empty)
            {
                // A guest login sets isLogin without a user id, so such players still get a button
                // to sign in to an account.
                btnLogin.SetActive(true);
            }
            else
            {
                btnLogin.SetActive(false);
            }
            _dialogLogin.SetActive(false);
        }
        
    }


    void ClickLoginOpen()
    {
        _dialogLogin.SetActive(true);
    }

    void OnclickPlay()
    {
        AudioController.Instance.SoundButtonAll();
        // Plays the shared button sound before switching to the LoadingShop scene.
        SceneManager.LoadScene("LoadingShop");

    }

    

}
