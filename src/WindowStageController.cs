using UnityEngine;

public class WindowStageController : MonoBehaviour
{
    public int idWindow;
}
