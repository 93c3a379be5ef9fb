/*
 * Shows a good or bad sprite that rises and fades a little with each UpdateAlphaAndPos call.
 */
using UnityEngine.UI;
using UnityEngine;
using MilkTea;

namespace MilkTea
{
    public class UIImageBubble : View
    {
        public Image image;
        public void Set(bool good)
        {
            image.sprite = Assets.GetSprite(good ? "Good" : "Bad");
            image.color = Color.white;
        }

        /// <summary>
        /// Each call lowers alpha by 0.001 and lifts the bubble 0.5 units, so fading out from Set's
        /// white takes 1000 calls.
        /// </summary>
        public void UpdateAlphaAndPos()
        {
            image.color -=  new Color(0,0,0,0.001f);
            transform.position += new Vector3(0, 0.5f, 0);
        }
    }
}
