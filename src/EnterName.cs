/*
 * Checks a typed character name before storing it in GameManager.userName and hiding the panel. A
 * length outside 4–14, or any of the listed symbols, shows an error popup instead.
 */
using TMPro;
using UnityEngine;

public class EnterName : MonoBehaviour
{
    public TMP_InputField _txtEnterName;

    /// <summary>
    /// Symbols that are refused; letters, digits and spaces are not in the list and pass.
    /// </summary>
    private char[] delimiters = new char[]
    {
        '[', ']', '{', '}', '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '-', '+', '_', '=', '<', '>', '?', '`', '~', ':', ';', ',', '.', '/', '|', '"', '\'', '\\'
    };
    public void EnteredName()
    {
        // Example: "abc" (3) is refused and "abcd" (4) is accepted. The popup's Ok action and
        // dismiss listener do nothing, so the panel stays open for another try.
        if (_txtEnterName.text.Length < 4)
        {
            MNPopup p = new MNPopup("Name Error!", "Character name must be between 4-14 characters!");
            p.AddAction("Ok", delegate ()
            {
                return;
            });
            p.AddDismissListener(delegate ()
            {
                return;
            });
            p.Show();
        }
        else if (_txtEnterName.text.Length > 14)
        {
            MNPopup p = new MNPopup("Name Error!", "Character name must be between 4-14 characters!");
            p.AddAction("Ok", delegate ()
            {
                return;
            });
            p.AddDismissListener(delegate ()
            {
                return;
            });
            p.Show();
        }
        else
        {
            bool isHaveSpecialChara = false;

            // IndexOfAny returns -1 when none of the symbols is present.
            if (_txtEnterName.text.IndexOfAny(delimiters) >= 0)
                isHaveSpecialChara = true;

            if (isHaveSpecialChara)
            {
                MNPopup p = new MNPopup("Name Error!", "Character name can not contain symbols!");
                p.AddAction("Ok", delegate ()
                {
                    return;
                });
                p.AddDismissListener(delegate ()
                {
                    return;
                });
                p.Show();
            }
            else
            {
                GameManager.userName = _txtEnterName.text;
                gameObject.SetActive(false);
            }
        }
    }
}
