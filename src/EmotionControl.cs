/*
 * Slides one emotion icon between a hidden spot and its slot in an 8-column grid, and turns a tap
 * into ArenaController.MakeEmo with a 1-based index.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EmotionControl : MonoBehaviour {
    public int indexEmo;
    public ArenaController arena;

    private DG.Tweening.Tween _moveEmo;

    public void ShowEmotion()
    {
        // Completing a running tween jumps it to its end, so two moves never fight over the
        // transform.
        if (_moveEmo != null) _moveEmo.Complete();

        // Column = indexEmo % 8 and row = indexEmo / 8, spaced 0.4 apart. Example: index 10 →
        // column 2, row 1 → (-0.48, -1.02). SetSpeedBased turns 5 into a speed in units per
        // second.
        _moveEmo = transform.DOLocalMove(new Vector3((indexEmo % 8) * 0.4f - 1.28f, -(indexEmo / 8) * 0.4f - 0.62f, 0), 5).SetSpeedBased(true);
    }

    public void HideEmotion()
    {
        if (_moveEmo != null) _moveEmo.Complete();

        _moveEmo = transform.DOLocalMove(new Vector3(-1.3f, 0, 0), 5).SetSpeedBased(true);
    }

    public void MakeEmo()
    {
        arena.MakeEmo(indexEmo + 1);
    }
}
