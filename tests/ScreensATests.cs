/*
 * Drives the storage, drink chooser, hand-make, recipe unlock, ingredient inventory and staff
 * screens. Each class starts a fresh game, opens its screen through player commands, then compares
 * the printed screen with the model objects behind it. HandMakeTests also reads the private slider
 * data of the make system by reflection to follow speed and fill frame by frame.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MilkTea;
using UnityEngine;
using Xunit;

namespace MilkTea.Tests
{
    public class StorageScreenTests : GameTest
    {
        [Fact]
        public void TappingTheStorageListsItsDrinksAndOpensUpgradeHandMakeAndChooser()
        {
            Start();
            var storage = MilkTeaManager.Instance.Storage;
            // Adds one drink with quality 7, so the list shows exactly one drink with its star
            // images.
            storage.AddMilkTea(new MilkTea(10003, 7, false));

            var screen = Play("wait 1", "tap Storage", "screen");
            // The count line shows the stored drinks against a capacity of 100.
            Assert.Contains($"Count: {storage.MilkTeas.Count}/100", screen);
            Assert.Contains("Name: Classic Milk Tea", screen);
            // Each star stands for 2 quality points. Quality 7 gives three full stars and a half
            // fourth, and quality 10 later gives five full stars.
            Assert.Equal(new[] { "Half4", "Full1", "Full2", "Full3" },
                Regex.Matches(screen, @"Teas/Tea/Stars/(\w+): image").Select(m => m.Groups[1].Value));

            // Upgrade closes storage and opens the machine upgrade view on slot 9 with the Machine
            // toggle on.
            var upgrade = Play("click UIStorage/Upgrade", "screen");
            Assert.DoesNotContain("[UIStorage]", upgrade);
            Assert.Contains("Slots/Slot9: on", upgrade);
            Assert.Contains("Machine: on", upgrade);

            Assert.Contains("[UIHandMake]", Play("tap Storage", "click UIStorage/HandMake", "screen"));
            Assert.Contains("[UISelectMilkTea]", Play("tap Storage", "click UIStorage/Change", "screen"));
            // Each of the three buttons closes storage before opening its own view.
            Assert.Null(View<UIStorage>());
        }
    }

    public class SelectMilkTeaTests : GameTest
    {
        [Fact]
        public void OnlyAnUnlockedDrinkCanBeSelectedAsDefault()
        {
            Start();
            var chooser = Play("wait 1", "tap Storage", "click UIStorage/Change", "screen");
            // The chooser lists each drink once.
            Assert.Single(Regex.Matches(chooser, "Name: Classic Milk Tea"));

            // Picking a locked drink disables Select, so the default stays 10000.
            Assert.Contains("Select: button (disabled)", Play("click UISelectMilkTea/Teas/Tea[2]", "click UISelectMilkTea/Select", "screen"));
            Assert.Equal(10000, MilkTeaManager.Instance.DefaultMilkTea.id);

            // Picking the unlocked 10001 and selecting it changes the default and closes the
            // chooser.
            var after = Play("click UISelectMilkTea/Teas/Tea[1]", "click UISelectMilkTea/Select", "screen");
            Assert.Equal(10001, MilkTeaManager.Instance.DefaultMilkTea.id);
            Assert.DoesNotContain("[UISelectMilkTea]", after);
        }
    }

    public class HandMakeTests : GameTest
    {
        static readonly string[] Buttons = { "Temperature", "Mixed", "Sugar" };

        /// <summary>
        /// Waits past the loading screen before closing the welcome view and opening hand-make from
        /// storage.
        /// </summary>
        void OpenHandMake() => Play("wait 11", "click UIWelceome/Close", "tap Storage", "click UIStorage/HandMake");

        /// <summary>
        /// Reads the private handMakeDatas array of the make system and returns slider i: 0 is
        /// Temperature, 1 Mixed and 2 Sugar.
        /// </summary>
        static HandMakeSystem.HandMakeData Slider(int i) =>
            ((HandMakeSystem.HandMakeData[])typeof(HandMakeSystem).GetField("handMakeDatas", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(MilkTeaManager.Instance.makeSystem))[i];

        [Fact]
        public void HeldSlidersCompleteIntoTenHandmadeDrinks()
        {
            Start();
            OpenHandMake();
            // Pressing every slider does not show the Complete button yet.
            Assert.DoesNotContain("Complete: button", Play(Buttons.Select(b => "press UIHandMake/" + b).ToArray()));
            Play("wait 3");
            Play(Buttons.Select(b => "release UIHandMake/" + b).ToArray());
            // After release, 3 s of winding down leaves every slider between 25 and 35, which
            // brings up the Complete button.
            var ready = Play("wait 3", "screen");
            Assert.Contains("Complete: button", ready);
            Assert.All(View<UIHandMake>().sliders, s => Assert.InRange(s.value, 25, 35));

            var done = Play("click UIHandMake/Complete", "screen");
            var made = MilkTeaManager.Instance.Storage.MilkTeas.Where(m => m.handmake).ToList();
            // Completing stores ten handmade drinks of 10000, each with quality 10.
            Assert.Equal(10, made.Count);
            Assert.All(made, m => Assert.Equal((10000, 10), (m.id, m.quality)));
            Assert.Contains("Text: 获得Classic Milk Teax10", done);
            Assert.Contains("Exit: button", done);
            Assert.Equal(new[] { "Full1", "Full2", "Full3", "Full4", "Full5" },
                Regex.Matches(done, @"Stars/(\w+): image").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void SpeedRampsToTenWhileHeldThenWindsDownToZeroWhileFilling()
        {
            Start();
            OpenHandMake();
            Play("press UIHandMake/Temperature");
            // Samples speed after each of 50 frames of 0.05 s while the slider is held.
            var ramp = Enumerable.Range(0, 50).Select(_ => { Play("wait 0.05"); return Slider(0).speed; }).ToList();
            var below = ramp.TakeWhile(s => s < 10).ToList();
            // Before reaching 10, the speed only rises. It ends at exactly 10.
            Assert.Equal(below.OrderBy(s => s), below);
            Assert.Equal(10, ramp.Last());

            var held = Slider(0).percent;
            Play("release UIHandMake/Temperature");
            var last = Slider(0).speed;
            // Right after release the speed is still between 9 and 10.
            Assert.InRange(last, 9, 10);
            for (int i = 0; i < 50; i++)
            {
                Play("wait 0.05");
                // While winding down the speed never rises, and after 2.5 s it is 0.
                Assert.True(Slider(0).speed <= last);
                last = Slider(0).speed;
            }
            Assert.Equal(0, last);
            // Fill keeps growing while the speed winds down, and the UI slider mirrors the model's
            // percent.
            Assert.True(Slider(0).percent > held);
            Assert.Equal(Slider(0).percent, View<UIHandMake>().sliders[0].value);
        }
    }

    public class RecipeUnlockTests : GameTest
    {
        [Fact]
        public void UnlockNeedsGoldAndMaterialsThenShowsTheRecipe()
        {
            Start();
            var locked = Play("wait 1", "click UIMain/Recipe", "click UIMilkTeaUpgrade/Teas/Tea[2]", "screen");
            // The locked recipe lists two material counts of 5 and a gold cost of 500.
            Assert.Equal(new[] { "5", "5", "500" },
                Regex.Matches(locked, @"Locked/Needs/Need/Count: (\d+)").Select(m => m.Groups[1].Value));

            // One gold short, the unlock is refused with the shortage text and the recipe stays
            // locked.
            Stats.golds = 499;
            Assert.Contains("Text: 金币或材料不足", Play("click UIMilkTeaUpgrade/Locked/Unlock", "screen"));
            Assert.False(MilkTeaManager.Instance.IsUnlocked(10002));

            Stats.golds = 500;
            var unlocked = Play("click UIMilkTeaUpgrade/Locked/Unlock", "screen");
            Assert.True(MilkTeaManager.Instance.IsUnlocked(10002));
            var inventory = MilkTeaManager.Instance.Inventory.inventory;
            // Unlocking takes all 500 gold and 5 each of 3005 and 3006, which leaves 5 of each.
            Assert.Equal((0, 5, 5), (Stats.golds, inventory[3005], inventory[3006]));
            // The panel switches to the unlocked layout with the make time and no Unlock button.
            Assert.Contains("Unlocked/MakeTime: 5", unlocked);
            Assert.DoesNotContain("Locked/Unlock", unlocked);
        }

        [Fact]
        public void EnoughAllNeedsTheGoldAndEveryMaterialAndSkipsIdsBelowOne()
        {
            Start();
            var inventory = MilkTeaManager.Instance.Inventory;
            var fruit = Assets.LoadData<CommodityData>(10002);
            Assert.True(inventory.EnoughAll(fruit));

            // Using 6 of 3006 leaves less than recipe 10002 needs, so EnoughAll turns false.
            inventory.UseIngredient(3006, 6);
            Assert.False(inventory.EnoughAll(fruit));

            var free = ScriptableObject.CreateInstance<CommodityData>();
            // Ids 0 and −1 are skipped however many are asked for, so only the 20 of 3001 is
            // checked.
            free.unlockMaterial = new[] { (0, 99), (-1, 99), (3001, 20) };
            Assert.True(inventory.EnoughAll(free));
        }
    }

    public class InventoryScreenTests : GameTest
    {
        [Fact]
        public void MaterialToggleListsEveryIngredientAndReturnCloses()
        {
            Start();
            var screen = Play("wait 1", "click UIMain/Material", "screen");
            // The listed counts follow the preset's ingredient order and amounts.
            Assert.Equal(Assets.LoadData<PresetData>(0).pIngredient.Select(i => i.Item2.ToString()),
                Regex.Matches(screen, @"List/Slot/Count: (\d+)").Select(m => m.Groups[1].Value));

            var closed = Play("click UIIngredientInventory/Return", "screen");
            Assert.DoesNotContain("[UIIngredientInventory]", closed);
            // Return closes the inventory and turns the Material toggle on the main view back off.
            Assert.Contains("Material: off", closed);
        }
    }

    public class StaffScreenTests : GameTest
    {
        [Fact]
        public void StaffTogglesSetThePickedStaffsWorkArea()
        {
            Start();
            // Picks the second staff and clicks the Process and Wrap toggles, which turns those
            // areas off and leaves Ingredient.
            var screen = Play("wait 1", "click UIMain/Staff", "click UIStaff/List/Slot[1]", "click UIStaff/Process", "click UIStaff/Wrap", "screen");
            var bob = StaffManager.Instance.Staffs[1];
            Assert.Contains("Story: " + bob.StaffData.story, screen);
            Assert.Contains($"ProcessLv: {bob.GetWorkLevel(WorkArea.Process)}", screen);
            Assert.Contains("Favourites: Pearl Milk Tea", screen);
            Assert.Equal(WorkArea.Ingredient, bob.WorkArea);
            // The first staff keeps the All area, so the toggles only change the staff that was
            // picked.
            Assert.Equal(WorkArea.All, StaffManager.Instance.Staffs[0].WorkArea);

            // Picking a staff shows its own areas and writes nothing back.
            screen = Play("click UIStaff/List/Slot[0]", "screen");
            Assert.Contains("Process: on", screen);
            Assert.Equal(WorkArea.Ingredient, bob.WorkArea);
            // Coming back to the second staff shows its own Process toggle off.
            Assert.Contains("Process: off", Play("click UIStaff/List/Slot[1]", "screen"));
            Play("click UIStaff/Wrap");
            // Each area toggle flips one flag on the picked staff, so Wrap is added on top of
            // Ingredient.
            Assert.Equal(WorkArea.Ingredient | WorkArea.Wrap, bob.WorkArea);
        }

        [Fact]
        public void CallingMachinesTakeOnlyStaffWhoseAreaCoversThem()
        {
            Start();
            var staffs = StaffManager.Instance.Staffs;
            // Gives each staff a different area set. The third staff covers nothing and stays
            // idle.
            staffs[0].WorkArea = WorkArea.Process | WorkArea.Wrap;
            staffs[1].WorkArea = WorkArea.Ingredient;
            staffs[2].WorkArea = WorkArea.None;
            var ingredient = MilkTeaManager.Instance.IngredientMachines[0];
            var process = MilkTeaManager.Instance.IngredientMachines[3];
            var wrap = MilkTeaManager.Instance.MilkTeaMachines[0];
            foreach (var machine in new Machine[] { ingredient, process, wrap })
            {
                machine.CurrentState = MachineState.Calling;
            }

            // One frame is enough for calling machines to take a free staff.
            Play("wait 0.05");
            Assert.Same(staffs[1], ingredient.Staff);
            Assert.Same(staffs[0], process.Staff);
            // The first staff covers Wrap too but is already on the process machine, so the wrap
            // machine keeps calling with no staff.
            Assert.Null(wrap.Staff);
            Assert.Equal(MachineState.Calling, wrap.CurrentState);
            Assert.False(staffs[2].IsBusy);
        }
    }
}
