/*
 * Touch handler for the attack and gun buttons that forwards presses to the arena, multiplayer
 * defense or single-player controller according to GameManager's mode flags. typeOFBtn chooses the
 * role, 0 for attack and 1 for gun, and also which layer Update raycasts against. When
 * GameManager.idGun is 5, Update tracks whether the pointer is over a collider on that layer, and
 * the gun button fires only then. Otherwise, a press that misses the gun button calls Gun6 on the
 * player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using HedgehogTeam.EasyTouch;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Spine
{
public class BtnAttackController : MonoBehaviour {
    public PlayerController Player;
    public PlayerArena playerArena;
    public DefensePUN defensePUN;
    public int typeOFBtn;
    private RaycastHit hit;
    private GameObject _target;
    string[] nameLayer = new string[] { "BtnAtk", "BtnGun" };

    void OnEnable()
    {
        // The handler is attached only while enabled, so inactive buttons ignore touches and
        // nothing stays subscribed after disable.
        EasyTouch.On_TouchDown += BtnAttack;
    }
    

    void OnDisable()
    {
        EasyTouch.On_TouchDown -= BtnAttack;
    }

    void Update()
    {
        if (GameManager.idGun == 5)
        {
            // Uses Input.mousePosition and 3D physics, separately from the gesture picking in
            // BtnAttack.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer(nameLayer[typeOFBtn])))
            {
                _target = hit.collider.gameObject;
            }
            else
            {
                _target = null;
            }
        }
    }

    private void BtnAttack(Gesture gesture)
    {
        // Values of typeOFBtn other than 0 and 1 match no case, so their touches do nothing.
        switch (typeOFBtn)
        {
            case 0:
                // Fires only when the touch picked this button itself; arena mode takes precedence
                // over multiplayer, and single player comes last.
                if (gesture.pickedObject != null && gesture.pickedObject == this.gameObject)
                {
                    if (GameManager.isArena)
                    {
                        playerArena.OnclickAttack();
                    }
                    else if(GameManager.isDefenseMultiplayer)
                    {
                        // The null check lets the attack button work in scenes without a
                        // multiplayer controller.
                        if (defensePUN != null)
                        {
                            defensePUN.OnPlayerAttack();
                        }
                    }
                    else
                    {
                        if (Player != null)
                        {
                            Player.OnclickAttack();
                        }
                    }
                }
                break;

        

            case 1:
                if (GameManager.idGun == 5)
                {
                        // Needs both this button picked by the touch and a pointer hit recorded by
                        // Update.
                        if (gesture.pickedObject != null && gesture.pickedObject == this.gameObject && _target != null)
                        {
                            if (GameManager.isArena)
                            {
                                playerArena.OnclickGun();
                            }
                            else if (GameManager.isDefenseMultiplayer)
                            {
                                if (defensePUN != null)
                                {
                                    defensePUN.OnPlayerGun();
                                }
                            }
                            else
                            {
                                    if (Player != null)
                                {
                                    Player.OnclickGun();
                                }
                            }
                    }
                }
                else
                {
                    if (gesture.pickedObject != null && gesture.pickedObject == this.gameObject)
                    {
                        if (GameManager.isArena)
                        {
                            playerArena.OnclickGun();
                        }
                        else if (GameManager.isDefenseMultiplayer)
                        {
                            defensePUN.OnPlayerGun();
                        }
                        else
                        {
                            if (Player != null)
                            {
                                Player.OnclickGun();
                            }
                        }
                    }
                    else
                    {
                        // While idGun is not 5, any touch that misses this gun button goes to
                        // Gun6.
                        if (Player != null)
                        {
                            Player.Gun6();
                        }
                    }
                }
                   

                break;
        }
    }
}
}
