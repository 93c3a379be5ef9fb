/*
 * Base for every placed machine: it keeps the machine's level data, current stock, assigned staff
 * and state, and finds its Sprite and Interact Point children on Awake. Subclasses call base.Awake
 * and override Work to start a job, while Upgrade and Load swap the level data and refresh the
 * sprite.
 */
using UnityEngine;

namespace MilkTea
{
    public abstract class Machine : MonoBehaviour
    {
        #region Field

        [SerializeField] private MachineData _machineData;

        [SerializeField] private MachineProgressBar progressBar;

        [SerializeField] private GameObject warnText;

        private Transform _interactPoint;

        private int _currentStock;

        private SpriteRenderer _spriteRenderer;

        #endregion

        #region Accessor

        public MachineData MachineData
        {
            get => _machineData;
            set => _machineData = value;
        }
        
        public Vector2 InteractPosition => _interactPoint.position;
        
        public Staff Staff { get; set; }

        public bool IsCallingStaff { get; set; }
        
        public int LastLevel { get; protected set; }

        public MachineState CurrentState { get; set; }

        /// <summary>
        /// Machine types 1–3 map to Ingredient, 4–6 to Process, 7–8 to Wrap, and any other type to
        /// None.
        /// </summary>
        public WorkArea WorkArea => MachineData.type switch
        {
            1 or 2 or 3 => WorkArea.Ingredient,
            4 or 5 or 6 => WorkArea.Process,
            7 or 8 => WorkArea.Wrap,
            _ => WorkArea.None,
        };

        public int CurrentStock
        {
            get => _currentStock;
            set => _currentStock = value;
        }

        #endregion

        #region Method
        
        /// <summary>
        /// Awake reads MachineData for the sprite, so it must be assigned before the object wakes.
        /// </summary>
        protected virtual void Awake()
        {
            _spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
            _interactPoint = transform.Find("Interact Point");
            UpdateSprite();
        }

        public virtual void Work(Staff staff)
        {
            
        }

        #endregion

        // Return false if there is no next upgradable machine
        public bool Upgrade(out BoardData text)
        {
            // Upgrade machine id
            text = null;
            if (MachineData.upId <= 0)
            {
                return false;
            }

            // Fails without charging if gold is below the current level's upgrade cost; text stays
            // null on every false return.
            if (GameManager.Instance.Statistics.golds < MachineData.upgrade)
            {
                return false;
            }

            if (MachineData.uiReword > 0)
                text = Assets.LoadData<BoardData>(MachineData.uiReword);
            
            GameManager.Instance.Statistics.golds -= MachineData.upgrade;
            // Gold is charged at the old level's price, then MachineData becomes the next level,
            // so the popularity added is the new level's: cost 100 with next popularity 5 takes
            // 100 gold and adds 5.
            MachineData = Assets.LoadData<MachineData>(MachineData.upId);
            GameManager.Instance.Statistics.popularity += MachineData.popularity;
            GameManager.Instance.Statistics.machineUpgrageCount++;
            UpdateSprite();
            return true;
        }

        private void UpdateSprite()
        {
            _spriteRenderer.sprite = Assets.GetSprite(MachineData.model);
        }

        private bool CanUpgrade()
        {
            return MachineData.upId > 0;
        }

        protected void UpdateProgress(float progress)
        {
            progressBar.Set(progress);
        }

        protected void SetProgressState(bool show)
        {
            progressBar.gameObject.SetActive(show);
        }

        protected void SetWarnTextState(bool show)
        {
        }

        /// <summary>
        /// Sets the level data by id with no cost and no change to statistics.
        /// </summary>
        public void Load(int id)
        {
            MachineData = Assets.LoadData<MachineData>(id);
            UpdateSprite();
        }
    }
}
