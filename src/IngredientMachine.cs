/*
 * An ingredient machine whose stock changes in ten-second steps: while idle it loses
 * MachineData.decline per step and calls for staff once below stockCall, and while a staff member
 * works it gains stock until full, then sends the staff back to idle. Work binds the staff member
 * and shows the progress bar; Update drives Check every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MilkTea
{
    public class IngredientMachine : Machine
    {
        #region Const

        private const float MachineAutoDeclineInterval = 10;

        #endregion

        #region Field
        
        [SerializeField] private GameObject workingTextObj;
        private float _timer;
        private Animator warnAnimator;

        #endregion

        #region Method

        protected override void Awake()
        {
            base.Awake();

            // The Warning child is shown only while stock is low; it starts hidden with its
            // animation already set.
            warnAnimator = transform.Find("Warning").GetComponent<Animator>();
            warnAnimator.Play("machine_working");
            warnAnimator.gameObject.SetActive(false);
        }

        private void Update()
        {
            Check();
        }
        
        public override void Work(Staff staff)
        {
            Staff = staff;
            // Save last level
            this.CurrentState = MachineState.Working;
            staff.UnitState = UnitState.BackWork;
            LastLevel = this.Staff.StaffData.quality[this.MachineData.type - 1];

            SetProgressState(true);
            UpdateProgress((float)CurrentStock / MachineData.stock);

            // Restarts the step timer so the first production comes a full interval after work
            // begins.
            _timer = 0;
            workingTextObj.SetActive(true);
        }

        private void Check()
        {
            // Acts on the first frame the timer reaches 10 s, then resets; a Calling machine only
            // resets the timer.
            if (_timer < MachineAutoDeclineInterval)
            {
                _timer += Time.deltaTime;
                return;
            }

            switch (CurrentState)
            {
                case MachineState.None:
                    // E.g. stock 50, decline 5, stockCall 48: stock becomes 45, which is below 48,
                    // so the machine turns to Calling.
                    CurrentStock = Mathf.Max(0, CurrentStock - MachineData.decline);
                    if (CurrentStock < MachineData.stockCall)
                    {
                        CurrentState = MachineState.Calling;
                        SetWarnTextState(true);
                        warnAnimator.gameObject.SetActive(true);
                    }

                    break;
                case MachineState.Working:
                    Product();
                    UpdateProgress((float)CurrentStock / MachineData.stock);
                    break;
            }

            _timer = 0;
        }

        private void Product()
        {
            int staffSkilled = this.Staff.StaffData.skilled[this.MachineData.type - 1];
            staffSkilled += MachineData.makeSpeed;
            // Gain is the staff's skill for this machine type plus makeSpeed, capped at capacity:
            // skill 3 plus speed 2 on 98 of 100 gives 100 and ends production.
            CurrentStock = Mathf.Min(CurrentStock + staffSkilled, MachineData.stock);
            if (CurrentStock >= MachineData.stock)
            {
                EndProduct();
            }

            if (CurrentStock >= MachineData.stockCall)
            {
                SetWarnTextState(false);
                warnAnimator.gameObject.SetActive(false);
            }
        }

        private void EndProduct()
        {
            SetProgressState(false);
            CurrentState = MachineState.None;
            Staff.IsBusy = false;
            Staff.UnitState = UnitState.Idle;
            Staff = null;
            _timer = 0;
        }
        

        #endregion
    }
}
