/*
 * Shows one staged mission with up to six reward tiers and lets the player claim them one at a
 * time. GameManager.receive[typeOfMission] counts the tiers already claimed and is the index into
 * maxClip and CoinReceive. OnEnable and every claim call SetTextAndSprite, which redraws the
 * progress bar, texts, reward icon and claim button from GameManager state. Mission types 7 and 8
 * pay gems on every tier; other types pay coins on the first four tiers and gems after that.
 */
using UnityEngine;

public class BonusMissionController : MonoBehaviour
{
    /// <summary>
    /// Progress target for each tier, indexed by claimed-tier count; index 5 is also read as the
    /// final target, so it needs at least six entries.
    /// </summary>
    public int[] maxClip;
    public int typeOfMission;
    public int[] CoinReceive;
    public tk2dClippedSprite clip;
    public tk2dTextMesh texhMeshprogressMission,texhMeshMax,texhMeshCoin;
    public TMPro.TextMeshPro texhMeshnameMission;
    public GameObject buttonReceive;
    public tk2dSprite SpriteGemAndCoin;
    private void OnEnable()
    {
        SetTextAndSprite();
    }
    /// <summary>
    /// The reward is read with the tier count before the increment, so the tier just finished is
    /// paid. For example, type 0 with receive 3 adds CoinReceive[3] to coins, and with receive 4
    /// adds CoinReceive[4] to gems.
    /// </summary>
    void OnclickReceive()
    {
        AudioController.Instance.SoundButtonAll();
        if(typeOfMission!=7&&typeOfMission!=8)
        {
            if(GameManager.receive[typeOfMission]<4)
            {
                GameManager.totalCoin+=CoinReceive[GameManager.receive[typeOfMission]];
            }
            else
            {
                GameManager.totalGem+=CoinReceive[GameManager.receive[typeOfMission]];
            }
        }
        else
        {
            GameManager.totalGem+=CoinReceive[GameManager.receive[typeOfMission]];
        }
        GameManager.receive[typeOfMission]++;
        SetTextAndSprite();
    }
    private void SetTextAndSprite()
    {
        // The currency icon uses the same type and tier rule as OnclickReceive, so it matches what
        // a claim would pay.
        if(typeOfMission!=7&&typeOfMission!=8)
        {
            if(GameManager.receive[typeOfMission]<4)
            {
                SpriteGemAndCoin.SetSprite("coin copy");
            }
            else
            {
                SpriteGemAndCoin.SetSprite("gem");
            }
        }
        else
        {
            SpriteGemAndCoin.SetSprite("gem");
        }
        // A count below 6 means a tier is still open; at 6 every tier is claimed and the else
        // branch shows the finished state.
        if(GameManager.receive[typeOfMission]<6)
        {
            if(GameManager.progressMission[typeOfMission]>=maxClip[GameManager.receive[typeOfMission]])
            {
                clip.ClipRect=new Rect(0,0,1,1);
                buttonReceive.GetComponent<tk2dSprite>().SetSprite("get_2");
                buttonReceive.GetComponent<Collider>().enabled=true;
            }
            else
            {
                // The clip x offset runs from -1 at zero progress toward 0 at the target. For
                // example, 30 of 120 gives -1 + 0.25 = -0.75.
                clip.ClipRect=new Rect(-1+(float)GameManager.progressMission[typeOfMission]/(float)maxClip[GameManager.receive[typeOfMission]],0,1,1);
                buttonReceive.GetComponent<tk2dSprite>().SetSprite("get_1");
                buttonReceive.GetComponent<Collider>().enabled=false;
            }
            // The key combines type+1 and the tier index, so type 0 at tier 2 reads
            // "nameMission1_2".
            texhMeshnameMission.text = I2.Loc.ScriptLocalization.Get("nameMission"+(typeOfMission+1)+"_"+GameManager.receive[typeOfMission]);
            texhMeshCoin.text = CoinReceive[GameManager.receive[typeOfMission]].ToString();
            texhMeshCoin.Commit();
            // The progress number is capped at the final target maxClip[5], not the current tier's
            // target, so it can exceed the "/max" label shown beside it.
            if(GameManager.progressMission[typeOfMission]>=maxClip[5])
            {
                texhMeshprogressMission.text = maxClip[5].ToString();
            }
            else
            {
                texhMeshprogressMission.text = GameManager.progressMission[typeOfMission].ToString();
            }
            texhMeshprogressMission.Commit();
            texhMeshMax.text = "/"+maxClip[GameManager.receive[typeOfMission]].ToString();
            texhMeshMax.Commit();
        }
        else
        {
            buttonReceive.GetComponent<tk2dSprite>().SetSprite("received");
            buttonReceive.GetComponent<Collider>().enabled=false;
            // Once all tiers are claimed, the reward icon is hidden and both texts show the final
            // target.
            SpriteGemAndCoin.gameObject.SetActive(false);
            clip.ClipRect=new Rect(0,0,1,1);
            texhMeshprogressMission.text = maxClip[5].ToString();
            texhMeshprogressMission.Commit();
            texhMeshMax.text = "/"+maxClip[5].ToString();
            texhMeshMax.Commit();
        }
    }
}
