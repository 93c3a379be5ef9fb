/*
 * Drives a radial bar by writing a fill angle into its first child's sprite material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class MachineProgressBar : MonoBehaviour
    {
        private SpriteRenderer sp;

        private void Awake()
        {
            sp = transform.GetChild(0).GetComponent<SpriteRenderer>();
        }
        public void Set(float progress,float max = 1)
        {
            // Angle is progress/max × 360, so 0.25 of 1 gives 90; Renderer.material gives this
            // renderer its own material copy.
            sp.material.SetFloat("_Angle", progress / max * 360);
        }

        IEnumerator ProgressMove(float targetSize)
        {
            while (sp.size.x < targetSize)
            {
                print(sp.size);
                sp.size = new Vector2(Mathf.Lerp(sp.size.x, targetSize, 0.1f), 0 );
                yield return null;
            }
            
        }
    }
}
