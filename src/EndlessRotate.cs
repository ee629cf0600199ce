/*
 * Spins the object clockwise around z forever, making one full linear turn every 3 seconds through
 * DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class EndlessRotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.DORotate(new Vector3(0f, 0f, -360f), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }
}
