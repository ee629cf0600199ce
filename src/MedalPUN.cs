/*
 * Collectible pickup whose behaviour depends on type. Type 2 tweens to the object tagged
 * pointDiamond, then adds diamonds scaled by countWave and destroys itself. Other types find the
 * Player-tagged object and bounce up to three times on platforms. After that, types 0 and 3 jump
 * toward the player and the rest show Eff. Types 0 and 3 home in on the player once isComplete is
 * set, either by the 4.5-second timer or when the jump ends. Other non-2 types move toward the
 * player only while GameManager.isStop is true.
 */
using UnityEngine;
using DG.Tweening;

public class MedalPUN : Photon.MonoBehaviour
{
    public int type;
    bool isComplete = false;
    public int countWave;
    int count;

    GameObject _Player;

    public GameObject Eff;

    public int numberCoin;
    float numberscale;
    int random;
    /// <summary>
    /// Write-only; lets the code that spawns this pickup assign its network view ID.
    /// </summary>
    public int ViewID
    {
        set
        {
            photonView.viewID = value;
        }
    }

    void Start()
    {
        if (type != 2)
        {
            _Player = GameObject.FindGameObjectWithTag("Player");
            Invoke("completeWay2", 4.5f);
            // Larger coin counts give a bigger pickup: numberCoin 300 gives scale 1.0.
            numberscale = 0.7f + 0.001f * numberCoin;
            if (type == 0)
            {
                transform.localScale = new Vector3(numberscale, numberscale, numberscale);
            }
            
            // The integer overload of Range excludes its upper bound, so this is 0 or 1 and fixes
            // the bounce side for the pickup's whole life.
            random = Random.Range(0, 2);
        }
        else
        {
            _Player = GameObject.FindGameObjectWithTag("pointDiamond");
        }
    }

    private void Update()
    {
        if (type != 2)
        {
            if (type == 0 || type == 3)
            {
                if (isComplete)
                {
                    // The vertical offset is re-rolled every frame, and the speed is 8 units per
                    // second.
                    transform.position = Vector3.MoveTowards(transform.position, _Player.transform.position + new Vector3(0, Random.Range(0.3f, 0.6f)), 8 * Time.deltaTime);
                }
            }
            else if(GameManager.isStop)
            {
                transform.position = Vector3.MoveTowards(transform.position, _Player.transform.position + new Vector3(0, Random.Range(0.3f, 0.6f)), 8 * Time.deltaTime);
            }
            // Keeps non-type-2 pickups between x -12 and 18.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, -12, 18), transform.position.y, transform.position.z);
        }
        else
        {
            if (!isComplete)
            {
                transform.DOLocalMove(_Player.transform.position, 8).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(AddDiamond);
                // Set right after the tween starts, so the tween is started only once.
                isComplete = true;
            }
        }
    }

    void AddDiamond()
    {
        // Tiered reward: for example, countWave 250 is under 500 and adds 8.
        if (countWave < 10)
        {
            GameManager.totalDiamond++;
        }
        else
        {
            if(countWave < 50)
            {
                GameManager.totalDiamond += 2;
            }
            else
            {
                if (countWave < 200)
                {
                    GameManager.totalDiamond += 4;
                }
                else
                {
                    if (countWave < 500)
                    {
                        GameManager.totalDiamond += 8;
                    }
                    else
                    {
                        if (countWave < 1000)
                        {
                            GameManager.totalDiamond += 15;
                        }
                        else
                        {
                            if (countWave < 3000)
                            {
                                GameManager.totalDiamond += 30;
                            }
                            else
                            {
                                if (countWave < 5000)
                                {
                                    GameManager.totalDiamond += 50;
                                }
                                else
                                {
                                    GameManager.totalDiamond += 80;
                                }
                            }
                        }
                    }
                }
            }
        }
        Destroy(gameObject);      
    }

    void OnCollisionEnter2D(Collision2D target)
    {
        if(type != 2)
        {
            if (count < 3)
            {
                if (target.gameObject.CompareTag("Platform"))
                {
                    transform.parent = target.transform;
                    // Bounces only when a platform lies just below; any Platform contact still
                    // reparents the pickup, but count rises only on a bounce.
                    if (Physics2D.BoxCast(transform.position, new Vector2(0.3f, 0.1f), 0, Vector2.down, 0.3f, 1 << LayerMask.NameToLayer("Platform")).collider != null)
                    {
                        if (random == 0)
                        {
                            // Applies a force of 240 to 280 along a mostly upward vector tilted
                            // right; the else branch tilts it left.
                            GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(0.1f, 0.35f), 1) * Random.Range(240, 280));
                        }
                        else
                        {
                            GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.35f, -0.1f), 1) * Random.Range(240, 280));
                        }
                        count++;
                    }
                }
            }
            else
            {
                // After three bounces the pickup becomes a trigger with no gravity, so it gets no
                // more collision events and is moved only by the tween or by Update.
                GetComponent<BoxCollider2D>().isTrigger = true;
                GetComponent<Rigidbody2D>().gravityScale = 0;
                if (type == 0 || type == 3)
                {
                    // Jumps to a point near the player with height 5, in a single hop lasting 0.8
                    // to 2 seconds.
                    transform.DOJump(_Player.transform.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(0f, 0.7f), 0), 5, 1, Random.Range(0.8f, 2f)).SetEase(Ease.Linear).OnComplete(completeWay);
                    
                }
                else
                {
                    Eff.SetActive(true);
                }
            }
        }
    }

    private void completeWay2()
    {
        GetComponent<BoxCollider2D>().isTrigger = true;
        isComplete = true;
    }

    private void completeWay()
    {
        isComplete = true;
    }
}
