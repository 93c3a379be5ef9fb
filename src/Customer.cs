/*
 * Models one queued customer: it chooses the milk tea it wants, turns a served milk tea into a
 * reaction code, and shows timed bubbles above itself. UpdateMilkTea sets MilkTeaWantToBuy from
 * CustomerData, and Rate compares a served tea with CustomerData's temperature levels and quality
 * need. Talk, TalkMoney and RateBubble each start a coroutine that opens a UIManager view at the
 * customer's screen position and later closes it. The bubble fields hold the open views so that
 * ClearTalk and OnDisable can close them early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.Serialization;

namespace MilkTea
{
    public class Customer : Unit
    {
        public CustomerData CustomerData { get; set; }
        public CommodityData MilkTeaWantToBuy { get; private set; }

        private const float TalkDuration = 3f;
        private Coroutine _talkCoroutine;
        private UITextBubble _bubble;
        private UITextBubble _moneyBubble;
        private UIImageBubble _rateImageBubble;

        public GameObject travelMark;

        public bool isOnQueuePos;

        public bool isTravel;

        /// <summary>
        /// Keeps the isTravel flag and the travelMark object's visibility in step; writing the
        /// field directly would leave the mark as it was.
        /// </summary>
        public void SetTravel(bool isTravel)
        {
            this.isTravel = isTravel;
            travelMark.SetActive(isTravel);
        }

        void OnDisable()
        {
            ClearTalk();
            // Disabling stops MoneyCoroutine, which would have closed the money bubble.
            if (_moneyBubble != null)
            {
                _moneyBubble.Close();
                _moneyBubble = null;
            }
        }

        public void UpdateMilkTea()
        {
            try
            {
                // Falls through to DefaultMilkTea in four cases: the flavor list is empty, the
                // Tools.RandomTrue roll on flavorProbability fails, the drawn id isn't unlocked,
                // or anything in the block throws.
                if (CustomerData.flavor.Length > 0 && Tools.RandomTrue(CustomerData.flavorProbability))
                {
                    int flavor = CustomerData.flavor.Random();
                    if (MonoSingleton<MilkTeaManager>.Instance.IsUnlocked(flavor))
                    {
                        MilkTeaWantToBuy = Assets.LoadData<CommodityData>(flavor);
                        // Only this branch also pushes the choice to
                        // MilkTeaManager.CurrentMilkTea; the default fallback below leaves that
                        // property unchanged.
                        MonoSingleton<MilkTeaManager>.Instance.CurrentMilkTea = MilkTeaWantToBuy;
                        return;
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            MilkTeaWantToBuy = MonoSingleton<MilkTeaManager>.Instance.DefaultMilkTea;
        }

        /// <summary>
        /// Returns 0 for no tea and 1 when nothing matched and quality is enough. It returns 2 for
        /// quality below needQuality, and 3 to 8 for a slot whose level (1 or 3) equals the
        /// customer's. Several hits are collected and one is drawn. Example: handmade flavor
        /// [1,2,3] against temperature [1,0,3] collects 3 and 8, plus 2 if quality is short.
        /// </summary>
        public int Rate(MilkTea milkTea)
        {
            if (milkTea == null)
            {
                return 0;
            }
            // The pooled list goes back to the pool when the method returns, so options must not
            // be kept beyond it.
            using var pool = UnityEngine.Pool.CollectionPool<List<int>, int>.Get(out var options);

            var data = Assets.LoadData<CommodityData>(milkTea.id);

            // Handmade teas carry their own float levels in milkTea.flavor; other teas use the int
            // levels in their CommodityData record.
            if (milkTea.handmake)
            {
                for (int i = 0; i < 3; i++)
                {
                    float value = milkTea.flavor[i];
                    // Only levels 1 and 3 on a matching slot have a code; 0 and 2 give none.
                    if (value == CustomerData.temperature[i] && (value == 1f || value == 3f))
                    {
                        int index = (i, value) switch
                        {
                            (0, 1f) => 3,
                            (0, 3f) => 4,
                            (1, 1f) => 5,
                            (1, 3f) => 6,
                            (2, 1f) => 7,
                            (2, 3f) => 8,
                        };
                        options.Add(index);
                    }
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    int value = data.flavor[i];
                    if (value == CustomerData.temperature[i] && (value == 1 || value == 3))
                    {
                        int index = (i, value) switch
                        {
                            (0, 1) => 3,
                            (0, 3) => 4,
                            (1, 1) => 5,
                            (1, 3) => 6,
                            (2, 1) => 7,
                            (2, 3) => 8,
                        };
                        options.Add(index);
                    }
                }
            }

            if (milkTea.quality < CustomerData.needQuality)
            {
                options.Add(2);
            }

            // With no collected code the result is 1; otherwise one code is drawn via Random(), so
            // the same tea can rate differently on each call.
            return options.Count > 0 ? options.Random() : 1;
        }

        /// <summary>
        /// 清理气泡
        /// </summary>
        public void ClearTalk()
        {
            if (_bubble != null)
            {
                _bubble.Close();
                _bubble = null;
            }

            // Stopping the old coroutine keeps it from later opening or closing a bubble after a
            // newer Talk has started.
            if (_talkCoroutine != null)
            {
                StopCoroutine(_talkCoroutine);
            }
        }
        //更换台词
        public void Talk(string content, float delay = 0)
        {
            // Any bubble or coroutine from an earlier Talk is closed first, so at most one speech
            // bubble shows at a time.
            ClearTalk();
            _talkCoroutine = StartCoroutine(TalkCoroutine(content, delay));
        }
        public void TalkMoney(string content, float delay)
        {
            // Not kept in _talkCoroutine, so ClearTalk leaves it running; only OnDisable closes
            // its bubble early.
            StartCoroutine(MoneyCoroutine(content, delay));
        }
        private IEnumerator TalkCoroutine(string content, float delay)
        {
            // Counts the delay down by frame time, so a delay of 0 or less shows the bubble on the
            // first step.
            while (delay > 0)
            {
                delay -= Time.deltaTime;
                yield return null;
            }

            _bubble = MonoSingleton<UIManager>.Instance.ShowNewView<UITextBubble>();
            _bubble.SetContent(content);
            float timer = TalkDuration;
            // Repositions the bubble every frame for TalkDuration (3 s) so that it follows the
            // customer as it moves.
            while (timer > 0)
            {
                _bubble.transform.position = Camera.main.WorldToScreenPoint(transform.position);
                timer -= Time.deltaTime;
                yield return null;
            }

            _bubble.Close();
            _bubble = null;
        }

        private IEnumerator MoneyCoroutine(string content, float delay)
        {
            while (delay > 0)
            {
                delay -= Time.deltaTime;
                yield return null;
            }

            _moneyBubble = MonoSingleton<UIManager>.Instance.ShowNewView<UITextBubble>();
            _moneyBubble.SetContent(content);
            // Placed once, 2 world units above the customer, and not moved during the 1 second it
            // shows.
            _moneyBubble.transform.position = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0,2,0));

            yield return new WaitForSeconds(1);
            _moneyBubble.Close();

            _moneyBubble = null;
        }

        public void RateBubble(bool isGood)
        {
            // Hosted on the GameManager instance, so the rating coroutine doesn't depend on this
            // customer's GameObject staying active.
            MonoSingleton<GameManager>.Instance.StartCoroutine(RateCoroutine(isGood));
        }

        private IEnumerator RateCoroutine(bool isGood)
        {
            _rateImageBubble = MonoSingleton<UIManager>.Instance.ShowNewView<UIImageBubble>();
            _rateImageBubble.Set(isGood);
            _rateImageBubble.transform.position = Camera.main.WorldToScreenPoint(transform.position);
            float t = 0;
            while (t < 2f)
            {
                _rateImageBubble.UpdateAlphaAndPos();
                // t grows at half the frame time until it reaches 2, so the bubble fades and moves
                // for about 4 seconds.
                t += Time.deltaTime / 2;
                yield return null;
            }
            _rateImageBubble.Close();
            _rateImageBubble = null;
        }
    }
}
