/*
 * Plays scripted sessions of the milk tea shop and checks what the screen prints and what the
 * managers hold afterwards. Each test calls Start first, then moves time and input forward with
 * Play commands (wait, click, tap, screen) and reads the text that the screen command returns.
 * Some tests set game state directly through the singleton managers before playing on, so that a
 * single case can be reached quickly. The tests cover queueing and rating customers, staff
 * refilling machines, tour groups arriving by car, storage sales, drink quality and rating codes,
 * and the queue cap.
 */
using System.Linq;
using MilkTea;
using UnityEngine;
using Xunit;

namespace MilkTea.Tests
{
    public class ShopTests : GameTest
    {
        /// <summary>
        /// These shortcuts read Instance on every access, so they always reach the manager that is
        /// current after Start.
        /// </summary>
        static MilkTeaManager Tea => MilkTeaManager.Instance;
        static CustomerManager Customers => CustomerManager.Instance;

        [Fact]
        public void CustomersQueueBuyAndRate()
        {
            Start();
            // With nobody at work the storage stays empty, so the first queuer waits out its patience.
            StaffManager.Instance.Staffs.ForEach(s => s.WorkArea = WorkArea.None);
            // The customer has waited 12 plus 19 seconds, with the welcome panel closed in
            // between, and is now showing a text bubble.
            var talk = Play("wait 12", "click UIWelceome/Close", "wait 19", "screen");
            Assert.Contains("[UITextBubble]", talk);

            // After 16 more seconds the customer's patience runs out, so it leaves with the
            // disappoint sound and an image bubble that shows the text of board entry 11011.
            var left = Play("wait 16", "screen");
            Assert.Contains("sound: disappoint", left);
            Assert.Contains("[UIImageBubble]", left);
            Assert.Contains("Text: " + Assets.LoadData<BoardData>(11011).text, left);

            // The drink is put straight into storage so that the next customer can buy it; the
            // sale of 10 brings the gold shown to 2010.
            Tea.Storage.AddMilkTea(new MilkTea(10000, 10, false));
            var sold = Play("click UIWelceome/Close", "wait 0.5", "screen");
            Assert.Contains("sound: buy", sold);
            Assert.Contains("Gold: 2010", sold);
            Assert.Contains("Text: +$10", sold);
            // The +$10 text is gone within a second, and the image bubble is gone within three
            // more.
            Assert.DoesNotContain("+$10", Play("wait 1", "screen"));
            Assert.DoesNotContain("[UIImageBubble]", Play("wait 3", "screen"));

            var ratings = Play("tap Rating Board", "screen");
            Assert.Contains("[UIRatings]", ratings);
            Assert.Contains("Review: Too slow, I'm leaving.", ratings);
            // There are two ratings: one from the customer who left unserved and one from the
            // customer who bought.
            Assert.Equal(2, Customers.GetRatings().Count);
        }

        [Fact]
        public void StaffRefillIngredientMachinesAndMilkTeaMachinesFillTheStorage()
        {
            Start();
            // After 10.5 seconds the machines have raised their calls and every staff member is
            // busy with one of them.
            Play("wait 10.5");
            // The milk tea machines found no stock and called every ingredient machine; the three staff
            // answered the first three calls.
            Assert.All(Tea.IngredientMachines, m => Assert.NotEqual(MachineState.None, m.CurrentState));
            Assert.All(StaffManager.Instance.Staffs, s => Assert.True(s.IsBusy));

            // Twelve seconds later the first machine is full and a freed staff member is standing
            // at the fourth machine, working it.
            Play("wait 12");
            var first = Tea.IngredientMachines[0];
            Assert.Equal(first.MachineData.stock, first.CurrentStock);
            var fourth = Tea.IngredientMachines[3];
            Assert.Equal(MachineState.Working, fourth.CurrentState);
            Assert.Equal(fourth.InteractPosition, (Vector2)fourth.Staff.transform.position);

            // Another 38 seconds lets the milk tea machines turn ingredients into drinks in
            // storage; the panel shows the count out of a cap of 100.
            var storage = Play("wait 38", "tap Storage", "screen");
            // The default drink, at full quality: every machine level and staff skill meets its needs.
            var tea = Tea.Storage.MilkTeas[0];
            Assert.Equal(10000, tea.id);
            Assert.Equal(10, tea.quality);
            Assert.Contains($"Count: {Tea.Storage.MilkTeas.Count}/100", storage);
        }

        [Fact]
        public void ATourGroupIsAcceptedServedAndPaid()
        {
            Start();
            Play("wait 12", "click UIWelceome/Close", "wait 12", "tap TravelCar", "click UITraveler/Accept");
            var car = Customers.GetCar(0);
            var group = car.travelData;
            // The accepted group's entries add up to ten customers.
            Assert.Equal(10, group.customerId.Sum(c => c.num));

            Play("wait 8");
            var travellers = Object.FindObjectsOfType<Customer>().Where(c => c.isTravel).ToList();
            Assert.Equal(10, travellers.Count);
            // Eight seconds after accepting, all ten travellers have spawned and at least one has
            // reached a queue position.
            Assert.Contains(travellers, c => c.isOnQueuePos);

            // After 42 more seconds the result view shows the pleased count and an ad reward
            // button, with no state line.
            var done = Play("wait 42", "screen");
            var good = Customers.GetCurGoodCount();
            Assert.Contains($"GoodCount: {good}人满意", done);
            Assert.Contains("ADReward: button", done);
            Assert.DoesNotContain("State:", done);

            var gold = Stats.golds;
            // The reward ingredient is the first perfect entry only when all ten customers were
            // pleased; any lower count uses the first basic entry.
            var (ingredient, count) = good == 10 ? group.perfectIngre[0] : group.basicsIngre[0];
            var stock = Tea.Inventory.inventory[ingredient];
            Assert.Contains("[UICommonConfirm]", Play("click UITraveler/ADReward", "screen"));
            // The ad reward doubles both payouts; for example, a reward of 5 with 8 pleased
            // customers adds 80 gold, and an ingredient count of 3 adds 6 stock.
            Assert.Equal(gold + 2 * group.goldReward * good, Stats.golds);
            Assert.Equal(stock + 2 * count, Tea.Inventory.inventory[ingredient]);
            Play("wait 5");
            Assert.True(car == null);
        }

        [Fact]
        public void AFullStorageKeepsTheMilkTeaMachinesIdleUntilItsStockIsUpgraded()
        {
            Start();
            int[] Stocks() => Tea.IngredientMachines.Select(m => m.CurrentStock).ToArray();
            // Every ingredient machine is filled and storage is brought to 100, so nothing should
            // be made or used up.
            foreach (var machine in Tea.IngredientMachines) machine.CurrentStock = machine.MachineData.stock;
            for (int i = 0; i < 100; i++) Tea.Storage.AddMilkTea(new MilkTea(10000, 10, false));
            var stocks = Stocks();

            Play("wait 0.5");
            Assert.All(Tea.MilkTeaMachines, m => Assert.Equal(MachineState.None, m.CurrentState));
            Assert.Equal(stocks, Stocks());

            // Loading the storage with 802 makes room again, and within 0.1 seconds the milk tea
            // machines start and draw ingredients.
            Tea.Storage.Load(802);
            Play("wait 0.1");
            Assert.All(Tea.MilkTeaMachines, m => Assert.NotEqual(MachineState.None, m.CurrentState));
            Assert.NotEqual(stocks, Stocks());
        }

        [Fact]
        public void AcceptingACarThatStillDrivesUnloadsItsGroupOnce()
        {
            Start();
            // Refusing and then accepting a car that is still driving in must spawn its ten
            // travellers once, not twice.
            Play("wait 40", "click UIWelceome/Close", "tap TravelCar", "click UITraveler/Refuse", "click UITraveler/Accept", "wait 10");
            Assert.Equal(10, Object.FindObjectsOfType<Customer>().Count(c => c.isTravel));
        }

        [Fact]
        public void TheGroupsInfoStaysOpenAcrossSlotsAndRefusingTheLastCarClosesThePanel()
        {
            Start();
            // Selecting slot 1 and then slot 2 keeps the info open and switches it to the group's
            // second customer.
            var screen = Play("wait 12", "click UIWelceome/Close", "wait 14", "tap TravelCar", "click UITraveler/Slots/Slot1",
                "click UITraveler/Slots/Slot2", "screen");
            var second = Assets.LoadData<CustomerData>(Customers.GetCar(0).travelData.customerId[1].customer);
            Assert.Contains("Info/Name: " + second.name, screen);

            // With only one car present, refusing it closes the traveller panel.
            Assert.DoesNotContain("[UITraveler]", Play("click UITraveler/Refuse", "screen"));
        }

        /// <summary>
        /// The arguments are the customer's temperature taste, the drink quality, whether it is
        /// handmade, the handmade flavours, the expected code and the drink id; needQuality is 2,
        /// so quality 2 meets it and quality 1 falls short.
        /// </summary>
        [Theory]
        [InlineData(new[] { 0, 0, 0 }, -1, false, null, 0)] // -1: no drink
        [InlineData(new[] { 0, 0, 0 }, 2, false, null, 1)]
        [InlineData(new[] { 0, 0, 0 }, 1, false, null, 2)]
        [InlineData(new[] { 0, 3, 0 }, 2, false, null, 6)]
        [InlineData(new[] { 0, 3, 0 }, 2, true, new[] { 0f, 0f, 0f }, 1)]
        [InlineData(new[] { 1, 0, 0 }, 2, true, new[] { 1f, 0f, 0f }, 3)]
        [InlineData(new[] { 0, 2, 0 }, 2, true, new[] { 0f, 2f, 0f }, 1)] // level 2 has no code
        [InlineData(new[] { 2, 0, 0 }, 2, false, null, 1, 10003)]
        public void RateGivesTheCodeOfTheDrink(int[] taste, int quality, bool handmade, float[] flavor, int code, int id = 10000)
        {
            Start();
            // Classic Milk Tea (10000) has the table flavours 1, 3, 1 and Cocoa Cream Tea (10003) 2, 2, 3;
            // a handmade one is rated on its own.
            var customer = Assets.InstantiateGameObject<Customer>("Customer", null);
            customer.CustomerData = new CustomerData { temperature = taste, needQuality = 2 };
            // A negative quality stands for no drink at all, which rates as code 0.
            var drink = quality < 0 ? null : new MilkTea(id, quality, handmade, flavor);
            Assert.Equal(code, customer.Rate(drink));
        }

        [Fact]
        public void StorageSellsTheFirstMatchingDrinkForItsPrice()
        {
            Start();
            var storage = Tea.Storage;
            var gold = Stats.golds;
            storage.AddMilkTea(new MilkTea(10000, 5, false));
            storage.AddMilkTea(new MilkTea(10001, 9, false));
            storage.AddMilkTea(new MilkTea(10000, 8, false));

            // Of the two drinks with id 10000, the one added first (quality 5) is sold for 10 gold
            // and plays the buy sound.
            Assert.True(storage.TryProvideMilkTea(10000, out var sold));
            Assert.Equal(5, sold.quality);
            Assert.Equal(gold + 10, Stats.golds);
            Assert.Contains("sound: buy", Output.ToString());
            // The remaining qualities are sorted before comparing, so the order that storage keeps
            // does not matter here.
            Assert.Equal(new[] { 8, 9 }, storage.MilkTeas.Select(t => t.quality).OrderBy(q => q));

            // Asking for an id that storage lacks returns false with null, and leaves gold and
            // count unchanged.
            Assert.False(storage.TryProvideMilkTea(10002, out var none));
            Assert.Null(none);
            Assert.Equal(gold + 10, Stats.golds);
            Assert.Equal(2, storage.MilkTeas.Count);
        }

        [Fact]
        public void QualityLosesAPointPerMachineLevelAndStaffSkillBelowTheRecipe()
        {
            Start();
            var amy = StaffManager.Instance.Staffs[0];
            var bob = StaffManager.Instance.Staffs[1];
            // Machines nobody has worked count as level 0: Classic Milk Tea needs 1 on the first two.
            Assert.Equal(8, Tea.GetQuality(Assets.LoadData<CommodityData>(10000), amy));

            // Amy's skills 8, 8, 8, 7, 7, 7 become the machines' levels; her wrap skill is 8, Bob's 2.
            foreach (var machine in Tea.IngredientMachines) machine.Work(amy);
            var recipe = new CommodityData { machineQuality = new[] { 8, 9, 1, 8, 1, 7, 8 } };
            // Starting from 10, Amy loses a point on the second machine (8 below 9) and one on the
            // fourth (7 below 8), giving 8; Bob also loses one for wrapping (2 below 8), giving 7.
            Assert.Equal(8, Tea.GetQuality(recipe, amy));
            Assert.Equal(7, Tea.GetQuality(recipe, bob));
        }

        [Fact]
        public void MachinesMakeTheCurrentDrinkOnceThenTheDefaultAndTakeNothingWhenShort()
        {
            Start();
            int[] Stocks() => Tea.IngredientMachines.Select(m => m.CurrentStock).ToArray();
            // With five of each ingredient, Pearl takes 2, 1, 1, 2, 1, 1; the default drink then
            // takes one of each.
            foreach (var machine in Tea.IngredientMachines) machine.CurrentStock = 5;
            var pearl = Assets.LoadData<CommodityData>(10001);
            Tea.CurrentMilkTea = pearl;

            Assert.Same(pearl, Tea.GetMilkTeaToMake());
            // Making the current drink clears it, so the next call falls back to the default.
            Assert.Null(Tea.CurrentMilkTea);
            Assert.Equal(new[] { 3, 4, 4, 3, 4, 4 }, Stocks());
            Assert.Equal(10000, Tea.GetMilkTeaToMake().id);
            Assert.Equal(new[] { 2, 3, 3, 2, 3, 3 }, Stocks());

            // Pearl needs 2 of the first: the default is made and Pearl stays current.
            foreach (var machine in Tea.IngredientMachines) machine.CurrentStock = 1;
            Tea.CurrentMilkTea = pearl;
            Assert.Equal(10000, Tea.GetMilkTeaToMake().id);
            Assert.Same(pearl, Tea.CurrentMilkTea);

            // The default drink emptied every machine; with only the first machine refilled,
            // nothing can be made and no stock is taken.
            Tea.IngredientMachines[0].CurrentStock = 1;
            Assert.Null(Tea.GetMilkTeaToMake());
            Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, Stocks());
        }

        [Fact]
        public void TheQueueTakesNoMoreThanTheMapsCapAndTheRestWalkPast()
        {
            Start();
            // Raising the crowd, visits and visit rate floods the street with customers, so the
            // queue fills to the map's cap and the rest pass by.
            Stats.crowds = 300;
            Stats.visits = 300;
            Stats.visitRate = 100;
            Play("wait 5");
            Assert.Equal(Game.CurMapData.presetMt_4, Customers.QueueCustomersCount);
            Assert.True(Customers.PassByCustomersCount > 0);
        }

        [Fact]
        public void TwoCarsWaitOrThreeOnceTheFrontIsAcceptedWhileThePanelPagesAndRefuses()
        {
            Start();
            Play("wait 60", "click UIWelceome/Close");
            Assert.Equal(2, Customers.GetCurCarCount());
            var second = Customers.GetCar(1).travelData;

            // Paging moves the panel to the second car, and the panel shows that car's reward per
            // person.
            Play("tap TravelCar", "click UITraveler/NextPage");
            Assert.Equal(1, View<UITraveler>().curIndex);
            Assert.Contains($"UnitMoney: ￥{second.goldReward}/每人", Screen());
            // Closed on the second page and opened again on the first car: it can be accepted or refused.
            var reopened = Play("click UITraveler/Close", "tap TravelCar", "screen");
            Assert.Contains("Accept: button", reopened);
            Assert.Contains("Refuse: button", reopened);
            // With two cars, two page steps from the first car wrap back around to index 0.
            Play("click UITraveler/NextPage", "click UITraveler/NextPage");
            Assert.Equal(0, View<UITraveler>().curIndex);

            var refused = Customers.GetCar(0);
            // Six seconds after the refusal the refused car is gone and the second car has moved
            // to the front.
            Play("click UITraveler/Refuse", "wait 6");
            Assert.True(refused == null);
            Assert.Same(second, Customers.GetCar(0).travelData);
            // The blocked timer let a new car in at once when the refused one left.
            Assert.Equal(2, Customers.GetCurCarCount());

            // Accepting the front car lets a third car arrive within 12.5 seconds, and 18 seconds
            // later there are still three.
            Play("click UITraveler/Accept", "wait 12.5");
            Assert.Equal(3, Customers.GetCurCarCount());
            Play("wait 18");
            Assert.Equal(3, Customers.GetCurCarCount());
        }
    }
}
