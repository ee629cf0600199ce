using UnityEngine;

public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Public, so Unity serializes it and it can be assigned in the Inspector.
    /// </summary>
    public GameObject _target;
}
