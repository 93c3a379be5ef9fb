/*
 * Drives recruiting, machine upgrades, publicity announcements, quests, popularity rewards and
 * leaflets, through both UI commands and direct calls. Announcement tests share MapManager timing.
 * Each staff adds its own amount to a region's progress when its time runs out, and popularity is
 * paid when progress crosses 50 and 100. Quest tests show how claiming moves the waiting tasks
 * into the current list and how each quest type reads one Statistics counter.
 */
using System.Collections.Generic;
using System.Linq;
using MilkTea;
using Xunit;

namespace MilkTea.Tests
{
    /// <summary>Recruit, machine upgrade, publicity, quests, popularity rewards and leaflets.</summary>
    public class ScreensBTests : GameTest
    {
        const string Welcome = "click UIWelceome/Close";
        /// <summary>
        /// Tests append a region number to this; region 2 is index 1 in the map calls.
        /// </summary>
        const string Region = "click UIPublicity/Map/MapModel_100/Toggles/Region";

        static TaskData Task(int id) => Assets.LoadData<TaskData>(id);

        [Fact]
        public void HiringChecksAndChargesGoldPerDrawAndAddsThePickedStaff()
        {
            Start();
            Play("wait 1", Welcome, "click UIMain/Hire");
            Stats.golds = 99;
            // Short of gold, a draw shows the shortage text and charges nothing.
            Assert.Contains("Text: 金币不足", Play("click UIRecruit/Menu/Normal", "screen"));
            Assert.Equal(99, Stats.golds);

            Stats.golds = 2000;
            Play("click UIRecruit/Menu/Normal", "click UIRecruit/Pick/Reroll", "click UIRecruit/Pick/Slots/Staff2");
            // Both the draw and the reroll cost 100, so 2000 becomes 1800.
            Assert.Equal(1800, Stats.golds);
            var picked = View<UIRecruit>().staffUISlots[1].id;
            Assert.Contains($"Pick/Slots/Staff2/Name: {Assets.LoadData<StaffData>(picked).name}", Screen());

            Play("click UIRecruit/Pick/Recruit");
            Assert.Equal(picked, StaffManager.Instance.Staffs.Last().StaffData.id);
            // The preset's three staff plus the new hire make 4.
            Assert.Equal(4, Stats.staffCount);
            Assert.Null(View<UIRecruit>());
        }

        [Fact]
        public void CandidatesAreDistinctUnhiredIdsWithinPopularityPaddedWithZero()
        {
            Start();
            var staff = StaffManager.Instance;
            // Gina (2104) needs popularity 30, Jack (2203) 60.
            Assert.Equal(new[] { 2101, 2102, 2103 }, staff.GetRandomStaffNormal(out int count).OrderBy(i => i));
            Assert.Equal(3, count);

            staff.AddStaff(2101);
            var normal = staff.GetRandomStaffNormal(out count);
            Assert.Equal(new[] { 2102, 2103 }, normal.Take(2).OrderBy(i => i));
            // Once 2101 is hired, only two candidates are left. The third slot is padded with 0
            // and count reports 2.
            Assert.Equal((0, 2), (normal[2], count));

            Stats.popularity = 60;
            // At popularity 60 the senior draw offers 2201, 2202 and 2203.
            Assert.Equal(new[] { 2201, 2202, 2203 }, staff.GetRandomStaffSenior(out count).OrderBy(i => i));
            Assert.Equal(3, count);
        }

        [Fact]
        public void UpgradingTheFirstMachineShowsTheNextLevelAndItsRewardBoard()
        {
            Start();
            var screen = Play("wait 1", Welcome, "click UIMain/Machine", "click UIMachineUpgrade/Upgrade", "screen");
            Assert.Equal(102, MilkTeaManager.Instance.Machines[0].MachineData.id);
            Assert.Contains("Slots/Slot1/Level: 2", screen);
            Assert.Contains("Level: Lv2+1", screen);
            // The 200 upgrade cost leaves 1800 of the 2000, and the upgrade adds 10 popularity.
            Assert.Contains("Gold: 1800", screen);
            Assert.Contains("Popularity: 10", screen);
            Assert.Equal(1, Stats.machineUpgrageCount);
            Assert.Contains("Text: 升级成功", screen);
            Assert.Contains("Text: " + Assets.LoadData<BoardData>(11301).text, screen);
        }

        [Fact]
        public void UpgradeIsRefusedAtMaxOrShortOfGold()
        {
            Start();
            var machine = MilkTeaManager.Instance.Machines[0];
            // 101 costs 200.
            Stats.golds = 199;
            Assert.False(machine.Upgrade(out var board));
            // 103 is the last level, so even 5000 gold is refused, with no board and nothing
            // changed.
            machine.Load(103);
            Stats.golds = 5000;
            Assert.False(machine.Upgrade(out board));
            Assert.Null(board);
            Assert.Equal((103, 5000, 0, 0), (machine.MachineData.id, Stats.golds, Stats.popularity, Stats.machineUpgrageCount));
        }

        [Fact]
        public void AnAnnouncementAddsTheStaffsQualityToTheRegionWhenItsTimeIsUp()
        {
            Start();
            // Starts the first staff announcing region 2, using the first duration option.
            Play("wait 1", Welcome, "click UIMain/Publicity", Region + "2", "click UIPublicity/Announce",
                "click UIPublicity/ChooseStaff/Start/One");
            var amy = StaffManager.Instance.Staffs[0];
            Assert.True(amy.IsAnnouncing());
            // A second staff promotes the same region for longer: its head stays when Amy's time is up.
            Play("click UIPublicity/Announce", "click UIPublicity/ChooseStaff/Staffs/Staff[1]", "click UIPublicity/ChooseStaff/Start/Two");

            // When the first announcement ends, region 2 gains the first staff's 53, and passing
            // 50 pays 20 popularity.
            Play("wait 10.1");
            Assert.False(amy.IsAnnouncing());
            Assert.True(StaffManager.Instance.Staffs[1].IsAnnouncing());
            Assert.Equal(53, MapManager.Instance.GetProgress(100, 1));
            Assert.Equal(20, Stats.popularity);
            var screen = Play(Region + "1", Region + "2", "screen");
            Assert.Contains("Region2/Text: 广告覆盖53 / 人流量+20 / 人气+50", screen);
            // The map still shows a head on region 2 because the second staff is still announcing
            // there.
            Assert.Contains("MapModel_100/Head2: image", screen);
        }

        [Fact]
        public void AtMostThreeAnnouncementsRunAndCompleteSoonFinishesOneAtOnce()
        {
            Start();
            Play("wait 1", Welcome, "click UIMain/Publicity");
            var map = MapManager.Instance;
            var staffs = StaffManager.Instance.Staffs;
            for (int i = 0; i < 3; i++)
            {
                Assert.False(map.IsAnnounceListMax());
                staffs[i].StartAnnounce(100, i, 301 + i);
                // Registers three announcements directly, one per region, each 1000 s long.
                map.StartAnnounce(100, staffs[i], 1000, i, 1);
            }
            Assert.True(map.IsAnnounceListMax());
            // With three running, the announce button shows the limit text and does not open the
            // staff chooser.
            Assert.Contains("Text: 宣传人员不能超过两个", Play("click UIPublicity/Announce", "screen"));
            Assert.DoesNotContain("ChooseStaff", Screen());

            map.CompeleteSoon(staffs[1]);
            // CompeleteSoon ends the second staff's announcement at once. Region 1 gains that
            // staff's 17 and the slot is freed.
            Assert.Equal(17, map.GetProgress(100, 1));
            Assert.False(staffs[1].IsAnnouncing());
            Assert.Null(map.GetPublicStaff(100, 1));
            Assert.False(map.IsAnnounceListMax());
        }

        [Fact]
        public void PopularityIsPaidAtHalfAndFullProgressWhenTheTimeIsUp()
        {
            Start();
            Play("wait 1", Welcome, "click UIMain/Publicity");
            var map = MapManager.Instance;
            var staffs = StaffManager.Instance.Staffs;
            // Two announcements on region 0, ending at 2 s and 4 s.
            map.StartAnnounce(100, staffs[1], 2, 0, 1);
            map.StartAnnounce(100, staffs[0], 4, 0, 1);

            Play("wait 1.9");
            Assert.Equal(0, map.GetProgress(100, 0));
            Play("wait 0.2");
            // At 2.1 s the first ends with +17. Progress 17 is below 50, so no popularity yet.
            Assert.Equal((17, 0), (map.GetProgress(100, 0), Stats.popularity));
            Play("wait 2");
            // At 4.1 s +53 brings progress to 70. Crossing 50 pays 20.
            Assert.Equal((70, 20), (map.GetProgress(100, 0), Stats.popularity));
            map.StartAnnounce(100, staffs[0], 1, 0, 1);
            Play("wait 1.1");
            // A third announcement adds 53 more, to 123. Crossing 100 pays 50, so popularity
            // totals 20 + 50 = 70.
            Assert.Equal((123, 70), (map.GetProgress(100, 0), Stats.popularity));
        }

        [Fact]
        public void ClaimingAMetQuestPaysAndMovesTheWaitingTasksIn()
        {
            Start();
            Stats.golds = 100;
            var screen = Play("wait 1", Welcome, "click UIMain/Quest", "screen");
            // Three staff meet the goal of two, and the button for the unmet gold quest is
            // disabled.
            Assert.Contains("List/Slot/Progress: 3/2", screen);
            // Earn $2500 in total counts gold ever gained (2000), not the balance.
            Assert.Contains("List/Slot/Progress: 2000/2500", screen);
            Assert.Contains("List/Slot/Claim: button (disabled)", screen);

            screen = Play("click UIQuest/List/Slot[0]/Claim", "screen");
            // The claimed quest pays 200 on top of the 100 balance.
            Assert.Equal(300, Stats.golds);
            Assert.DoesNotContain("Have 2 staff", screen);
            Assert.Contains("List/Slot/Des: Serve a tour group", screen);
            Assert.Contains("List/Slot/Des: Have 4 staff", screen);
        }

        [Fact]
        public void FinishingAQuestPaysOnceAndMovesEveryWaitingTask()
        {
            Start();
            var quests = Game.questSystem;
            // Replaces the waiting list, including task 1, which is already current.
            quests.restTaskDatas = new List<TaskData> { Task(4), Task(5), Task(6), Task(1) };
            Assert.True(quests.QuestFinish(Task(2)));
            Assert.Equal(2000 + 300, Stats.golds);
            Assert.Empty(quests.restTaskDatas);
            // Task 2 is removed and all four waiting tasks are appended in order. Ids 6 and 1
            // therefore appear twice.
            Assert.Equal(new[] { 1, 3, 6, 4, 5, 6, 1 }, quests.curTaskDatas.Select(t => t.id));
            Assert.Contains(2, quests.compeleteId);

            var pearls = MilkTeaManager.Instance.Inventory.inventory[3004];
            // Later finishes return false with nothing left waiting, but still pay: task 3 gives
            // 10 of 3004 and task 6 gives 500 gold.
            Assert.False(quests.QuestFinish(Task(3)));
            Assert.Equal(pearls + 10, MilkTeaManager.Instance.Inventory.inventory[3004]);
            Assert.False(quests.QuestFinish(Task(6)));
            Assert.Equal(2300 + 500, Stats.golds);
        }

        [Theory]
        [InlineData(1, "goldAddCount")]
        [InlineData(2, "machineUpgrageCount")]
        [InlineData(3, "staffCount")]
        [InlineData(4, "travelCount")]
        [InlineData(0, "staffCount")]
        public void AQuestIsMetOnceItsCounterReachesNum(int type, string counter)
        {
            Start();
            var task = new TaskData { questType = type, num = 5000 };
            // A large balance shows that type 1 reads goldAddCount and not the balance.
            Stats._golds = 9999;
            var field = typeof(Statistics).GetField(counter);
            field.SetValue(Stats, 4999);
            Assert.False(QuestSystem.IsMeet(task));
            field.SetValue(Stats, 5000);
            // Types 1 to 4 are met exactly at num. Type 0 is not met even when staffCount reaches
            // 5000.
            Assert.Equal(type > 0, QuestSystem.IsMeet(task));
        }

        [Fact]
        public void AMetPopularityRewardPaysOnceAndShowsClaimed()
        {
            Start();
            var screen = Play("wait 1", Welcome, "click UIStatus/PopularityIcon", "screen");
            Assert.Contains("List/Slot/State: 未领取", screen);
            // Popularity 5 reaches fame level 0 alone; level 20 is listed but can't be claimed yet.
            Assert.Single(screen.Split('\n'), line => line.Contains("Claim: button"));
            Assert.Contains("List/Slot/Target: 20", screen);
            var tea = MilkTeaManager.Instance.Inventory.inventory[3001];

            // Claiming twice pays once: 100 gold, giving 2100, plus 5 of 3001.
            screen = Play("click UIPopularQuest/List/Slot[0]/Claim", "click UIPopularQuest/List/Slot[0]/Claim", "screen");
            Assert.Equal(2100, Stats.golds);
            Assert.Equal(tea + 5, MilkTeaManager.Instance.Inventory.inventory[3001]);
            Assert.Contains("List/Slot/State: 已领取", screen);
            Assert.Contains("List/Slot/Claim: button (disabled)", screen);
            Assert.Contains("Text: " + Assets.LoadData<BoardData>(11401).text, screen);
        }

        [Fact]
        public void MaxRefillsLeafletsToTen()
        {
            Start();
            // The game starts with 5 of 10 leaflets. Max fills them to 10 and closes the leaflet
            // view.
            Assert.Contains("Count: 5/10", Play("wait 1", Welcome, "click UIStatus/LeafletIcon", "screen"));
            var screen = Play("click UILeaflet/Max", "screen");
            Assert.Equal(10, Stats.leafLetCount);
            Assert.Contains("Leaflets: 10/10", screen);
            Assert.DoesNotContain("[UILeaflet]", screen);
        }
    }
}
