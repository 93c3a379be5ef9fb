/*
 * Drives a map's UI objects that are wired up in the scene. On startup it makes only the visible
 * pixels of clickable area images respond to clicks. After that, callers switch each area between
 * its locked and unlocked object by index, show or hide a staff head icon, and choose which
 * progress text is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MilkTea
{
    public class MapModel : MonoBehaviour
    {
        public GameObject[] locked;
        public GameObject[] unlocked;
        public GameObject[] staffHead;
        public Text[] texts;

        private void Awake()
        {
            foreach (var go in locked)
            {
                // Only images that take raycasts need the alpha threshold. Unity requires the
                // sprite texture to be readable for alpha hit testing.
                if (go.GetComponent<Image>().raycastTarget)
                {
                    // Pixels with alpha below 0.1 no longer catch clicks, so overlapping irregular
                    // areas respond only where they are drawn.
                    go.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
                }
            }

            foreach (var go in unlocked)
            {
                if (go.GetComponent<Image>().raycastTarget)
                {
                    go.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
                }
            }
        }

        public void SetState(int index, bool isLocked)
        {
            // locked and unlocked are parallel arrays, and exactly one object of the pair at index
            // is active.
            locked[index].SetActive(isLocked);
            unlocked[index].SetActive(!isLocked);
        }

        public void SetStaffState(int index, bool isAnouncing,Staff staff)
        {
            staffHead[index].SetActive(isAnouncing);
            if(isAnouncing)
            {
                // The icon sprite name is the staff's image name followed by "_Icon".
                staffHead[index].GetComponent<Image>().sprite= Assets.GetSprite(staff.StaffData.image+"_Icon");
            }
        }

        public void SetProgressText(int index)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                // Only the text at index stays active; an index outside the array hides every
                // text.
                texts[i].gameObject.SetActive(index == i);
            }
        }
    }
}
