/*
 * A language picker: each Select method stores the name of one SystemLanguage value on the
 * DialogConfirmLanguage component of dialogConfirm, shows that confirmation dialog, then hides
 * this picker. The picker applies nothing itself; it only passes the choice along as a string, so
 * what happens next is up to the confirmation dialog.
 */
using UnityEngine;
using System.Xml.Serialization;
using TMPro;

public class LanguageDialogController : MonoBehaviour
{
    /// <summary>
    /// Must carry a DialogConfirmLanguage component, because every Select method reads it from
    /// here.
    /// </summary>
    public GameObject dialogConfirm;

    public void SelectEnglish()
    {
        // Enum ToString yields the member name, so lang becomes "English"; for Chinese it is
        // "Chinese", not a simplified or traditional variant.
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.English.ToString();
        dialogConfirm.SetActive(true);
        // lang is written and the confirmation shown before the picker hides itself, so the choice
        // is set by the time it appears.
        CloseDialog();
    }

    public void SelectEspanol()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Spanish.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }

    public void SelectPortuge()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Portuguese.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }

    public void SelectChinese()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Chinese.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }

    public void SelectIndonesia()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Indonesian.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }

    public void SelectThaiLand()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Thai.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }

    public void SelectVietNam()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Vietnamese.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }

    public void SelectKorean()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Korean.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }

    public void SelectJapan()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Japanese.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }

    public void SelectRusian()
    {
        dialogConfirm.GetComponent<DialogConfirmLanguage>().lang = SystemLanguage.Russian.ToString();
        dialogConfirm.SetActive(true);
        CloseDialog();
    }
    /// <summary>
    /// Only hides this picker's own GameObject, leaving dialogConfirm as it is.
    /// </summary>
    public void CloseDialog()
    {
        gameObject.SetActive(false);
    }
}
