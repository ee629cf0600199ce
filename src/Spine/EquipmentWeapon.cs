/*
 * Rebuilds the weapon attachments of a Spine skeleton every frame from one atlas, choosing the art
 * by weapon level. The level for typeOfWeapon in GameManager.levelWeapon is divided by 5 to index
 * each slot's region list. Each chosen region becomes a new attachment, sized to the skeleton's
 * scale, and is set on its slot.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

namespace Spine
{
    public class EquipmentWeapon : MonoBehaviour
    {
        public int typeOfWeapon;

        public AtlasAsset atlasAsset;

        [SerializeField]
        public SlotRegionPair[] attachments;

        int id;
        Atlas atlas;
        [SerializeField]
        protected bool inheritProperties = true;

        [System.Serializable]
        public class SlotRegionPair
        {
            [SpineSlot] public string slot1;
            /// <summary>
            /// Region names ordered by level tier; each reachable tier needs an entry, or the
            /// indexing below throws.
            /// </summary>
            [SpineAtlasRegion] public string[] region;
        }

        void Update()
        {
            changeWeapon();
        }

        public void changeWeapon()
        {
            atlas = atlasAsset.GetAtlas();
            AtlasAttachmentLoader loader = new AtlasAttachmentLoader(new Atlas[] { atlas });

            SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
            float skeletonScale = skeletonAnimation.skeletonDataAsset.scale;

            // Integer division: levels 0 to 4 give tier 0, and level 12 gives tier 2.
            id = GameManager.levelWeapon[typeOfWeapon] / 5;

            foreach (SlotRegionPair pair in attachments)
            {
                var regionAttachment = loader.NewRegionAttachment(null, pair.region[id], pair.region[id]);
                // Size comes from the region's original dimensions times the data scale, and
                // UpdateOffset must follow so that the quad uses the new width and height.
                regionAttachment.Width = regionAttachment.RegionOriginalWidth * skeletonScale;
                regionAttachment.Height = regionAttachment.RegionOriginalHeight * skeletonScale;
                regionAttachment.UpdateOffset();

                Slot slotReplace = skeletonAnimation.skeleton.FindSlot(pair.slot1);
                slotReplace.Attachment = regionAttachment;
            }
        }
    }
}
