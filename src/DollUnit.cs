/*
 * Shows the doll in the scene by playing the "_sleep" or "_work" animation under its image key. It
 * opens the UIDoll view when a single touch ends over its collider and not over UI. id holds a
 * default image key until SetData replaces it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MilkTea
{
    public class DollUnit : MonoBehaviour
    {
        private BoxCollider2D box;

        string id = "300001";

        public Animator animator;

        void Start()
        {
            box = GetComponentInChildren<BoxCollider2D>(true);
            //给一个默认机器人动画
            animator.Play(id + "_sleep");
        }

        void Update()
        {
            if (EventSystem.current != null && Input.touchCount == 1)
            {
                if (!GameManager.IsPointerOverUIObject())
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        // Converts the touch position to world space and tests it against the 2D
                        // collider that Start found, inactive children included.
                        if (box.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)))
                        {
                            MonoSingleton<SoundManager>.Instance.PlaySound("click", SoundManager.SoundType.UI);
                            MonoSingleton<UIManager>.Instance.ShowView<UIDoll>();
                        }
                    }
                }
            }
        }

        //机器人的数值赋值
        public void SetData(DollData dollData)
        {
            id = dollData.image;
            animator.Play(dollData.image + "_work");
        }
        
        //机器人的动画播放方式
        public void UpdateState(float value)
        {
            if (value == 0)
            {
                animator.Play(id + "_sleep");
            }
            else
            {
                // Plays work only when another clip is running, so an ongoing work animation isn't
                // restarted every frame.
                if (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name != id + "_work")
                {
                    animator.Play(id + "_work");
                }
            }
        }
    }
}
