/*
 * The storage machine holds finished drinks up to MachineData.stock, sells them by id for their
 * price, and opens the storage view when tapped. A single touch released over its collider, and
 * not over UI, opens UIStorage on the current drink or the default one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MilkTea
{
    public class Storage : Machine
    {
        #region Field

        private List<MilkTea> _milkTeas = new List<MilkTea>();
        
        private BoxCollider2D box;
        
        public Animator animator;

        #endregion

        #region Accessor
        
        public List<MilkTea> MilkTeas => _milkTeas;

        #endregion

        protected override void Awake()
        {
            base.Awake();
            // The true argument also finds the collider on inactive children.
            box = GetComponentInChildren<BoxCollider2D>(true);

            animator.Play("hint");
        }

        private void Update()
        {
            if(EventSystem.current != null)
            {
                //Touch
                if (Input.touchCount == 1)
                {
                    if (GameManager.IsPointerOverUIObject()) return;
                    // Reacts on release only, so a finger that is still held opens nothing.
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        if (box.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)))
                        {
                            MonoSingleton<SoundManager>.Instance.PlaySound("click", SoundManager.SoundType.UI);
                            MonoSingleton<UIManager>.Instance.ShowView<UIStorage>().SetCurTea(MonoSingleton<MilkTeaManager>.Instance.CurrentMilkTea == null ? MonoSingleton<MilkTeaManager>.Instance.DefaultMilkTea : MonoSingleton<MilkTeaManager>.Instance.CurrentMilkTea);
                        }
                    }
                }         
            
            
            }
        }
        
        public bool TryProvideMilkTea(int id,out MilkTea milkTea)
        {
            var fIndex = MilkTeas.FindIndex(i => i.id == id);

            if (fIndex >= 0)
            {
                milkTea = MilkTeas[fIndex];
                // Swap-remove: the last drink moves into the found slot, so order is not kept;
                // e.g. taking A from [A, B, C] leaves [C, B].
                MilkTeas[fIndex] = MilkTeas[^1];
                MilkTeas.RemoveAt(MilkTeas.Count - 1);

                // The price comes from the drink's commodity data at the time of sale.
                GameManager.Instance.Statistics.golds += Assets.LoadData<CommodityData>(milkTea.id).price;

                MonoSingleton<SoundManager>.Instance.PlaySound("buy", SoundManager.SoundType.Effect);

                return true;
            }

            milkTea = default;
            return false;
        }

        public void AddMilkTea(MilkTea milkTea)
        {
            // Adds without checking CanAdd; capacity is left to the caller.
            MilkTeas.Add(milkTea);
        }

        public bool CanAdd(bool isExtra, int count = 1)
        {
            // Extra drinks skip the cap; otherwise 8 stored, stock 10 and count 3 give 11 > 10, so
            // the result is false.
            return isExtra || MilkTeas.Count + count <= MachineData.stock;
        }

        public string GetCountText()
        {
            return $"{MilkTeas.Count}/{MachineData.stock}";
        }
    }
}
