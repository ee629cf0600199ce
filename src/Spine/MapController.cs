/*
 * Shows one planet on the map screen as locked or unlocked, from the global GameManager.key_stage.
 * Each map spans ten stages, starting at idMap × 10. An unlocked planet gets its select sprite, a
 * working collider and a progress label. Once all ten stages are passed it also shows the boss
 * marker. A click plays the button sound and asks SelectMapController to open this map's stage
 * window.
 */
using UnityEngine;

namespace Spine
{
    public class MapController : MonoBehaviour
    {
        public int idMap;
        public SelectMapController selectMap;
        public tk2dTextMesh textMeshStage;
        public GameObject Planet;
        public GameObject stBoss;

        /// <summary>
        /// Both sprite arrays are indexed by idMap and hold 15 names, so idMap must be 0–14; later
        /// entries reuse earlier planet art.
        /// </summary>
        private string[] nameSpriteLock = { 
            "planet1_lock", 
            "planet2_lock", 
            "planet3_lock", 
            "planet4_lock", 
            "planet5_lock", 
            "planet6_lock", 
            "planet7_lock",
            "planet8_lock",
            "planet9_lock",
            "planet10_lock",
            "planet4_lock",
            "planet5_lock",
            "planet7_lock",
            "planet3_lock",
            "planet9_lock"
        };

        private string[] nameSpriteSelect =
        {
            "planet1_select",
            "planet2_select", 
            "planet3_select", 
            "planet4_select",
            "planet5_select",
            "planet6_select",
            "planet7_select",
            "planet8_select",
            "planet9_select",
            "planet10_select",
            "planet4_select", 
            "planet5_select", 
            "planet7_select", 
            "planet3_select",
            "planet9_select"
        };
    
        void Start()
        {
            // With idMap 2 the planet unlocks at key_stage 20; key_stage 23 shows "3/10" with the
            // boss marker hidden.
            if (GameManager.key_stage >= idMap * 10)
            {
            
                GetComponent<BoxCollider>().enabled = true;
                GetComponent<tk2dSprite>().SetSprite(nameSpriteSelect[idMap]);
                Planet.SetActive(true);
                if (GameManager.key_stage < (idMap + 1) * 10 && GameManager.key_stage >= idMap * 10)
                {
                    textMeshStage.text = (GameManager.key_stage - idMap * 10).ToString() + "/" +  10;
                    stBoss.SetActive(false);
                }
                else
                {
                    // key_stage past this map's range, e.g. 35 for idMap 2, shows "10/10" and the
                    // boss marker.
                    textMeshStage.text = (10).ToString() + "/" +  10;
                    stBoss.SetActive(true);
                }
                // tk2dTextMesh only rebuilds its mesh on Commit, so without it the new text would
                // not appear.
                textMeshStage.Commit();
            }
            else
            {
            
                // Turning off the collider keeps a locked planet from being clicked.
                GetComponent<BoxCollider>().enabled = false;
                GetComponent<tk2dSprite>().SetSprite(nameSpriteLock[idMap]);
                Planet.SetActive(false);
                stBoss.SetActive(false);
            }

        }

        private void OnclickMap()
        {
            AudioController.Instance.SoundButtonAll();
            selectMap.ShowWindowStage(idMap);
        }
    }
}
