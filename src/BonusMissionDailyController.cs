/*
 * Shows one single-reward daily mission and its claim button.
 * GameManager.receiveDaily[typeOfMission] marks the claim: zero means not yet claimed. OnEnable
 * and the claim handler both call SetTextAndSprite, which builds the display from that flag and
 * from GameManager.progressMissionDaily.
 */
using UnityEngine;

public class BonusMissionDailyController : MonoBehaviour
{
    public int maxClip;
    public int typeOfMission;
    public int CoinReceive;
    public tk2dClippedSprite clip;
    public tk2dTextMesh texhMeshprogressMission,texhMeshMax,texhMeshCoin;
    public TMPro.TextMeshPro texhMeshnameMission;
    public GameObject buttonReceive;
    public tk2dSprite SpriteGemAndCoin;
    private void OnEnable()
    {
        SetTextAndSprite();
    }
    void OnclickReceive()
    {
        AudioController.Instance.SoundButtonAll();
        // The reward always goes to gems, despite the field name CoinReceive.
        GameManager.totalGem+=CoinReceive;
        GameManager.receiveDaily[typeOfMission]++;
        SetTextAndSprite();
    }
    private void SetTextAndSprite()
    {
        texhMeshnameMission.text = I2.Loc.ScriptLocalization.Get("nameDailyMission"+(typeOfMission+1));
        // Only zero counts as unclaimed; any other value shows the received state.
        if(GameManager.receiveDaily[typeOfMission]==0)
        {
            // The claim button is enabled only when progress reaches maxClip; below that it shows
            // the "get_1" sprite with its collider off.
            if(GameManager.progressMissionDaily[typeOfMission]>=maxClip)
            {
                clip.ClipRect=new Rect(0,0,1,1);
                buttonReceive.GetComponent<tk2dSprite>().SetSprite("get_2");
                buttonReceive.GetComponent<Collider>().enabled=true;
            }
            else
            {
                // For example, progress 3 of 5 gives an x offset of -1 + 0.6 = -0.4.
                clip.ClipRect=new Rect(-1+(float)GameManager.progressMissionDaily[typeOfMission]/(float)maxClip,0,1,1);
                buttonReceive.GetComponent<tk2dSprite>().SetSprite("get_1");
                buttonReceive.GetComponent<Collider>().enabled=false;
            }
            texhMeshCoin.text = CoinReceive.ToString();
            texhMeshCoin.Commit();
            // The progress text is capped at maxClip, so overshooting progress still reads like
            // "5" over "/5".
            if(GameManager.progressMissionDaily[typeOfMission]>=maxClip)
            {
                texhMeshprogressMission.text = maxClip.ToString();
            }
            else
            {
                texhMeshprogressMission.text = GameManager.progressMissionDaily[typeOfMission].ToString();
            }
            texhMeshprogressMission.Commit();
            texhMeshMax.text = "/"+maxClip.ToString();
            texhMeshMax.Commit();
        }
        else
        {
            buttonReceive.GetComponent<tk2dSprite>().SetSprite("received");
            buttonReceive.GetComponent<Collider>().enabled=false;
            SpriteGemAndCoin.gameObject.SetActive(false);
            clip.ClipRect=new Rect(0,0,1,1);
            texhMeshprogressMission.text = maxClip.ToString();
            texhMeshprogressMission.Commit();
            texhMeshMax.text = "/"+maxClip.ToString();
            texhMeshMax.Commit();
        }
    }
}
