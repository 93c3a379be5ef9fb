/*
 * Runs the shop's customers and tour buses. Each frame it turns crowd statistics into pooled
 * walkers, some of whom join a snaking queue. The head of the queue is served from storage or
 * leaves after waiting too long, and each outcome is rated into a rolling review list that sets
 * the score. Tour cars are spawned on a timer and lined up at three stops. Accepting the head car
 * unloads its customers into the queue without the normal size cap, and the car leaves after a
 * reward or refusal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Pool;
using Random = UnityEngine.Random;

namespace MilkTea
{
    /// <summary>
    /// Customer objects come from one pool, and the pool callbacks keep _passByCustomers in step:
    /// getting an object adds it to the set and releasing it removes it.
    /// </summary>
    public class CustomerManager : Manager<CustomerManager>
    {
        #region Field

        /// <summary>
        /// 10s
        /// </summary>
        private const float StatisticsTimeInterval = 10f;
        /// <summary>
        /// Seconds between chatter rounds; Talk adds frame time until this is reached and then
        /// resets to zero.
        /// </summary>
        private const float TalkTimeInterval = 15f;
        /// <summary>
        /// 顾客数量变化阈值
        /// </summary>
        private const int UnitThreshold = 10;
        /// <summary>
        /// 半数
        /// </summary>
        private const int HalfUnitThreshold = 5;
        /// <summary>
        /// 排队区
        /// </summary>
        private BoxCollider2D _queueRegion;

        /// <summary>
        /// 过时区
        /// </summary>
        private BoxCollider2D _passRegion;
        /// <summary>
        /// 队列坐标
        /// </summary>
        private Vector3[] _queuePositions;
        /// <summary>
        /// 对象池父物体
        /// </summary>
        private Transform _customerRoot;
        /// <summary>
        /// 顾客对象池
        /// </summary>
        private ObjectPool<Customer> _customerPool;
        /// <summary>
        /// 过时的顾客
        /// </summary>
        private readonly HashSet<Customer> _passByCustomers = new HashSet<Customer>();
        /// <summary>
        /// NPC等待队列
        /// </summary>
        private readonly LinkedList<Customer> _queueCustomers = new LinkedList<Customer>();
        /// <summary>
        /// 当前NPC
        /// </summary>
        private Customer _currentCustomer;
        /// <summary>
        /// 已等待的时间
        /// </summary>
        private float _elapsedWaitingTime;
        /// <summary>
        /// 统计计时
        /// </summary>
        private float _statisticsTimer;
        /// <summary>
        /// Talk lines grouped by (type, subType). Here type 1 is pass-by chatter, 2 is queue
        /// chatter, 4 is a review after a served order and 5 is a review after leaving unserved,
        /// with the rating as subType.
        /// </summary>
        private ILookup<(int type, int subType), TalkData> _talks;
        private float _talkTimer;
        private RatingsBoard _ratingsBoard;

        /// <summary>
        /// 生成卡车位置
        /// </summary>
        private Vector3 carPosition;

        /// <summary>
        /// 旅游生成区域
        /// </summary>
        private Vector3 customerPosition;

        /// <summary>
        /// 旅游生成区域
        /// </summary>
        public Transform customerPositionTrans;
        /// <summary>
        /// 当前队列人数
        /// </summary>
        private int curMemberCount = 0;
        
        /// <summary>
        /// 最大队列人数
        /// </summary>
        private int maxMemberCount;

        /// <summary>
        /// The last 50 ratings, oldest first; AddRating drops the oldest once a 51st arrives.
        /// </summary>
        private readonly Queue<RatingInfo> _ratingsQueue = new Queue<RatingInfo>();
        /// <summary>
        /// Reused buffer that GetRatings refills on every call, so a returned list changes on the
        /// next call.
        /// </summary>
        private readonly List<RatingInfo> _ratings = new List<RatingInfo>(50);
        /// <summary>
        /// 当前旅行团购买数量
        /// </summary>
        private int curGoodCount = 0;

        /// <summary>
        /// 当前购买数量
        /// </summary>
        private int curTravelBought = 0;

        private List<CustomerData> customerDatas = new List<CustomerData>(30);
        /// <summary>
        /// 车辆队列，依次为head -> tail
        /// </summary>
        private List<TravelCar> cars = new List<TravelCar>(3);

        /// <summary>
        /// 当前旅游团数据
        /// </summary>
        private TravelerData curTravel;

        /// <summary>
        /// 旅游团车辆，起点与终点座标
        /// </summary>
        private Vector3 carStartPos;
        private Vector3 carOutPos;

        /// <summary>
        /// 车辆预制体
        /// </summary>
        public TravelCar carPrefab;

        /// <summary>
        /// 车辆存放位置
        /// </summary>
        public Transform carTrans;
        /// <summary>
        /// 车辆到达位置
        /// </summary>
        public Transform[] carPosTrans;

        /// <summary>
        /// Car stops: index 0 is where an accepted car unloads, index 1 is where a newly offered
        /// car waits, and index 2 is the next slot back.
        /// </summary>
        private Vector3[] carStopPoss = new Vector3[3];
        /// <summary>
        /// 车辆开始位置，车辆终点位置
        /// </summary>
        public Transform carStartPosTrans;
        public Transform carOutPosTrans;

        /// <summary>
        /// When set, Rate reports tour progress to it and tells it when the tour is complete.
        /// </summary>
        [HideInInspector] public UITraveler uiTraveler;
        
        #endregion
        #region Property

        /// <summary>
        /// Counts active customers that are walking past and are not in the queue; tour customers
        /// are taken out of the set as soon as they spawn.
        /// </summary>
        public int PassByCustomersCount => _passByCustomers.Count;

        public int QueueCustomersCount => _queueCustomers.Count;

        #endregion
        #region Method

        /// <summary>
        /// Pulls scene objects by name, so "Queue Region", "Pass Region" and "Rating Board" must
        /// exist. The queue region must be found before InitializeQueuePositions runs, and
        /// carPosTrans needs at least three entries.
        /// </summary>
        protected override async Task OnInit()
        {
            _customerRoot = new GameObject("Customer Root").transform;
            
            _customerPool = new ObjectPool<Customer>(CreateCustomer, OnGetCustomer, OnReleaseCustomer,
                maxSize: 10000);

            _queueRegion = GameObject.Find("Queue Region").GetComponent<BoxCollider2D>();
            
            _passRegion = GameObject.Find("Pass Region").GetComponent<BoxCollider2D>();
            
            // ToLookup allows several lines per key, and Random() then picks one of them.
            _talks = Assets.LoadDatas<TalkData>().ToLookup(i => (i.type, i.subType));
            _ratingsBoard = GameObject.Find("Rating Board").GetComponent<RatingsBoard>();

            // The map's presetMt_4 caps how many non-tour customers may queue at once.
            maxMemberCount = MonoSingleton<GameManager>.Instance.CurMapData.presetMt_4;
            InitializeQueuePositions();

            carStartPos = carStartPosTrans.position;
            carOutPos = carOutPosTrans.position;

            customerPosition = customerPositionTrans.position;
            for(int a = 0; a < 3; a++)
            {
                carStopPoss[a] = carPosTrans[a].position;
            }
            // Tour customers get off the accepted car, which stands at the first stop.
            carPosition = carStopPoss[0];
        }

        /// <summary>
        /// The order matters: statistics spawn walkers first, then the queue head is served, so a
        /// customer released this frame is already out of the pass-by set before Talk walks it.
        /// </summary>
        private void Update()
        {
            CalculateCustomerStatistics();
            
            DealWithQueue();
            Talk();

            CheckCar();
        }

        private void Talk()
        {
            // Talk does nothing until 15 seconds have built up, then runs one round and starts
            // counting again.
            if (_talkTimer < TalkTimeInterval)
            {
                _talkTimer += Time.deltaTime;
                return;
            }
            _talkTimer = 0f;
            foreach (var pass in _passByCustomers)
            {
                // The chance argument falls by 9 for each pass-by customer, so a busy street
                // chatters less; at 5 walkers it is already negative.
                if (Tools.RandomTrue(40 - _passByCustomers.Count * 9))
                {
                    pass.Talk(_talks[(1, 0)].Random().say, Random.Range(0f, 8f));
                }
            }
            foreach (var queue in _queueCustomers)
            {
                if (Tools.RandomTrue(40 - _passByCustomers.Count * 7))
                {
                    queue.Talk(_talks[(2, 0)].Random().say, Random.Range(0f, 5f));
                }
            }
        }

        /// <summary>
        /// 计时刷新在场顾客数量
        /// </summary>
        private void CalculateCustomerStatistics()
        {
            // Statistics is the shared GameManager object, so changes to crowds and visits here
            // persist there.
            Statistics statistics = MonoSingleton<GameManager>.Instance.Statistics;

            //计时
            if (_statisticsTimer < StatisticsTimeInterval)
            {
                _statisticsTimer += Time.deltaTime;
            }
            else
            {
                _statisticsTimer = 0f;
                // Every 10 seconds the map's growth rates are added to the crowds and visits
                // pools.
                statistics.crowds += statistics.crowdsIncrease;
                statistics.visits += statistics.visitsIncrease;
            }

            //计算变化后的顾客数量
            while (_customerPool.CountActive * UnitThreshold < statistics.crowds)
            {
                //当前从队列中走过的顾客
                statistics.crowds -= UnitThreshold;
                if (statistics.visits >= UnitThreshold && Tools.RandomTrue(statistics.visitRate))
                {
                    //走到队列的人数变多
                    statistics.visits -= UnitThreshold;
                    AddOnePassByCustomer(true);
                }
                else
                {
                    statistics.crowds += HalfUnitThreshold;
                    AddOnePassByCustomer(false);
                }
            }
        }

        /// <summary>
        /// 处理排队
        /// </summary>
        private void DealWithQueue()
        {
            // A new head is picked only once the previous one has been dequeued, and it is asked
            // for its order once.
            if (_currentCustomer == null && _queueCustomers.First != null)
            {
                _currentCustomer = _queueCustomers.First.Value;
                _currentCustomer.UpdateMilkTea();
            }

            if (_currentCustomer == null || _currentCustomer.MilkTeaWantToBuy == null)
            {
                return;
            }

            Customer customer = _currentCustomer;
            // The wait timer starts only after the head reaches its queue spot, so time spent
            // walking is not counted.
            if (!customer.isOnQueuePos)
            {
                return;
            }
            //如果现有库存可以满足要求
            if (MonoSingleton<MilkTeaManager>.Instance.Storage.TryProvideMilkTea(customer.MilkTeaWantToBuy.id
                    , out MilkTea milkTea))
            {
                Rate(customer, milkTea);
                customer.TalkMoney("+$" + customer.MilkTeaWantToBuy.price, 0f);
                DequeueFirst();
                return;
            }

            //没等到离开
            if (_elapsedWaitingTime > customer.CustomerData.waitingTime)
            {
                Rate(customer, null);
                // The first walk-out also shows a one-time help board; ActiveFirst stores the flag
                // so it never shows again.
                if (MonoSingleton<GameManager>.Instance.IsFirstTime("UnBuyCustomer"))
                {
                    MonoSingleton<GameManager>.Instance.ActiveFirst("UnBuyCustomer");
                    MonoSingleton<UIManager>.Instance.ShowView<UIWelceome>().Set(
                        Assets.LoadData<BoardData>(11011).text,
                        Assets.LoadData<BoardData>(11011));
                }
                DequeueFirst();
                MonoSingleton<SoundManager>.Instance.PlaySound("disappoint");
            }
            else
            {
                _elapsedWaitingTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Returns the rolling ratings oldest first, in the shared buffer.
        /// </summary>
        public List<RatingInfo> GetRatings()
        {
            _ratings.Clear();
            _ratings.AddRange(_ratingsQueue);
            return _ratings;
        }
        
        /// <summary>
        /// A rating of 1 counts as good. Tour customers add to curTravelBought and curGoodCount,
        /// and the tour panel is told it is complete exactly when the tenth one is rated.
        /// </summary>
        private void Rate(Customer customer, MilkTea milkTea)
        {
            int rating = customer.Rate(milkTea);
            customer.RateBubble(rating == 1);
            if (customer.isTravel)
            {
                curTravelBought++;
                if (rating == 1) curGoodCount++;
                if (uiTraveler != null) uiTraveler.UpdateInfo(cars[0].travelData);
                if (uiTraveler != null && curTravelBought == UnitThreshold) uiTraveler.OnCompelete();

            }
            // The review text depends on whether the order was served (4) or not (5) and on the
            // rating.
            string review = _talks[(milkTea == null ? 5 : 4, rating)].Random().say;
            AddRating(customer.CustomerData.image + "_Icon", review, rating);
            //说话
            if (Tools.RandomTrue(40))
            {
                customer.Talk(review);
            }
        }

        private void AddRating(string icon, string review, int rating)
        {
            _ratingsQueue.Enqueue(new RatingInfo(icon, review, rating));
            if (_ratingsQueue.Count > 50)
            {
                _ratingsQueue.Dequeue();
            }
            // The score is good ratings among the last 50, divided by 5 with integer division: 23
            // good gives 4, and 50 good gives the maximum of 10.
            MonoSingleton<GameManager>.Instance.Statistics.score = _ratingsQueue.Count(i => i.rating == 1) / 5;

            UIRatings r = MonoSingleton<UIManager>.Instance.FindView<UIRatings>();
            if (r != null)
            {
                r.UpdateRatings();
            }

            _ratingsBoard.UpdateRating();
        }

        /// <summary>
        /// Must only run while the queue has a first node; it also clears the current customer and
        /// the wait timer so the next head starts fresh.
        /// </summary>
        private void DequeueFirst()
        {
            //保证distance的逻辑，只对非旅游客减1
            if (!_queueCustomers.First.Value.isTravel)
            {
                // Only non-tour customers were counted in when they joined, so only they are
                // counted out.
                curMemberCount--;
            }
            Dequeue(_queueCustomers.First);
            _currentCustomer = null;
            _elapsedWaitingTime = 0f;
        }
        
        
        /// <summary>
        /// 弹出队列
        /// </summary>
        private void Dequeue(LinkedListNode<Customer> node)
        {
            Customer customer = node.Value;
            customer.ClearTalk();
            // The customer walks left at the same height to the pass region's left edge and
            // returns to the pool only on arrival.
            Vector3 position = customer.transform.position;
            position.x = _passRegion.bounds.min.x;
            customer.MoveTo(position).Complete += _ =>
            {
                _customerPool.Release(customer);
            };

            // The node is removed at once, so GoForward and later queue counts no longer include
            // the leaving customer.
            _queueCustomers.Remove(node);

            GoForward();
        }

        /// <summary>
        /// 队列前移
        /// </summary>
        private void GoForward()
        {
            // Every remaining customer is sent to the spot matching its new index, so the whole
            // line steps up one place.
            int index = 0;
            var node = _queueCustomers.First;
            while (node != null)
            {
                node.Value.MoveTo(_queuePositions[index++]);
                node = node.Next;
            }
        }
        
        /// <summary>
        /// The pooled customer is reset to non-tour and off-queue because objects are reused. It
        /// walks to the middle of the pass region and then either queues or keeps going.
        /// </summary>
        private Customer AddOnePassByCustomer(bool queue)
        {
            Customer customer = _customerPool.Get();
            customer.SetTravel(false);
            customer.isOnQueuePos = false;
            Bounds bounds = _passRegion.bounds;
            //随机从左边或者右边进入
            float startX = Tools.RandomTrue() ? bounds.max.x : bounds.min.x;
            float y = Random.Range(bounds.min.y, bounds.max.y);
            Vector2 startPosition = new Vector2(startX, y);
            customer.Teleport(startPosition);

            //走到最左边
            Vector2 firstPosition = new Vector2(bounds.center.x, y);
            customer.MoveTo(firstPosition).Complete += _ =>
            {
                //尝试排队
                if (queue && TryGetQueuePosition(_queueCustomers.Count, out var queuePosition))
                {
                    var path = customer.MoveTo(queuePosition);
                    customer.ClearTalk();
                    _passByCustomers.Remove(customer);
                    _queueCustomers.AddLast(customer);
                    curMemberCount++;

                    path.Complete += _ =>
                    {
                        customer.isOnQueuePos = true;
                    };
                }
                else
                {
                    // The end point mirrors the start across the centre: with edges -10 and 10 and
                    // a start at 10, the walker exits at -10.
                    customer.MoveTo(new Vector2(bounds.center.x * 2 - startPosition.x, y)).Complete += _ =>
                    {
                        _customerPool.Release(customer);
                    };
                }
            };
            return customer;
        }

        /// <summary>
        /// 查找队列位置
        /// </summary>
        private bool TryGetQueuePosition(int index, out Vector2 position)
        {
            // Capacity depends on curMemberCount, which leaves out tour customers, while the index
            // includes them.
            if (curMemberCount < maxMemberCount)
            {
                position = _queuePositions[index];
                return true;
            }
            position = default;
            return false;
        }

        /// <summary>
        /// 查找队列位置
        /// </summary>
        private void GetQueueTravel(int index, out Vector2 position)
        {
            position = _queuePositions[index];
        }

        /// <summary>
        /// 初始化队列位置
        /// </summary>
        private void InitializeQueuePositions()
        {
            if (_queueRegion == null)
            {
                throw new Exception("Queue region can not be null");
            }
            //玩家应该最多有多少个等待座位
            _queuePositions = new Vector3[(MonoSingleton<GameManager>.Instance.CurMapData.presetMt_4 + 10)];

            Bounds bounds = _queueRegion.bounds;
            Vector3 start = new Vector3(bounds.min.x, bounds.max.y);
            
            int curIndex = 0;
            // zMax is the number of rows of 7, rounded up: 15 spots give 3 rows, and the loop
            // returns once the 15th spot is filled.
            int zMax = _queuePositions.Length % 7 == 0 ? (_queuePositions.Length / 7) : _queuePositions.Length / 7 + 1;

            print(zMax);
            for (int z = 0; z < zMax; z++)
            {
                for (int x = 0; x < 7; x++)
                {
                    //偶数行反向排列
                    float offset = ((z % 2 == 0 ? x : (6 - x))) * 1.5f;
                    int baseLine = z * -1;
                    _queuePositions[z * 7 + x] = start + new Vector3(offset, baseLine);
                    curIndex++;
                    if (curIndex >= _queuePositions.Length)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 创建客户
        /// </summary>
        /// <returns></returns>
        private Customer CreateCustomer()
        {
            // A new customer gets a random CustomerData only when it is created; pooled reuse
            // keeps that data unless a caller replaces it.
            Customer customer = Assets.InstantiateGameObject<Customer>("Customer", _customerRoot);
            customer.name = $"Customer_{_customerPool.CountAll}";
            customer.CustomerData = Assets.LoadDatas<CustomerData>().Random();
            customer.imageID = customer.CustomerData.image;              //旅行团顾客单独使用
            return customer;
        }

        /// <summary>
        /// 开启对象执行的逻辑
        /// </summary>
        private void OnGetCustomer(Customer customer)
        {
            // Every customer from the pool starts in the pass-by set; tour and queue code remove
            // it when needed.
            customer.gameObject.SetActive(true);
            _passByCustomers.Add(customer);
        }

        /// <summary>
        /// 对象进入池中，关闭对象逻辑
        /// </summary>
        private void OnReleaseCustomer(Customer customer)
        {
            // Released customers are taken out of the pass-by set so Talk and PassByCustomersCount
            // ignore them.
            customer.gameObject.SetActive(false);
            _passByCustomers.Remove(customer);

        }

        /// <summary>
        /// 加入新的customer离开当前生成点
        /// </summary>
        /// <returns></returns>
        public Customer AddTravelCustmer(int id)
        {
            Customer customer = _customerPool.Get();
            customer.SetTravel(true);
            customer.isOnQueuePos = false;
            customer.CustomerData = Assets.LoadData<CustomerData>(id);
            customer.imageID = customer.CustomerData.image;              //旅行团顾客单独使用

            // OnGetCustomer has just added this customer to the pass-by set, so it is taken out
            // again at once.
            _passByCustomers.Remove(customer);
            Bounds bounds = _passRegion.bounds;
            customer.Teleport(customerPosition);
            

            //走到最左边
            Vector2 firstPosition = new Vector2(bounds.center.x, carPosition.y);
            customer.MoveTo(firstPosition).Complete += _ =>
            {
                GetQueueTravel(_queueCustomers.Count, out var queuePosition);
                var path = customer.MoveTo(queuePosition);
                customer.ClearTalk();
                _queueCustomers.AddLast(customer);
                    
                path.Complete += _ =>
                {
                    customer.isOnQueuePos = true;
                };
            };
            return customer;
        }
        #region 旅游团车来客逻辑

        /// <summary>
        /// 旅游车进入的条件判断
        /// </summary>
        /// <returns></returns>
        private bool CanAddTravelCar()
        {
            if (cars.Count > 1) //如果有两个以上的车
            {
                if (cars[0].isAccpet) //如果一个已经接受了
                {
                    return cars.Count < 3; //可以最多放3个车
                }
                //如果一个没接受
                return cars.Count < 2;
            }
            //最多只能2个车
            return true;
        }
        /// <summary>
        /// 增加旅游车
        /// </summary>
        public void AddTravelCar()
        {
            // The car is added to the list before its stop is picked, so cars.Count already
            // includes it.
            var travelCar = Instantiate(carPrefab, carStartPos, Quaternion.identity, this.carTrans);
            cars.Add(travelCar);
            MonoSingleton<SoundManager>.Instance.PlaySound("bus");
            // While the head is accepted it holds stop 0, so the new car goes one slot back
            // (second car to 1, third to 2). Otherwise stop 0 stays free: a lone new car goes to
            // stop 1.
            if (cars[0].isAccpet) //如果一个已经接受了,去后面一个地方
            {
                travelCar.StartMove(carStopPoss[cars.Count - 1]);
            }
            else
            {
                travelCar.StartMove(carStopPoss[cars.Count]);
            }
            
            
            
            //根据地图随机一个团
            int t = Random.Range(0, MonoSingleton<GameManager>.Instance.CurMapData.travelerList.Length);
            travelCar.Set(Assets.LoadData<TravelerData>(MonoSingleton<GameManager>.Instance.CurMapData.travelerList[t]));
        }

        /// <summary>
        /// 当车到达哪
        /// </summary>
        public void OnCarArrivePos(bool accept)
        {
            if (accept)  //如果到达接受时的位置
            {
                StartCoroutine(TravelCustomerDown());
            }
        }

        /// <summary>
        /// 接受旅游进入
        /// </summary>
        public void OnAcceptTravel()
        {
            cars[0].isAccpet = true;
            //移动到接受位置
            cars[0].StartMove(carStopPoss[0]);
            MonoSingleton<GameManager>.Instance.Statistics.travelCount++;
            if (cars.Count > 1)
            {
                StartCoroutine(AfterTime(1)); //让其他车子开始向前挪动
            }
        }

        /// <summary>
        /// 车子到达后上人
        /// </summary>
        /// <returns></returns>
        private IEnumerator TravelCustomerDown()
        {
            // Spawns the head car's customers entry by entry, num of each, one every half second.
            foreach (var item in cars[0].travelData.customerId)
            {
                for(int j = 0; j < item.num; j++)
                {
                    AddTravelCustmer(item.customer);
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }

        private void CheckTravelCustomers()
        {
        }

        /// <summary>
        /// 旅游完成后发放奖励
        /// </summary>
        /// <param name="ad">是否有广告，有-*2</param>
        public void OnTravelReward(bool ad)
        {
            Reward.GetTravelReward(cars[0].travelData, ad, curGoodCount);
            OnCarGone();
        }

        /// <summary>
        /// After the head car leaves, the next car, if any, becomes the head and moves to the
        /// waiting stop.
        /// </summary>
        public void RefuseCar()
        {
            OnCarGone();
            if (cars.Count > 0)
            {
                cars[0].StartMove(carStopPoss[1]);
            }
        }
        /// <summary>
        /// 当车子离开时
        /// </summary>
        private void OnCarGone()
        {
            TravelCar travelCarObj = cars[0];
            cars.RemoveAt(0);
            StartCoroutine(CarOut(travelCarObj, carOutPos));
            curGoodCount = 0;
            curTravelBought = 0;
        }

        /// <summary>
        /// After 4 seconds the car at targetIndex is checked, and the chain continues one index at
        /// a time up to the last car, 4 seconds apart.
        /// </summary>
        private IEnumerator AfterTime(int targetIndex)
        {
            yield return new WaitForSeconds(4); //停留时间长一点
            MonoSingleton<CustomerManager>.Instance.CheckNextCarPos(targetIndex);
            if(targetIndex < cars.Count - 1)
            {
                StartCoroutine(AfterTime(targetIndex + 1));
            }
        }

        public void CheckNextCarPos(int targetIndex)
        {
            // Cars already within 0.5 units of their stop are left alone.
            if(Vector3.Distance(cars[targetIndex].transform.position, carStopPoss[targetIndex]) >= 0.5f)
            {
                cars[targetIndex].StartMove(carStopPoss[targetIndex]);
            }
        }

        private IEnumerator CarOut(TravelCar carObj, Vector3 target)
        {
            // The car drives straight down at 1 unit per second until within 0.5 of the target,
            // snaps to it, and is destroyed.
            while (Vector3.Distance(carObj.transform.position, target) >= 0.5f)
            {
                carObj.transform.position += Vector3.down * Time.deltaTime;
                yield return null;
            }
            carObj.transform.position = target;
            Destroy(carObj.gameObject);
        }

        private float _timer;
        private void CheckCar()
        {
            // The timer keeps running while no car is allowed, so a car appears on the first
            // allowed frame after 18 seconds.
            _timer += Time.deltaTime;
            if (_timer >= 18 && CanAddTravelCar())
            {
                _timer = 0;
                AddTravelCar();
            }
        }

        #endregion

        /// <summary>
        /// True once ten tour customers have been rated, whether or not they were served.
        /// </summary>
        public bool isCompelete()
        {
            return curTravelBought >= UnitThreshold; 
        }

        public int GetCurGoodCount()
        {
            return curGoodCount;
        }

        /// <summary>
        /// Returns 0 while fewer than ten tour customers have been rated, 2 when all ten ratings
        /// were good, and 1 otherwise.
        /// </summary>
        public int GetFinishStateText()
        {
            if(curTravelBought >= UnitThreshold)
            {
                return curGoodCount == UnitThreshold ? 2 : 1;
            }
            else
            {
                return 0;
            }
        }

        public TravelCar GetCar(int index)
        {
            return cars[index];
        }

        public int GetIndex(TravelCar travelCar)
        {
            return cars.IndexOf(travelCar);
        }

        /// <summary>
        /// Lists the head car's basic ingredient rewards, one "namexcount" per line.
        /// </summary>
        public string GetCurRewardText(bool ad)
        {
            var text = "";
            foreach (var ingre in cars[0].travelData.basicsIngre)
            {
                text += Assets.LoadData<IngredientData>(ingre.id).name + "x" + ingre.count + "\n";
            }
            return text;                 
        }

        public int GetCurCarCount()
        {
            return cars.Count;
        }

        #endregion
    }
}
