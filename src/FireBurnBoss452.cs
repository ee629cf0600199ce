/*
 * Creates a burning patch that lasts 8 seconds. Once per second, it calls FireBurn on the
 * Player-tagged object if that object is within 1.1 units on x.
 */
using UnityEngine;

public class FireBurnBoss452 : MonoBehaviour {
    GameObject _target;
    float curTime;
    // Use this for initialization
    void Start () {
        _target = GameObject.FindGameObjectWithTag("Player");
        Destroy(gameObject, 8f);
	}
	
	// Update is called once per frame
	void Update () {
        curTime += Time.deltaTime;
        if(curTime >= 1f)
        {
            if(_target != null)
            {
                float distance = Mathf.Abs(transform.position.x - _target.transform.position.x);
                if(distance <= 1.1f)
                {
                    _target.GetComponent<PlayerController>().FireBurn();
                }
            }
            // Resetting to zero drops any overshoot past 1 s, so checks are spaced at least a
            // second apart.
            curTime = 0;
        }
	}
}
