/*
 * Moves the object on an outward spiral around its start position. The angle grows at freq radians
 * per second, and the radius grows by freq/10 units per second.
 */
using UnityEngine;

public class TestLocal : MonoBehaviour
{
	float unit;
	float x;
    float y;

public float freq = 5;

 
    Vector3 initPos;

    void Start()
    {
        initPos = transform.position;
        x = transform.position.x;
        y = transform.position.y;
    }

	void Update()
	{
        x = unit * Mathf.Cos(Time.time* freq);
        y = unit * Mathf.Sin(Time.time * freq );
        transform.position = initPos + new Vector3(x, y);
        // With freq 5, the radius reaches 1 unit after 2 seconds.
        unit += freq / 10f* Time.deltaTime;
	}
}
