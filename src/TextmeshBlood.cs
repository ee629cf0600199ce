using UnityEngine;

public class TextmeshBlood : MonoBehaviour
{
    public int blood;
}
