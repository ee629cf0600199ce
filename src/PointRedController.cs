/*
 * Blinks a tk2d sprite while the object is enabled: fully visible for 0.5 s, then hidden for 0.25
 * s, repeating. NhapNhay and Alo start each other in turn. OnDisable cancels the pending Invoke
 * and stops the current coroutine, so the blinking does not resume on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointRedController : MonoBehaviour {
    IEnumerator coroutine;
    void OnEnable()
    {
        coroutine = NhapNhay();
        StartCoroutine(coroutine);
    }

    IEnumerator NhapNhay()
    {
        gameObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
        Invoke("Alo", 0.25f);
    }

    void Alo()
    {
        coroutine = NhapNhay();
        StartCoroutine(coroutine);
    }

    void OnDisable()
    {
        CancelInvoke("Alo");
        StopCoroutine(coroutine);
    }
}
