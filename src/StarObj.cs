/*
 * Shows a rating using two sets of objects. SetStar hides everything, then shows star/2 entries of
 * twoStars and, when star is odd, one entry of oneStars right after them.
 */
using UnityEngine;
namespace MilkTea
{
    public class StarObj : MonoBehaviour
    {
        public GameObject[] oneStars;
        public GameObject[] twoStars;
        public void SetStar(int star)
        {
            foreach (var item in oneStars)
            {
                item.gameObject.SetActive(false);
            }
            foreach (var item in twoStars)
            {
                item.gameObject.SetActive(false);
            }
            // For star 5: twoStars[0] and twoStars[1] plus oneStars[2]. A negative odd value has
            // remainder -1 in C#, so it takes the even branch and shows nothing. Both arrays must
            // hold at least (star+1)/2 entries.
            if (star % 2 == 1)
            {
                for (int i = 0; i < (star - 1) / 2; i++)
                {
                    twoStars[i].gameObject.SetActive(true);
                }
                oneStars[(star - 1) / 2].SetActive(true);
            }
            else
            {
                for (int i = 0; i < star / 2; i++)
                {
                    twoStars[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
