/*
 * Displays a killer's and a victim's name in two Text fields; a caller fills them in with
 * SettingLayerKill, which colours each name by team, and the object destroys itself three seconds
 * after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayerKill : MonoBehaviour
{
    public Text txtKiller, txtVictim;

    // Start is called before the first frame update
    void Start()
    {
        // The three-second timer counts from Start, not from when SettingLayerKill is called.
        Destroy(gameObject, 3f);
    }

    public void SettingLayerKill(string nameKiller, int teamKiller,
        string nameVictim, int teamVictim)
    {
        txtKiller.text = nameKiller;
        txtVictim.text = nameVictim;

        // Team 0 gets the blue colour; any other team number, including negative ones, gets pink.
        if (teamKiller == 0)
        {
            txtKiller.color = new Color(0, 202 / 255f, 1f, 1f);
        }
        else
        {
            txtKiller.color = new Color(1f, 0, 121 / 255f, 1f);
        }

        if (teamVictim == 0)
        {
            txtVictim.color = new Color(0, 202 / 255f, 1f, 1f);
        }
        else
        {
            txtVictim.color = new Color(1f, 0, 121 / 255f, 1f);
        }
    }
}
