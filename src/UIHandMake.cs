/*
 * Runs the hand-made drink screen. UpdateSlider feeds the flavor sliders, and once Check sees
 * every slider at 10 or more it reveals the complete button and the cap list. Completing stops
 * each HandMakeBtn, ends its make step, turns the drink into a star count and picks the cap slot
 * nearest the cap list's position. The screen also routes the secondary camera into a transparent
 * render texture shown by rawImage. InitSliderGood rotates three target arcs from a commodity's
 * flavor ranges.
 */
using MilkTea;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIHandMake : View
    {
        public Slider[] sliders;
        public Slider[] goodSliders;
        public Button completeBtn;
        public Button exitBtn;
        public Button exitBtn_big;
        public Image capImage;
        public GameObject capListObj;

        public Transform cupTrans;
        public UIHandMake_CapSlot slotPrefab;
        public GameObject successObj;
        public GameObject[] goodObj;
        public GameObject[] badObj;
        public StarObj starObj;
        public GameObject desTextObj;
        /// <summary>
        /// Filled once in InitCapSlot from the cap objects under cupTrans; ChooseCap searches it.
        /// </summary>
        private UIHandMake_CapSlot[] slots;
        public HandMakeBtn[] handMakes;

        public RenderTexture rt;
        public RawImage rawImage;

        protected override void OnInit()
        {
            completeBtn.onClick.AddListener(OnCompeleteBtnClick);
            exitBtn.onClick.AddListener(OnExitBtnClick);
            exitBtn_big.onClick.AddListener(OnExitBtnClick);
            InitCapSlot();

            // A 512x512 texture with a 16-bit depth buffer; the secondary camera draws into it and
            // rawImage displays it.
            rt = new RenderTexture(512, 512, 16);
            rawImage.texture = rt;
            GameManager.Instance.secCame.targetTexture = rt;
            GameManager.Instance.secCame.clearFlags = CameraClearFlags.SolidColor;
            // A solid-color clear with zero alpha leaves the background transparent, so only what
            // the camera renders shows in the raw image.
            Color color = GameManager.Instance.secCame.backgroundColor;
            color.a = 0;
            GameManager.Instance.secCame.backgroundColor = color;
        }

        /// <summary>
        /// Sets one slider, then rechecks whether all sliders have reached the threshold for
        /// completing.
        /// </summary>
        public void UpdateSlider(int index, float value)
        {
            sliders[index].value = value;
            Check();
        }

        private void OnCompeleteBtnClick()
        {
            int index = 0;
            // index follows the array order, so handMakes[i] must correspond to make step i in
            // makeSystem.
            foreach (var handMakeBtn in handMakes)
            {
                handMakeBtn.StopAllCoroutines();
                MilkTeaManager.Instance.makeSystem.EndNow(index);
                index++;
            }
            exitBtn.gameObject.SetActive(true);
            exitBtn_big.gameObject.SetActive(true);
            // The star count comes back through the out parameter and is shown by starObj.
            MilkTeaManager.Instance.makeSystem.CompeleteMilkTea(out int starNum);
            starObj.SetStar(starNum);
            starObj.gameObject.SetActive(true);
            ChooseCap();
            successObj.SetActive(true);
            completeBtn.gameObject.SetActive(false);
        }

        private void ChooseCap()
        {
            capListObj.gameObject.SetActive(false);
            capImage.gameObject.SetActive(true);
            // Picks the slot whose world position is closest to the cap list's position; the
            // hidden capListObj still has a usable transform position. First throws if slots is
            // empty.
            UIHandMake_CapSlot first = slots.OrderBy(a => Vector3.Distance(a.transform.position, capListObj.transform.position)).First(); 
            capImage.sprite = Assets.GetSprite(first.data.image);
        }

        private void OnExitBtnClick()
        {
            Close();
        }

        /// <summary>
        /// Returns at the first slider below 10, so the controls appear only once all are at 10 or
        /// more; e.g. values 12, 9, 30 stop at the second slider.
        /// </summary>
        private void Check()
        {
            foreach(var slider in sliders)
            {
                if (slider.value < 10) return;
            }
            completeBtn.gameObject.SetActive(true);
            capListObj.gameObject.SetActive(true);
            desTextObj.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets the screen each time it opens: sliders go to 0, result and cap are hidden, and
        /// the description is shown.
        /// </summary>
        protected override void OnShow()
        {
            starObj.gameObject.SetActive(false);
            foreach (var slider in sliders)
            {
                slider.value = 0;
            }
            completeBtn.gameObject.SetActive(false);
            exitBtn.gameObject.SetActive(false);
            exitBtn_big.gameObject.SetActive(false);
            capListObj.gameObject.SetActive(false);
            successObj.SetActive(false);
            capImage.gameObject.SetActive(false);
            desTextObj.gameObject.SetActive(true);
            UpdateSlots();
        }

        /// <summary>
        /// Item1 and Item2 act as start and end on a 0-100 scale mapped to a full turn: a start of
        /// 25 rotates the arc by -90 degrees, and its value is end minus start.
        /// </summary>
        public void InitSliderGood(CommodityData commodityData)
        {
            float temperature = -commodityData.flavorTemperature.Item1 / 100.0f * 360;
            float mixed = -commodityData.flavorMixed.Item1 / 100.0f * 360;
            float sugar = -commodityData.flavorSugar.Item1 / 100.0f * 360;

            goodSliders[0].value = commodityData.flavorTemperature.Item2 - commodityData.flavorTemperature.Item1;
            goodSliders[0].transform.rotation = Quaternion.Euler(0, 0, temperature);
            // Good shows while the start maps to less than half a turn; e.g. a start of 60 gives
            // -216, magnitude 216, so bad shows instead.
            goodObj[0].SetActive(Mathf.Abs(temperature) < 180);
            badObj[0].SetActive(Mathf.Abs(temperature) >= 180);

            goodSliders[1].value = commodityData.flavorMixed.Item2 - commodityData.flavorMixed.Item1;
            goodSliders[1].transform.rotation = Quaternion.Euler(0, 0, mixed);
            goodObj[1].SetActive(Mathf.Abs(mixed) < 180);
            badObj[1].SetActive(Mathf.Abs(mixed) >= 180);

            goodSliders[2].value = commodityData.flavorSugar.Item2 - commodityData.flavorSugar.Item1;
            goodSliders[2].transform.rotation = Quaternion.Euler(0, 0, sugar);
            goodObj[2].SetActive(Mathf.Abs(sugar) < 180);
            badObj[2].SetActive(Mathf.Abs(sugar) >= 180);

            // Resets the markers' world rotations so they stay upright even when they sit under a
            // rotated slider.
            for(int i = 0; i < 3; i ++)
            {
                goodObj[i].transform.rotation = Quaternion.identity;
                badObj[i].transform.rotation = Quaternion.identity;
            }
        }

        private void InitCapSlot()
        {
            var items = Assets.LoadDatas<CapData>();
            foreach (CapData item in items)
            {
                UIHandMake_CapSlot slot = Instantiate(slotPrefab, cupTrans);
                slot.gameObject.SetActive(true);
                slot.Set(item);
            }

            // The template is hidden before slots are collected; GetComponentsInChildren skips
            // inactive objects by default.
            slotPrefab.transform.SetAsLastSibling();
            slotPrefab.gameObject.SetActive(false);
            slots = cupTrans.GetComponentsInChildren<UIHandMake_CapSlot>();
        }

        private void UpdateSlots()
        {
            foreach(var slot in slots)
            {
                slot.Update();
            }
        }

        /// <summary>
        /// Copies a render texture into a new Texture2D of the same size. It makes the texture
        /// RenderTexture.active for ReadPixels, then restores whichever texture was active before.
        /// </summary>
        public static Texture2D GetRTPixels(RenderTexture rt)
        {
            RenderTexture currentActiveRT = RenderTexture.active;
            RenderTexture.active = rt;
            Texture2D tex = new Texture2D(rt.width, rt.height);
            tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            RenderTexture.active = currentActiveRT;
            return tex;
        }
    }
}
