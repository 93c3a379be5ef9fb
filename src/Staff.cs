/*
 * Staff extends Unit with work eligibility, skill totals and an announcement state. Its UnitState
 * setter builds the same clip names as the base setter, and for the two work states it also shows
 * a hand animator and plays a working sound. CanWork requires three things: the WorkArea mask must
 * allow the work, the staff must not be pathing or working, and no announcement may be active. The
 * pathing flag is set by ReadyToWorkOrMove and cleared by EndWork, so callers must pair these two
 * calls or the staff stays unavailable. Work levels come from slices of the StaffData quality
 * array.
 */
using UnityEngine;
using System.Linq;
namespace MilkTea
{
    public class Staff : Unit
    {
        public StaffData StaffData { get; set; }

        /// <summary>
        /// 当前该犬可工作的范畴
        /// </summary>
        public WorkArea WorkArea { get; set; } = WorkArea.All;

        private int _targetMachine;
        private bool isPathingOrWorking;
        public bool IsBusy { get; set; }

        public Animator _handAnimator;

        public override UnitState UnitState
        {
            get => _unitState;
            set
            {
                // Returning early on an unchanged state means reassigning the same state does not
                // restart the animation or replay the working sound.
                if (value == _unitState) return;
                _unitState = value;

                // The suffix is appended to imageID to form the clip name, so imageID "a" in the
                // Work state plays "a_work". A value not listed here throws.
                var stateStr = value switch
                {
                    UnitState.Idle => "_idle",
                    UnitState.Walk => "_walk",
                    UnitState.Work => "_work",
                    UnitState.BackWork => "_backwork",
                    _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(value)
                };

                Play(imageID + stateStr);
                // Both work states show the hand overlay and play the sound each time they are
                // entered, and every other state hides the overlay.
                if ( value == UnitState.Work || value == UnitState.BackWork)
                {
                    _handAnimator.gameObject.SetActive(true);
                    _handAnimator.Play("workhand");
                    MonoSingleton<SoundManager>.Instance.PlaySound("working", SoundManager.SoundType.Effect);
                }
                else
                {
                    _handAnimator.gameObject.SetActive(false);
                }
            }
        }

        private void Set(WorkArea area)
        {
            // XOR toggles the given flags, so calling this twice with the same area restores the
            // original mask.
            WorkArea ^= area;
        }

        /// <summary>
        /// HasFlag is true only when every bit of workType is set, so passing a combined value
        /// requires all of those areas.
        /// </summary>
        public bool CanWork(WorkArea workType) =>
            WorkArea.HasFlag(workType) && !isPathingOrWorking && !IsAnnouncing();
        public void ReadyToWorkOrMove() => isPathingOrWorking = true;
        public void EndWork() => isPathingOrWorking = false;


        public int GetWorkLevel(WorkArea workArea)
        {
            // Ingredient sums quality indices 0 to 2, Process sums 3 to 5, and Wrap uses index 6
            // alone. For example, quality {1,2,3,4,5,6,7} gives 6, 15 and 7. Any other value gives
            // 0.
            return workArea switch
            {
                WorkArea.Ingredient => StaffData.quality[0..3].Sum(),
                WorkArea.Process =>StaffData.quality[3..6].Sum(),
                WorkArea.Wrap => StaffData.quality[6],
                _ => 0
            };
        }

        public int GetQualitySum() => StaffData.quality.Sum();
        

        #region 公告
        /// <summary>
        /// A map id of -1 means no announcement, and it is the only field IsAnnouncing checks.
        /// </summary>
        private int annoucingMapId = -1;
        private int annoucingRegionIndex = -1;
        private int annoucingRegionId = -1;

        public bool IsAnnouncing()
        {
            return annoucingMapId != -1;
        }
        public void StartAnnounce(int mapId, int regionIndex, int regionId)
        {
            annoucingMapId = mapId;
            annoucingRegionIndex = regionIndex;
            annoucingRegionId = regionId;
        }
        /// <summary>
        /// The out values are filled even when no announcement is active, and in that case all
        /// three are -1.
        /// </summary>
        public bool IsAnnouncing(out int mapId, out int regionIndex, out int regionId)
        {
            mapId = annoucingMapId;
            regionIndex = annoucingRegionIndex;
            regionId = annoucingRegionId;
            return annoucingMapId != -1;
        }
        public void EndAnnounce()
        {
            annoucingMapId = -1;
            annoucingRegionIndex = -1;
            annoucingRegionId = -1;
        }

        #endregion
        /// <summary>
        /// Uses the same slicing as the instance overload, but works on any StaffData without
        /// needing a Staff.
        /// </summary>
        public static int GetWorkLevel(WorkArea workArea, StaffData data)
        {
            return workArea switch
            {
                WorkArea.Ingredient => data.quality[0..3].Sum(),
                WorkArea.Process => data.quality[3..6].Sum(),
                WorkArea.Wrap => data.quality[6],
                _ => 0
            };
        }

    }
}
