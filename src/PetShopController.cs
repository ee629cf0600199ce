/*
 * Moves a shop pet in two endless DOTween loops around the point object. UpDown bobs it vertically
 * and FlipMove paces it horizontally, each tween restarting its own method from OnComplete. Each
 * horizontal leg also picks a random sorting order for the child renderers, so the pet's draw
 * order can change between passes, and it turns the sprite toward the direction of travel.
 */
using DG.Tweening;
using UnityEngine;

public class PetShopController : MonoBehaviour
{
    /// <summary>
    /// Anchor for both loops: x is the middle of the pacing range and y the base of the bobbing.
    /// </summary>
    public GameObject point;
    /// <summary>
    /// 0 uses Renderer on every child and faces right with negative x scale; any other value reads
    /// the first child as MeshRenderer and mirrors the facing.
    /// </summary>
    public int type;
    public GameObject[] child;

    void Start()
    {
      
        UpDown();
        FlipMove();
       
    }

    void FlipMove()
    {
        // Random.Range with ints excludes the upper bound, so ran is 0 or 1: sorting order 16 or
        // 14 for this leg.
        int ran = Random.Range(0, 2);

        if (ran == 0)
        {
            for (int i = 0; i < child.Length; i++)
            {
                if (type == 0)
                {
                    child[i].GetComponent<Renderer>().sortingOrder = 16;
                }
                else
                {
                    if (i == 0)
                    {
                        child[i].GetComponent<MeshRenderer>().sortingOrder = 16;
                    }
                    else
                    {
                        child[i].GetComponent<Renderer>().sortingOrder = 16;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < child.Length; i++)
            {
                if (type == 0)
                {
                    child[i].GetComponent<Renderer>().sortingOrder = 14;
                }
                else
                {
                    if (i == 0)
                    {
                        child[i].GetComponent<MeshRenderer>().sortingOrder = 14;
                    }
                    else
                    {
                        child[i].GetComponent<Renderer>().sortingOrder = 14;
                    }
                }
            }
        }
        
        // Heads to the far side of point: with point at x=0 and the pet at -1 it tweens to 1 over
        // 3 seconds, then from 1 back to -1.
        if (transform.position.x < point.transform.position.x)
        {
            transform.DOMoveX(point.transform.position.x + 1, 3).SetEase(Ease.Linear).OnComplete(FlipMove);
            turnRight();
        }
        else
        {
          
            transform.DOMoveX(point.transform.position.x - 1, 3).SetEase(Ease.Linear).OnComplete(FlipMove);
            turnLeft();
          
        }
    }

    void UpDown()
    {
        // Each one-second leg targets a height 1.5–1.8 or 1.1–1.4 above point, picked again on
        // every pass.
        int ran = Random.Range(0, 2);
        if (ran == 0)
        {
            transform.DOMoveY(point.transform.position.y + Random.Range(1.5f, 1.8f), 1).SetEase(Ease.Linear).OnComplete(UpDown);
        }
        else
        {
            transform.DOMoveY(point.transform.position.y + Random.Range(1.1f, 1.4f), 1).SetEase(Ease.Linear).OnComplete(UpDown);
        }
       
    }

    void turnRight()
    {
        // Facing is set through the sign of the x scale, which also replaces any other scale on
        // this transform with 1.
        if (type == 0)
        {
             transform.localScale = new Vector3(-1, 1,1);
        }
       else
        {
             transform.localScale = new Vector3(1, 1,1);
        }
    }
    
    void turnLeft()
    {
        if (type == 0)
        {
            transform.localScale = new Vector3(1, 1,1);
        }
        else
        {
            transform.localScale = new Vector3(-1, 1,1);
        }
    }
}
