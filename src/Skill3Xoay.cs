using UnityEngine;

public class Skill3Xoay : MonoBehaviour
{
    public int indexXoay;
}
