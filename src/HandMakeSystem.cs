/*
 * Runs the hand-made drink minigame: three gauges, indexed by MakeType, fill while their buttons
 * are held and keep filling as the speed runs down after release. A tap starts a ramp coroutine on
 * that button toward speed 10, a release starts a decay coroutine toward 0, and Update fills every
 * held gauge each frame. SetCurrentTea picks the drink whose particle texture and star rating are
 * used, and CompeleteMilkTea turns the three percents into a star and ten stored drinks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MilkTea
{
    public class HandMakeSystem : MonoBehaviour
    {
        public enum MakeType
        {
            Temperatur,
            Mixed,
            Sugar
        }
        
        public struct HandMakeData
        {
            public HandMakeSystem.MakeType makeType;
            public float speed;
            public float percent;
            public bool isInTap;
            
            public HandMakeData(HandMakeSystem.MakeType makeType)
            {
                this.makeType = makeType;
                this.speed = 0f;
                this.percent = 0f;
                this.isInTap = false;
            }
        }
        
        /// <summary>
        /// Elements are structs, so code writes through handMakeDatas[i].field, which changes the
        /// array slot itself; copying an element to a local first would leave the gauge unchanged.
        /// </summary>
        private HandMakeData[] handMakeDatas = new HandMakeData[3];
        public ParticleSystem particle;

    
        private bool isTaped;
        private UIHandMake ui;
        private int curMilkTeaId;
        private ParticleSystem.EmissionModule emission;
        public Material material;
        
        private List<int> unlockedCap = new List<int>() { 200, 201};

        private void Awake()
        {
           // Cached once; every gauge writes rateOverTime through this one module, so the gauges
           // share a single emission rate.
           emission = particle.emission;
           for (int i = 0; i < handMakeDatas.Length; i++)
           {
               // Index i doubles as the MakeType value, so handMakeDatas[(int)type] finds the
               // entry of that type.
               handMakeDatas[i] = new HandMakeData((MakeType)i);
           }
        }

        private float GetSpeed(float curSpeed, float restTime)
        {
            return Mathf.Lerp(curSpeed, 5, restTime - Time.deltaTime);
        }

        public void OnTapDown(MakeType type, HandMakeBtn handMakeBtn)
        {
            handMakeDatas[(int)type].speed = 5.5f;
            handMakeDatas[(int)type].isInTap = true;
            // Stops this button's running ramp or decay coroutine, so only one of them drives this
            // gauge's speed.
            handMakeBtn.StopAllCoroutines();
            handMakeBtn.StartCoroutine(StartSpeed((int)type));
            particle.Play();
            // Loads the particle texture named in the current drink's data, from a fixed folder,
            // for the tapped gauge.
            switch (type)
            {
                case MakeType.Temperatur:
                    material.mainTexture = Assets.LoadAsset<Texture2D>("Assets/Texture/加料粒子/" + Assets.LoadData<CommodityData>(curMilkTeaId).temperatureImage + ".png");
                    break;
                case MakeType.Mixed:
                    material.mainTexture = Assets.LoadAsset<Texture2D>("Assets/Texture/加料粒子/" + Assets.LoadData<CommodityData>(curMilkTeaId).mixedImage + ".png");
                    break;
                case MakeType.Sugar:
                    material.mainTexture = Assets.LoadAsset<Texture2D>("Assets/Texture/加料粒子/" + Assets.LoadData<CommodityData>(curMilkTeaId).sugarImage + ".png");
                    break;
            }

        }

        public void InTap(int index)
        {
            // The check comes before the add, so percent can end above 100 by one frame's step,
            // e.g. 99 + 10 × 0.2 = 101.
            if (handMakeDatas[index].percent < 100)
            {
                    handMakeDatas[index].percent += handMakeDatas[index].speed * Time.deltaTime;  
                    ui.UpdateSlider(index, handMakeDatas[index].percent);
            }
        }

        public void OnTapUp(HandMakeBtn handMakeBtn)
        {
            isTaped = false;
            handMakeDatas[(int)handMakeBtn.makeType].isInTap = false;
            handMakeBtn.StopAllCoroutines();
            handMakeBtn.StartCoroutine(End((int)handMakeBtn.makeType));
            print("end");
           
        }

        IEnumerator End(int index)
        {
            float t = Const.GetHandMakeSpeedTime((MakeType)index);
            float total = handMakeDatas[index].speed;
            // Decay lasts total/5 × t seconds and lowers speed by 5/t per second: from speed 10
            // with t = 2 the timer starts at 4 s and speed falls 10, 7.5, and so on to 0 at 4 s.
            float timer = (total / 5) * t;
            while (handMakeDatas[index].speed > 0)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    timer = 0;
                }
                emission.rateOverTime = handMakeDatas[index].speed / 2;
                // Fills the gauge here because isInTap is already false and Update no longer does.
                InTap(index);
                handMakeDatas[index].speed = timer / t * 5;
                yield return null;
            }
            
            handMakeDatas[index].speed = 0;
        }

        /// <summary>
        /// Zeroing speed makes a running End loop exit at its next while check; StartSpeed
        /// recomputes speed from its own timer and keeps going.
        /// </summary>
        public void EndNow(int index)
        {
            handMakeDatas[index].speed = 0;
        }

        IEnumerator StartSpeed(int index)
        {
            float t = Const.GetHandMakeSpeedTime((MakeType)index);
            float total = handMakeDatas[index].speed;
            float timer = 0;
            while (handMakeDatas[index].speed < 10)
            {
                timer += Time.deltaTime;
                if (timer <= 0)
                {
                    timer = 0;
                }
                emission.rateOverTime = handMakeDatas[index].speed / 2;
                // Speed is timer/t × total, with total the 5.5 seeded on tap: it drops from 5.5 to
                // near 0 on the first frame, then with t = 2 reaches 10 after about 3.6 s and is
                // pinned there.
                handMakeDatas[index].speed = timer / t * total;
                yield return null;
            }
            
            handMakeDatas[index].speed = 10;
        }

        // Update is called once per frame
        void Update()
        {
            for (int i = 0; i < handMakeDatas.Length; i++)
            {
                if (handMakeDatas[i].isInTap)
                {
                    InTap(i);
                }
            }
           
        }

        public void SetUI(UIHandMake uIHandMake)
        {
            ui = uIHandMake;
        }

        public void CompeleteMilkTea(out int star)
        {
            // Percents are passed in MakeType order: Temperatur, Mixed, Sugar.
            star = Const.GetHandMakeStar(Assets.LoadData<CommodityData>(curMilkTeaId), handMakeDatas[0].percent,
                handMakeDatas[1].percent,
                handMakeDatas[2].percent);

            float[] percents = handMakeDatas.Select(a => a.percent).ToArray();
            
            // Adds ten copies of the finished drink, each with the same star and percents; the
            // message below states the same count.
            for (int i = 0; i < 10; i++)
            {
                MonoSingleton<MilkTeaManager>.Instance.Storage.AddMilkTea(new MilkTea(curMilkTeaId, star, true, percents));
            }

            MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("获得" + Assets.LoadData<CommodityData>(curMilkTeaId).name + "x" + "10");
        }

        public void SetCurrentTea(int id)
        {
            curMilkTeaId = id;
            // Resets every gauge for the new drink; coroutines already running on buttons are not
            // stopped here and keep writing speed.
            for (int i = 0; i < handMakeDatas.Length; i++)
            {
                handMakeDatas[i].speed = 0;
                handMakeDatas[i].isInTap = false;
                handMakeDatas[i].percent = 0;
            }
        }

        public bool IsCapUnlocked(int capData)
        {
            return unlockedCap.Contains(capData);
        }
    }
}
