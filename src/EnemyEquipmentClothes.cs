/*
 * Dresses an enemy's Spine skeleton with clothing from an atlas chosen by skin id. Equipment loads
 * AtlasClothesEnemy/<idSkin> from Resources. It then walks attachments in order, pairing the n-th
 * slot with the n-th name in that skin's namesprite row. Each slot is either cleared or given a
 * region attachment scaled to the skeleton data.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;

public class EnemyEquipmentClothes : MonoBehaviour
{
    AtlasAsset atlasAsset;

    [SerializeField]
    public SlotRegionPair[] attachments;

    int id;
    Atlas atlas;

    /// <summary>
    /// One row per skin id, 0 to 10, each with seven region names in the same order as attachments;
    /// the string "Null" marks a slot to empty.
    /// </summary>
    string[][] namesprite = new string[11][]
    {
        new string[]{"ClothesEnemy/1Oldman/oldman_head","Null","Null","Null","ClothesEnemy/1Oldman/oldman_trim","Null","Null" },
        new string[]{"ClothesEnemy/2Thod/Thod_head","Null","ClothesEnemy/2Thod/Thod_hand","ClothesEnemy/2Thod/Thod_hand","ClothesEnemy/2Thod/trim","Null","Null"},
        new string[]{"ClothesEnemy/3Tau/Tau_head","Null","ClothesEnemy/3Tau/Tau_hand","ClothesEnemy/3Tau/Tau_hand","Null","Null","Null"},
        new string[]{"ClothesEnemy/4Jet/Jet_head","ClothesEnemy/4Jet/Jet_neck","ClothesEnemy/4Jet/Jet_hand","ClothesEnemy/4Jet/Jet_hand","Null","Null","Null" },
        new string[]{"ClothesEnemy/5CK/CK_head","Null","ClothesEnemy/5CK/CK_hand","ClothesEnemy/5CK/CK_hand","Null","ClothesEnemy/5CK/CK_leg","ClothesEnemy/5CK/CK_leg"},
        new string[]{"ClothesEnemy/6Dinh/Dinh_head","Null","ClothesEnemy/6Dinh/Dinh_hand","ClothesEnemy/6Dinh/Dinh_hand","Null","ClothesEnemy/6Dinh/Dinh_leg","ClothesEnemy/6Dinh/Dinh_leg" },
        new string[]{"ClothesEnemy/7CKs/CKs_head","Null","ClothesEnemy/7CKs/CKs_hand","ClothesEnemy/7CKs/CKs_hand","Null","ClothesEnemy/7CKs/CKs_leg","ClothesEnemy/7CKs/CKs_leg"},
        new string[]{"ClothesEnemy/8Hok/head","Null","ClothesEnemy/8Hok/Hok_hand","ClothesEnemy/8Hok/Hok_hand","Null","ClothesEnemy/8Hok/Hok_leg","ClothesEnemy/8Hok/Hok_leg" },
        new string[]{"ClothesEnemy/9Yak/Yak_head","ClothesEnemy/9Yak/Yak_neck","ClothesEnemy/9Yak/Yak_hand","ClothesEnemy/9Yak/Yak_hand","Null","ClothesEnemy/9Yak/Yak_leg","ClothesEnemy/9Yak/Yak_leg"},
        new string[]{"ClothesEnemy/10Bunny/Bunny_head","ClothesEnemy/10Bunny/Bunny_neck","ClothesEnemy/10Bunny/Bunny_hand","ClothesEnemy/10Bunny/Bunny_hand","Null","ClothesEnemy/10Bunny/Bunny_leg","ClothesEnemy/10Bunny/Bunny_leg"},
        new string[]{"dau","Null","tay","tay","trim","chan","chan" }
    };

    [System.Serializable]
    public class SlotRegionPair
    {
        /// <summary>
        /// Name of the skeleton slot that this position in the array controls.
        /// </summary>
        [SpineSlot] public string slot1;
    }

    /// <summary>
    /// idSkin must be 0 to 10, with a matching atlas asset and every named region present. For
    /// example, with idSkin 2, slots 2 and 3 both receive the same hand region, while slots 1, 4, 5
    /// and 6 are cleared.
    /// </summary>
    public void Equipment(int idSkin)
    {
        atlasAsset = Resources.Load("AtlasClothesEnemy/" + idSkin) as AtlasAsset;
        SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();
        // Attachments are sized with this scale so they match the skeleton's units.
        float skeletonScale = skeletonRenderer.skeletonDataAsset.scale;

        atlas = atlasAsset.GetAtlas();
        id = 0;
        foreach (SlotRegionPair pair in attachments)
        {
            Slot slot = skeletonRenderer.skeleton.FindSlot(pair.slot1);
            // Only seven names exist per row, so any attachments entries past the seventh are left
            // unchanged.
            if (id < 7)
            {
                if(namesprite[idSkin][id] == "Null")
                {
                    // Clearing hides whatever an earlier skin put in this slot.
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
}
