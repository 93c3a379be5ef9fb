/*
 * A drink machine that takes the next drink to make from MilkTeaManager when idle and storage has
 * room. It waits in Calling until Work binds a staff member, then after the drink's makeDuration
 * hands the drink and the staff to MilkTeaManager.AddMilkTea and frees the staff.
 */
using UnityEngine;

namespace MilkTea
{
    public class MilkTeaMachine : Machine
    {
        private float _timer;

        private CommodityData _currentMilkTea;

        #region Method
        
        /// <summary>
        /// An idle machine fetches the next drink, while the storage has room, and calls for staff.
        /// The drink is kept through the Calling state so it is not fetched twice.
        /// </summary>
        private void Update()
        {
            switch (CurrentState)
            {
                case MachineState.None:
                    if (_currentMilkTea != null || !MonoSingleton<MilkTeaManager>.Instance.Storage.CanAdd(false))
                        break;
                    _currentMilkTea = MonoSingleton<MilkTeaManager>.Instance.GetMilkTeaToMake();
                    if (_currentMilkTea == null)
                        break;
                    CurrentState = MachineState.Calling;
                    break;
                case MachineState.Working:
                    // Finishes on the first frame the timer reaches makeDuration; e.g. 3 s at 60
                    // fps takes about 180 frames.
                    if (_timer < _currentMilkTea.makeDuration)
                    {
                        _timer += Time.deltaTime;
                        return;
                    }

                    MonoSingleton<MilkTeaManager>.Instance.AddMilkTea(_currentMilkTea, Staff);
                    CurrentState = MachineState.None;
                    Staff.IsBusy = false;
                    Staff.UnitState = UnitState.Idle;
                    Staff = null;
                    _currentMilkTea = null;
                    // The timer is reset here so the next job starts at zero; Work does not reset
                    // it.
                    _timer = 0;

                    break;
            }
        }

        public override void Work(Staff staff)
        {
            Staff = staff;
            this.CurrentState = MachineState.Working;
            // Records the staff's quality for this machine type as LastLevel.
            LastLevel = this.Staff.StaffData.quality[this.MachineData.type - 1];
            staff.UnitState = UnitState.Work;
        }
        
        #endregion
    }
}
