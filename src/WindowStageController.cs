/*
 * At start, sets idMap on each stage in this window to the window's idWindow.
 */
using UnityEngine;

public class WindowStageController : MonoBehaviour
{
    public int idWindow;
    public StageController[] stages;

    void Start()
    {
        for (int i = 0; i < stages.Length; i++)
        {
            stages[i].idMap = idWindow;
        }
    }
}
