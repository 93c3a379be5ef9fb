/*
 * Boots the game and holds the shared Statistics and current map. Awake loads map 100, initializes
 * every other uninitialized IManager in the scene, and on a first launch seeds inventory, milk
 * teas, staff, currency and crowd rates from presets. Start loads the save on later launches,
 * opens the main UI and hides the loading image after 10 seconds. First-time flags live in
 * PlayerPrefs, and tip and quit time are saved on pause, focus loss and quit, so an offline reward
 * can be shown on resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MilkTea
{
    public class GameManager : Manager<GameManager>
    {
        #region Field

        /// <summary>
        /// Other managers, such as CustomerManager, read and change this one object every frame.
        /// </summary>
        [SerializeField] private Statistics _statistics = new Statistics();

        public DollSystem dollSystem;

        [SerializeField]
        private MapData curMapData;

        public Camera secCame;

        public QuestSystem questSystem;

        [SerializeField]
        private Image image;
        #endregion

        #region Property

        public Statistics Statistics => _statistics;
        public MapData CurMapData => curMapData;

        public LogType LogType
        {
            get => Debug.unityLogger.filterLogType;
            set => Debug.unityLogger.filterLogType = value;
        }

        public float TimeScale
        {
            get => Time.timeScale;
            set => Time.timeScale = value;
        }

        /// <summary>
        /// A key counts as first time until PlayerPrefs holds a key of the same name.
        /// </summary>
        private List<string> firsts = new List<string> { "OpenGame", "UnBuyCustomer", "UnlockMilkTea", "RecruitStaff" };

        #endregion

        #region Method

        private void Awake()
        {
            // The map must load before the managers initialize, because their OnInit reads
            // CurMapData.
            curMapData = Assets.LoadData<MapData>(100);
            //初始化所有管理器
            foreach (IManager manager in FindObjectsOfType<MonoBehaviour>().OfType<IManager>()
                .Where(i => i != this && !i.Initialized))
            {
                manager.Initialize();
            }
            LoadFirst();
            //游戏第一次启动要做的
            if(IsFirstTime("OpenGame"))
            {
                LoadPreset();
                questSystem.InitFirst();
                InitStatus();
                dollSystem.InitStart();
                
            }
        }

        private void Start()
        {
            // Saved data is loaded only on later launches; a first launch keeps the presets from
            // Awake.
            if(IsFirstTime("OpenGame") == false)
            {
                PlayerSaveData.Load();
                MonoSingleton<MilkTeaManager>.Instance.SetDefaultMilkTea(10000);
                
            }
            UIMain ui = MonoSingleton<UIManager>.Instance.ShowView<UIMain>();
            MonoSingleton<UIManager>.Instance.ShowView<UIStatus>();
            MonoSingleton<ADManager>.Instance.ui = ui;
            StartCoroutine(CloseLoading());
            ActiveFirst("OpenGame");
        }

        protected override async Task OnInit()
        {
        }
        private void InitStatus()
        {
            Statistics.crowds = curMapData.presetMt_2;
            Statistics.visitRate = curMapData.presetMt_3;
            Statistics.visitsIncrease = curMapData.presetMt_41;
            Statistics.crowdsIncrease = curMapData.presetMt_21;
        }
        private void Update()
        {
            // Camera dragging starts only when the press does not hit any event-system raycast
            // target.
            if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject())
            {
                StartCoroutine(MoveCamera());
            }
            dollSystem.UpdateFrame();
        }

        private IEnumerator MoveCamera()
        {

            Camera camera = Camera.main;
            
            // Each frame while the button is held, the world-space mouse movement is subtracted
            // from the camera, so the view follows the drag.
            while (Input.GetMouseButton(0))
            {
                Vector3 last = camera.ScreenToWorldPoint(Input.mousePosition);
                yield return null;
                Vector3 now = camera.ScreenToWorldPoint(Input.mousePosition) - last;
                Vector3 next = camera.transform.position - now;
                // Each axis moves only if the result stays in range: x in [-5.0, 5.1] and y in
                // [-0.1, 0.1]. At x 5.0, a drag giving now.x -0.2 yields next 5.2, so x stays put.
                camera.transform.position -= new Vector3((next.x <= 5.1f && next.x >= -5.0f) ? now.x : 0, (next.y <= 0.1f && next.y >= -0.1f) ? now.y : 0, 0);
            }
        }

        
        /// <summary>
        /// 预设初始数据
        /// </summary>
        private void LoadPreset()
        {
            PresetData pre = Assets.LoadData<PresetData>(0);
            foreach ((int id, int num) in pre.pIngredient)
            {
                MonoSingleton<MilkTeaManager>.Instance.Inventory.AddIngredient(id, num);
            }

            foreach (int id in pre.pCommodity)
            {
                MonoSingleton<MilkTeaManager>.Instance.UnlockMilkTea(id);
                
            }
            foreach (int id in pre.pStaff)
            {
                MonoSingleton<StaffManager>.Instance.AddStaff(id);
            }
            // pCurrency is read by index: 0 gems, 1 golds, 2 popularity, 3 leaflets, so it needs
            // at least four entries.
            _statistics.gems = pre.pCurrency[0];
            _statistics.golds = pre.pCurrency[1];
            _statistics.popularity = pre.pCurrency[2];
            _statistics.leafLetCount= pre.pCurrency[3];
            MonoSingleton<MilkTeaManager>.Instance.SetDefaultMilkTea(pre.pCommodity.Length != 0 ? pre.pCommodity[0] : 10000);
            
        }

        private void Test()
        {
            MonoSingleton<CustomerManager>.Instance.AddTravelCar();
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                PlayerPrefs.SetFloat("Tip", Const.GetTip());
                PlayerPrefs.SetString("QuitTime", System.DateTime.Now.ToString());
                PlayerSaveData.Save();
            }
            else
            {
                // An offline reward needs a nonzero saved tip, a parseable quit time and more than
                // one minute away; otherwise nothing is shown.
                float hisTip = 0;
                string quitTime = "";
                TimeSpan delta = new TimeSpan();
                if (PlayerPrefs.HasKey("Tip"))
                {
                    hisTip = PlayerPrefs.GetFloat("Tip");
                }
                if(PlayerPrefs.HasKey("QuitTime"))
                {
                    quitTime = PlayerPrefs.GetString("QuitTime");
                }
                if (DateTime.TryParse(quitTime, out DateTime _))
                {
                    delta = DateTime.Now - DateTime.Parse(quitTime);
                }
                if (hisTip != 0 && !string.IsNullOrEmpty(quitTime) && delta.TotalMinutes > 1)
                {
                    //第二次启动游戏
                    MonoSingleton<UIManager>.Instance.ShowView<UIOfflineReward>().Set(delta, hisTip);
                }
            }
        }

        private void OnApplicationQuit()
        {
            PlayerPrefs.SetFloat("Tip", Const.GetTip());
            PlayerPrefs.SetString("QuitTime", System.DateTime.Now.ToString());
            PlayerSaveData.Save();
        }

        private void OnApplicationFocus(bool focus)
        {
            if (focus == false)
            {
                PlayerPrefs.SetFloat("Tip", Const.GetTip());
                PlayerPrefs.SetString("QuitTime", System.DateTime.Now.ToString());
            }
        }

        private IEnumerator CloseLoading()
        {
            // After 10 seconds the hand-make view is shown once so its instance can be handed to
            // makeSystem, then hidden again.
            yield return new WaitForSeconds(10);
            image.gameObject.SetActive(false);
            MonoSingleton<MilkTeaManager>.Instance.makeSystem.SetUI(MonoSingleton<UIManager>.Instance.ShowView<UIHandMake>());
            MonoSingleton<UIManager>.Instance.HideViews<UIHandMake>();
            MonoSingleton<SoundManager>.Instance.PlaySound(curMapData.music, SoundManager.SoundType.Back);
        }



        public void CostHire (bool normal)
        {
            // Subtracts the normal or senior hire price without checking the balance.
            Statistics.golds -= normal ? curMapData.nomalHirePrice : curMapData.seniorHirePrice;
        }

        public static bool IsPointerOverUIObject()
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            // Counts a hit from any raycaster the event system uses, not just UI graphics.
            return results.Count > 0;
        }

        private void LoadFirst()
        {
            for (int i = 0; i < firsts.Count; i++)
            {
                if (PlayerPrefs.HasKey(firsts[i]))
                {
                    // Stepping i back after a removal keeps the next key from being skipped.
                    firsts.RemoveAt(i);
                    i--;
                }
            }
        }

        public bool IsFirstTime(string key)
        {
            return firsts.Contains(key);
        }

        public void ActiveFirst(string key)
        {
            // Only a key still marked first time is written, so repeat calls do nothing.
            if (IsFirstTime(key))
            {
                PlayerPrefs.SetInt(key, 0);
                firsts.Remove(key);
            }
        }
        public void LoadData(PlayerSaveData playerSaveData)
        {
            // Saved arrays are copied into new lists, and a doll id of 0 or less means no current
            // doll.
            _statistics = playerSaveData.statistics + new Statistics();
            dollSystem.dolls = playerSaveData.dolls.ToList();
            dollSystem.remainingTime = playerSaveData.dollRemainingTime;
            dollSystem.unlockedId = playerSaveData.unlocked_doll_Id.ToList();
            if (playerSaveData.curDollId > 0)
            {
                dollSystem.curDoll = Assets.LoadData<DollData>(playerSaveData.curDollId);
            }
        }
        
        #endregion
    }
}
