/*
 * Confirmation dialog for a language switch. ChangeLanguage applies lang to the localization
 * manager, stores it in GameManager, saves all game data and reloads the "LoadingShop" scene.
 * CancelChange only hides the dialog.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.SceneManagement;
public class DialogConfirmLanguage : MonoBehaviour
{
    public string lang;
    public void ChangeLanguage()
    {     
        LocalizationManager.CurrentLanguage = lang;
        gameObject.SetActive(false);
        GameManager._languageSave=lang;
        SaveGameController.SaveAllGame();
        SceneManager.LoadScene("LoadingShop");
    }

    public void CancelChange()
    {
        gameObject.SetActive(false);
    }
}
