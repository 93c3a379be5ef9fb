/*
 * Checks a first start with no save and then a quit and restart on the same data folder. The first
 * test compares the starting state with preset 0 and map 100, then follows the loading screen
 * until the main view and map music appear. The second test plays a few upgrades and claims, quits
 * so the game writes its save files, and checks that the next start restores gold, machines,
 * staff, doll and quest progress.
 */
using System.IO;
using System.Linq;
using MilkTea;
using UnityEngine;
using Xunit;

namespace MilkTea.Tests
{
    public class FirstRunTests : GameTest
    {
        [Fact]
        public void FirstRunLoadsThePresetAndShowsTheShop()
        {
            Start();
            var preset = Assets.LoadData<PresetData>(0);
            var map = Assets.LoadData<MapData>(100);

            // Gold comes from pCurrency[1] and leaflets from pCurrency[3]. Visit rate and crowd
            // growth come from the map.
            Assert.Equal(preset.pCurrency[1], Stats.golds);
            Assert.Equal(preset.pCurrency[3], Stats.leafLetCount);
            Assert.Equal(map.presetMt_3, Stats.visitRate);
            Assert.Equal(map.presetMt_21, Stats.crowdsIncrease);
            foreach (var (id, count) in preset.pIngredient)
            {
                Assert.Equal(count, MilkTeaManager.Instance.Inventory.inventory[id]);
            }
            Assert.Equal(preset.pCommodity, MilkTeaManager.Instance._unlocked);
            Assert.Equal(preset.pStaff, StaffManager.Instance.Staffs.Select(s => s.StaffData.id));
            // The starting quests are the tasks whose first type is 0, in load order.
            Assert.Equal(Assets.LoadDatas<TaskData>().Where(t => t.type[0] == 0).Select(t => t.id),
                Game.questSystem.curTaskDatas.Select(t => t.id));
            Assert.Equal(9010, Game.dollSystem.curDoll.id);
            // The staff board (11106) replaces the recipe board (11210) in the same welcome view.
            Assert.Equal(Assets.LoadData<BoardData>(11106).text, View<UIWelceome>().welcomeText.text);

            // At 9 s the loading view is still up and no background music plays. By 10.5 s loading
            // is gone and the map's music and the main view are shown.
            var early = Play("wait 9", "screen");
            Assert.Contains("[Loading]", early);
            Assert.DoesNotContain("sound: bgm", early);

            var later = Play("wait 1.5", "screen");
            Assert.DoesNotContain("[Loading]", later);
            Assert.Contains("sound: " + map.music, later);
            Assert.Contains("[UIMain]", later);
            Assert.Contains($"Gold: {preset.pCurrency[1]}", later);
        }

        [Fact]
        public void QuittingSavesAndTheNextStartLoadsTheSave()
        {
            Start();
            // Upgrades the first machine, then slot 9's machine. It then claims the first quest
            // and the first popularity reward, which changes gold, the gained-gold counter and the
            // quest lists.
            Play("wait 1", "click UIWelceome/Close", "click UIMain/Machine", "click UIMachineUpgrade/Upgrade",
                "click UIMachineUpgrade/Slots/Slot9", "click UIMachineUpgrade/Upgrade",
                "click UIMain/Quest", "click UIQuest/List/Slot[0]/Claim", "click UIStatus/PopularityIcon", "click UIPopularQuest/List/Slot[0]/Claim");
            var (gold, gained) = (Stats.golds, Stats.goldAddCount);
            var machineIds = MilkTeaManager.Instance.Machines.Select(m => m.MachineData.id).ToList();
            // The first machine goes from 101 to 102, and the ninth becomes 802.
            Assert.Equal((102, 802), (machineIds[0], machineIds[8]));

            Restart();
            // Quitting writes the save and the prefs file into the test's data folder.
            Assert.True(File.Exists(Path.Combine(DataPath, "aaaa.dat")));
            Assert.True(File.Exists(Path.Combine(DataPath, "PlayerPrefs.json")));
            // One frame lets the loaded scene settle before its state is read.
            Play("wait 1");

            Assert.Equal((gold, gained), (Stats.golds, Stats.goldAddCount));
            // Both machine upgrades are counted across the restart.
            Assert.Equal(2, Stats.machineUpgrageCount);
            Assert.Equal(machineIds, MilkTeaManager.Instance.Machines.Select(m => m.MachineData.id));
            Assert.Equal(Assets.LoadData<PresetData>(0).pCommodity, MilkTeaManager.Instance._unlocked);
            Assert.Equal(3, StaffManager.Instance.Staffs.Count);
            Assert.Equal(9010, Game.dollSystem.curDoll.id);
            Assert.Contains(9010, Game.dollSystem.unlockedId);
            // The welcome view is only shown on a first run.
            Assert.Null(View<UIWelceome>());
            // The claimed quest (id 1) and popularity reward (level 0) stay claimed, the waiting tasks stay moved in.
            var quests = Game.questSystem;
            Assert.Equal(new[] { 1 }, quests.compeleteId);
            Assert.Equal(new[] { 2, 3, 6, 4, 5 }, quests.curTaskDatas.Select(t => t.id));
            Assert.Equal(new[] { 0 }, quests.finishedPopularDatas.Select(p => p.id));
            Assert.Equal(new[] { 20, 50, 100 }, quests.todoPopularDatas.Select(p => p.id));
        }
    }
}
