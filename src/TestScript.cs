/*
 * On each left click, counts two UI Text fields up from 0 to a random whole number over three
 * seconds at linear speed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
    public Text txt1;
    public Text txt2;

    private void SetText(Text text, int start, int end)
    {
        DOTween.To(value =>
        {
            text.text = (int)value + string.Empty;
        }, start, end, 3).SetEase(Ease.Linear);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Random.Range with int arguments excludes its upper bound, so targets run from 1000
            // to 9998.
            SetText(txt1, 0, Random.Range(1000, 9999));
            SetText(txt2, 0, Random.Range(1000, 9999));
        }
    }
}
