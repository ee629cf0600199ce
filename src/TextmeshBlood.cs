/*
 * A floating damage number: it shows blood, rises 1 unit over 0.6 s and is destroyed after 0.8 s.
 */
using UnityEngine;
using DG.Tweening;

public class TextmeshBlood : MonoBehaviour
{
    public int blood;
    public tk2dTextMesh textMesh;

    void Start()
    {
        textMesh.text = blood.ToString();
        textMesh.Commit();
        transform.DOMoveY(transform.position.y + 1f, 0.6f).SetEase(Ease.Linear);
        Destroy(gameObject, 0.8f);
    }
}
