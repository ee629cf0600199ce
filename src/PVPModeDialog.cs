/*
 * Arena entry dialog that charges either coins or gems, sets ArenaController.modePlay and loads
 * the "GamePlayArena" scene. A player without a name gets the name-entry panel instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PVPModeDialog : MonoBehaviour
{
    public SelectMapController _selectMapController;
    public GameObject _EnterName;
    
    private void CloseDialog()
    {
        gameObject.SetActive(false);
    }

    void ChoiceModeCoin()
    {
        // A null or empty name opens _EnterName and charges nothing.
        if (GameManager.userName != null && GameManager.userName != string.Empty)
        {
            // Costs 10000 coins; with 12000 the player keeps 2000 and enters in mode 0. Too few
            // coins only recolors the coin text.
            if (GameManager.totalCoin >= 10000)
            {
                GameManager.totalCoin -= 10000;
                ArenaController.modePlay = 0;
                SceneManager.LoadScene("GamePlayArena");
            }
            else
            {
                _selectMapController.ChangeColortextCoin();
            }
        }
        else
        {
            _EnterName.SetActive(true);
        }
    }

    void ChoiceModeGem()
    {
        if (GameManager.userName != null && GameManager.userName != string.Empty)
        {
            // Costs 30 gems for mode 1; too few gems recolors the gem text and leaves the scene
            // unchanged.
            if (GameManager.totalGem >= 30)
            {
                GameManager.totalGem -= 30;
                ArenaController.modePlay = 1;
                SceneManager.LoadScene("GamePlayArena");
            }
            else
            {
                _selectMapController.ChangeColortextGem();
            }
        }
        else
        {
            _EnterName.SetActive(true);
        }
        
    }

    void Update()
    {
        
    }
}
