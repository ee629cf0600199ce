/*
 * Puts clothing on a player's Spine skeleton from AtlasClothes/<id> in Resources. Each of up to
 * eight slots in attachments is matched to a region name in that skin's namesprite row, or cleared
 * when the name is "Null". Three entry points use the same loop. EquipmentSet is a Photon RPC that
 * stores its id in idSkinSlot. Equipment reads GameManager.idSkin and runs on Start for type 0
 * outside the arena and multiplayer defense. TryEquipment applies an id without storing it. A
 * negative id in EquipmentSet or Equipment empties every listed slot instead. idSkinSlot is the
 * single value sent and received over the Photon stream.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;

public class EquipmentClothes : Photon.PunBehaviour, IPunObservable
{
    /// <summary>
    /// Only 0 equips automatically in Start, and only outside the arena and multiplayer defense.
    /// </summary>
    public int type;
    AtlasAsset atlasAsset;

    [SerializeField]
    public SlotRegionPair[] attachments;

    int id;
    /// <summary>
    /// Last id passed to EquipmentSet, where a negative value means no clothes; values received
    /// from the stream only update this field.
    /// </summary>
    int idSkinSlot;
    Atlas atlas;

    /// <summary>
    /// Fourteen rows, ids 0 to 13, each with eight region names in attachments order; "Null"
    /// empties that slot, and an id beyond 13 throws when indexed.
    /// </summary>
    string[][] namesprite = new string[14][]
    {
        new string[]{"Clothes/1Iron/Iron_Head","Null","Null","Clothes/1Iron/Iron__Hand","Clothes/1Iron/Iron__Hand","Null","Clothes/1Iron/Iron_Leg", "Clothes/1Iron/Iron_Leg" },
        new string[]{"Clothes/2Hitle/Hitle_Head","Clothes/2Hitle/Hitle_Neck","Null","Clothes/2Hitle/Hitle_Hand","Clothes/2Hitle/Hitle_Hand","Null", "Null" ,"Null"},
        new string[]{"Clothes/3UncleHo/UncleHo_Head","Null","Null","Clothes/3UncleHo/UncleHo_Hand", "Null", "Clothes/3UncleHo/UncleHo_trim","Null", "Null" },
        new string[]{"Clothes/4Daxua/Daxua__Head","Null","Null","Clothes/4Daxua/Daxua__hand","Clothes/4Daxua/Daxua__hand", "Null" ,"Clothes/4Daxua/Daxua_Leg", "Clothes/4Daxua/Daxua_Leg"},
        new string[]{"Clothes/5Santa/Santa_Head","Null","Clothes/5Santa/Santa_Neck2","Clothes/5Santa/Santa_Hand", "Clothes/5Santa/Santa_Hand", "Null", "Clothes/5Santa/Santa_Leg" ,"Clothes/5Santa/Santa_Leg"},
        new string[]{"Clothes/6Hentai/Hentai_Head","Clothes/6Hentai/Hentai_Neck","Null","Null","Null", "Clothes/6Hentai/Hentai_trim", "Clothes/6Hentai/Hentai_Leg", "Clothes/6Hentai/Hentai_Leg" },
        new string[]{"Clothes/7Songoku/Songoku_Head","Null", "Null", "Clothes/7Songoku/Songoku_Hand", "Clothes/7Songoku/Songoku_Hand", "Null", "Clothes/7Songoku/Songoku_Leg", "Clothes/7Songoku/Songoku_Leg" },
        new string[]{"Clothes/8Sparta/Spa_head","Clothes/8Sparta/Spa_neck","Null","Clothes/8Sparta/Spa_Hand","Clothes/8Sparta/Spa_Hand","Null","Clothes/8Sparta/Spa_leg","Clothes/8Sparta/Spa_leg"},
        new string[]{"Head" ,"Null" ,"Null","Hand","Hand","Neck","Leg","Leg" },
        new string[]{"dau","Null","Null","tay","tay","trim","chan","chan" },
        new string[]{"head", "Null", "Null", "tay", "tay", "trim", "chan", "chan" },
        new string[]{"chrismast_head","chrismast_neck","Null","chrismast_tay","chrismast_tay","Null","chrismast_chan","chrismast_chan" },
        new string[]{"samurai_head","samurai_neck","Null","samurai_tay","samurai_tay","samurai_trym","samurai_chan","samurai_chan" },
        new string[]{"assember_Head","Null","Null","assember_Hand","assember_Hand","assember_trim","assember_Leg","assember_Leg" }
    };

    [System.Serializable]
    public class SlotRegionPair
    {
        [SpineSlot] public string slot1;
    }

    private void Start()
    {
        // In the arena and multiplayer defense, nothing is equipped here; clothes appear only when
        // one of the public methods is called.
        if(type == 0 && !GameManager.isArena && !GameManager.isDefenseMultiplayer)
        {
            Equipment();
        }
    }

    /// <summary>
    /// Marked PunRPC so that a PhotonView can invoke it on the clients with the same id.
    /// </summary>
    [PunRPC]
    public void EquipmentSet(int idSkin)
    {
        idSkinSlot = idSkin;
        // For example, idSkin 4 gives slot 2 the neck region from row 4 and clears slots 1 and 5;
        // idSkin -1 skips the table and empties every slot.
        if(idSkin >= 0)
        {
            atlasAsset = Resources.Load("AtlasClothes/" + idSkin) as AtlasAsset;
            SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();
            float skeletonScale = skeletonRenderer.skeletonDataAsset.scale;

            atlas = atlasAsset.GetAtlas();
            id = 0;
            foreach (SlotRegionPair pair in attachments)
            {
                Slot slot = skeletonRenderer.Skeleton.FindSlot(pair.slot1);
                // Only the first eight slots are filled; later attachments entries keep what they
                // had.
                if (id < 8)
                {
                    if (namesprite[idSkin][id] == "Null")
                    {
                        slot.Attachment = null;
                    }
                    else
                    {
                        AtlasRegion region = atlas.FindRegion(namesprite[idSkin][id]);
                        slot.Attachment = region.ToRegionAttachment(namesprite[idSkin][id], skeletonScale);
                    }
                    id++;
                }
            }
        }
        else
        {
            atlasAsset = Resources.Load("AtlasClothes/" + 0) as AtlasAsset;
            SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();

            atlas = atlasAsset.GetAtlas();
            foreach (SlotRegionPair pair in attachments)
            {
                Slot slot = skeletonRenderer.Skeleton.FindSlot(pair.slot1);
                // Every listed slot loses its attachment, so no clothing remains.
                slot.Attachment = null;
            }
        }
    }

    public void Equipment()
    {
        // Follows the same steps as EquipmentSet, but reads the id from GameManager.idSkin and
        // leaves idSkinSlot unchanged.
        if (GameManager.idSkin >= 0)
        {
            atlasAsset = Resources.Load("AtlasClothes/" + GameManager.idSkin) as AtlasAsset;
            SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();
            float skeletonScale = skeletonRenderer.skeletonDataAsset.scale;

            atlas = atlasAsset.GetAtlas();
            id = 0;
            foreach (SlotRegionPair pair in attachments)
            {
                Slot slot = skeletonRenderer.Skeleton.FindSlot(pair.slot1);
                if (id < 8)
                {
                    if (namesprite[GameManager.idSkin][id] == "Null")
                    {
                        slot.Attachment = null;
                    }
                    else
                    {
                        AtlasRegion region = atlas.FindRegion(namesprite[GameManager.idSkin][id]);
                        slot.Attachment = region.ToRegionAttachment(namesprite[GameManager.idSkin][id], skeletonScale);
                    }
                    id++;
                }
            }
        }
        else
        {
            atlasAsset = Resources.Load("AtlasClothes/" + 0) as AtlasAsset;
            SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();
            atlas = atlasAsset.GetAtlas();
            foreach (SlotRegionPair pair in attachments)
            {
                Slot slot = skeletonRenderer.Skeleton.FindSlot(pair.slot1);
                slot.Attachment = null;
            }
        }
    }

    /// <summary>
    /// Has no negative-id branch, so idSkin must be 0 to 13. It changes neither idSkinSlot nor
    /// GameManager.idSkin, so a later call to Equipment restores the stored skin.
    /// </summary>
    public void TryEquipment(int idSkin)
    {
        atlasAsset = Resources.Load("AtlasClothes/" + idSkin) as AtlasAsset;
        SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();
        float skeletonScale = skeletonRenderer.skeletonDataAsset.scale;

        atlas = atlasAsset.GetAtlas();
        id = 0;
        foreach (SlotRegionPair pair in attachments)
        {
            Slot slot = skeletonRenderer.skeleton.FindSlot(pair.slot1);
            if (id < 8)
            {
                if (namesprite[idSkin][id] == "Null")
                {
                    slot.Attachment = null;
                }
                else
                {
                    AtlasRegion region = atlas.FindRegion(namesprite[idSkin][id]);
                    slot.Attachment = region.ToRegionAttachment(namesprite[idSkin][id], skeletonScale);
                }
                id++;
            }
        }
    }

    /// <summary>
    /// Writer and reader exchange one int per tick in the same order.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
    {
        if (stream.isWriting)
        {
            stream.SendNext(idSkinSlot);
        }
        else
        {
            // The cast matches the int that the writing side sends.
            this.idSkinSlot = (int)stream.ReceiveNext();
        }
    }
}
