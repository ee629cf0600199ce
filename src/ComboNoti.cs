/*
 * Shows a multi-kill banner. SetNewCombo picks the sprite and sound for 2, 3, 4 or more kills,
 * makes the icon opaque and starts a DOTween fade. The fade begins after 1.5 s and lasts 0.5 s,
 * and then DisableNoti hides the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComboNoti : MonoBehaviour {

    public tk2dSprite _icon;

    public void SetNewCombo(int comboTimes)
    {
        // A count of 1 or less shows nothing.
        if(comboTimes > 1)
        {
            // Alpha is reset because the last fade left it at 0.
            _icon.color = new Color(1, 1, 1, 1);
            if (comboTimes == 2)
            {
                gameObject.SetActive(true);
                _icon.SetSprite("Double_kill");
                AudioController.Instance.SoundDoubleKill();
                _icon.DOColor(new Color(1, 1, 1, 0), 0.5f).SetDelay(1.5f).OnComplete(DisableNoti);
            }
            else if (comboTimes == 3)
            {
                gameObject.SetActive(true);
                _icon.SetSprite("Triple_kill");
                AudioController.Instance.SoundTripleKill();
                _icon.DOColor(new Color(1, 1, 1, 0), 0.5f).SetDelay(1.5f).OnComplete(DisableNoti);
            }
            else if (comboTimes == 4)
            {
                gameObject.SetActive(true);
                _icon.SetSprite("Ultra_kill");
                AudioController.Instance.SoundUltraKill();
                _icon.DOColor(new Color(1, 1, 1, 0), 0.5f).SetDelay(1.5f).OnComplete(DisableNoti);
            }
            else if(comboTimes > 4)
            {
                gameObject.SetActive(true);
                _icon.SetSprite("Penta_kill");
                AudioController.Instance.SoundPentaKill();
                _icon.DOColor(new Color(1, 1, 1, 0), 0.5f).SetDelay(1.5f).OnComplete(DisableNoti);
            }
        }
    }

    void DisableNoti()
    {
        gameObject.SetActive(false);
    }
}
