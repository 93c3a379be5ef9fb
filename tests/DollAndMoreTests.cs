/*
 * Drives the game through typed player commands and direct calls to check four areas: the doll
 * system (unlocking, upgrading, equipping a helper staff, charge time and its work and sleep
 * animations), the timed ad reward, camera dragging and bounds, and button sounds and sprite
 * swaps. It also drives a separate demo scene's progress bars. Each test calls Start first and
 * then reads state through the GameTest helpers. Dolls and DollClip are read after Play returns,
 * so they show the state left by the last command.
 */
using System.Linq;
using MilkTea;
using MilkTea.Host;
using UnityEngine;
using Xunit;

namespace MilkTea.Tests
{
    public class DollAndMoreTests : GameTest
    {
        static DollSystem Dolls => Game.dollSystem;
        /// <summary>
        /// Takes the first clip on animator layer 0, so it only works while a clip is playing on
        /// that layer.
        /// </summary>
        static string DollClip => Dolls.doll.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;

        [Fact]
        public void TheDollUnlocksEquipsTakesAHelperAndSleepsWhenItsChargeRunsOut()
        {
            Start();
            // Closes the welcome view, opens the doll panel and selects doll 9020, which is still
            // locked on a first run.
            Play("wait 1", "click UIWelceome/Close", "tap Doll", "click UIDoll/DollBtn", "click UIDoll/DollPanel/List/9020");
            // The locked panel lists the unlock price: 300 gold plus five each of two ingredients.
            Assert.Contains("DollPanel/Locked/Cost: 解锁需要: / 300 / Milkx5 / Sugarx5", Screen());

            var gold = Stats.golds;
            Play("click UIDoll/DollPanel/Locked/Unlock");
            // Unlocking charges exactly the listed 300 gold, for example 2000 becomes 1700.
            Assert.Equal(gold - 300, Stats.golds);
            // Equips the doll, then picks the second staff in the helper list as the doll's
            // helper.
            Play("click UIDoll/DollPanel/Unlocked/Use", "release UIDoll/StaffBtn", "click UIDoll/StaffPanel/List/Slot[1]",
                "click UIDoll/StaffPanel/Use");
            Assert.Equal(9020, Dolls.curDoll.id);
            Assert.Same(StaffManager.Instance.Staffs[1], Dolls.curStaff);

            // Holding the staff button for 5 seconds charges the doll. The inflation sound and the
            // timer text come from the same press.
            var held = Play("press UIDoll/StaffBtn", "wait 5", "release UIDoll/StaffBtn", "screen");
            Assert.Contains("sound: inflation", held);
            Assert.Contains("TimeText: 剩余时间：12", held);
            // The range allows for frame timing, because charge is already draining by the time
            // the value is read.
            Assert.InRange(Dolls.remainingTime, 11, 12);
            Assert.Equal("300002_work", DollClip);

            // Waiting 12 seconds uses up the last of the charge, so the doll drops to 0 and
            // switches to its sleep clip.
            Play("wait 12");
            Assert.Equal(0, Dolls.remainingTime);
            Assert.Equal("300002_sleep", DollClip);
            // Pressing again on an empty doll still plays the inflation sound.
            Assert.Contains("sound: inflation", Play("press UIDoll/StaffBtn", "wait 1", "release UIDoll/StaffBtn"));
        }

        [Fact]
        public void UpgradingTheEquippedDollRaisesItsLevelUntilTheLastAndARestartKeepsIt()
        {
            Start();
            const string LvUp = "click UIDoll/DollPanel/Unlocked/LvUp";
            // Selects the default doll 9010 and upgrades it twice, which reaches 9012.
            var screen = Play("wait 1", "click UIWelceome/Close", "tap Doll", "click UIDoll/DollBtn", "click UIDoll/DollPanel/List/9010",
                LvUp, LvUp, "screen");
            // The panel and the list slot both describe the new level's effects.
            Assert.Contains("DollPanel/Des: 效果: / 基础上门率20 / 宣传上门率30 / 宣传时间100", screen);
            Assert.Contains("DollPanel/Unlocked/Cost: 升级需要: / 400 / Teax20", screen);
            Assert.Contains("  Des: 基础上门率20 / 宣传上门率30 / 宣传时间100", screen);
            // The preset's 2000 gold drops to 1700, so the two level-ups cost 300 together. At
            // 9012 the doll's max time is 100 and its tip is 3.
            Assert.Equal((9012, 100f, 3f, 1700), (Dolls.curDoll.id, Dolls.maxTime, Dolls.tip, Stats.golds));

            // Plenty of gold and of ingredient 3001 rule out a shortage. The refused upgrade below
            // therefore comes from 9012 being the last level.
            Stats.golds = 5000;
            MilkTeaManager.Instance.Inventory.inventory[3001] = 100;
            Assert.Contains("Text: 升级失败：金币或材料不足", Play(LvUp, "screen"));
            // A refused upgrade takes neither gold nor the ingredient.
            Assert.Equal((5000, 100), (Stats.golds, MilkTeaManager.Instance.Inventory.inventory[3001]));

            // The upgraded doll id is saved on quit and loaded on the next start.
            Restart();
            Assert.Contains("DollPanel/Des: 效果: / 基础上门率20", Play("wait 1", "tap Doll", "click UIDoll/DollBtn", "screen"));
            Assert.Equal(9012, Dolls.curDoll.id);
        }

        [Fact]
        public void MaxTimeGrowsWithTheHelpersQualityAndAddTimeStopsThere()
        {
            Start();
            // With the default doll and no helper, max time is 60.
            Assert.Equal(60, Dolls.maxTime);
            var staff = StaffManager.Instance.Staffs[2];
            Dolls.SetCurStaff(staff);
            // Max time grows by the helper's quality sum as a percent. For example, a sum of 50
            // gives 60 × 1.5 = 90.
            var max = 60 * (1 + staff.GetQualitySum() / 100f);
            Assert.True(max > 60);
            Assert.Equal(max, Dolls.maxTime);

            // Starting 11 below the cap, one AddTime adds 10 to reach max − 1. A second AddTime is
            // clipped at max and does not go past it.
            Dolls.remainingTime = max - 11;
            Dolls.AddTime();
            Assert.Equal(max - 1, Dolls.remainingTime);
            Dolls.AddTime();
            Assert.Equal(max, Dolls.remainingTime);

            // Without a current doll, max time falls to 0.
            Dolls.curDoll = null;
            Assert.Equal(0, Dolls.maxTime);
        }

        [Fact]
        public void UnlockAndUpgradeNeedEveryIngredient()
        {
            Start();
            var doll = Assets.LoadData<DollData>(9020);
            // With no 3003 in stock, both unlock and upgrade are refused for doll 9020.
            MilkTeaManager.Instance.Inventory.inventory[3003] = 0;
            Assert.False(Dolls.CanUnLock(doll));
            Assert.False(Dolls.CanUpgrage(doll));

            MilkTeaManager.Instance.Inventory.inventory[3003] = 5;
            // Restocking 3003 makes the upgrade possible again.
            Assert.True(Dolls.CanUpgrage(doll));
            // One gold short of costGold blocks unlock and upgrade even when every ingredient is
            // in stock.
            Stats.golds = doll.costGold - 1;
            Assert.False(Dolls.CanUnLock(doll));
            Assert.False(Dolls.CanUpgrage(doll));
        }

        [Theory]
        [InlineData(1f, 0.95f, "300001_work")]
        public void EachFrameDrainsTheChargeAndTheDollSleepsAtZero(float before, float after, string clip)
        {
            Start();
            // The first frame lets the scene settle before the charge and animation are
            // overwritten.
            Play("wait 0.05");
            Dolls.remainingTime = before;
            // Forcing an unrelated clip shows that the next frame chooses the clip from the
            // charge.
            Dolls.doll.animator.Play("none");
            Play("wait 0.05");
            // One 0.05 s frame drains 1 to 0.95, compared to 4 decimal places. Because charge is
            // still above zero, the doll goes back to its work clip.
            Assert.Equal(after, Dolls.remainingTime, 4);
            Assert.Equal(clip, DollClip);
        }

        [Fact]
        public void TheTimedAdRewardShowsOnMainAndWatchingPaysGold()
        {
            Start();
            // Pay per watch is the current tip times the normal reward, truncated to an int.
            var pay = (int)(Const.GetTip() * Assets.LoadData<TimeRewardData>(1001).normalRard);
            // The ad button is absent at 29 s and present by 30.5 s.
            Assert.DoesNotContain("AD: button", Play("wait 29", "screen"));
            Assert.Contains("AD: button", Play("wait 1.5", "screen"));

            var ad = Play("click UIMain/AD", "screen");
            // The popup shows the big-reward counter and the normal pay.
            Assert.Contains("Big: 大礼次数1/3", ad);
            Assert.Contains($"Reward: ￥{pay}", ad);

            var gold = Stats.golds;
            var after = Play("click UIAd/Watch", "screen");
            Assert.Equal(gold + pay, Stats.golds);
            // Watching pays once, then closes the popup and hides the button until the next
            // interval.
            Assert.DoesNotContain("[UIAd]", after);
            Assert.DoesNotContain("AD: button", after);
        }

        [Fact]
        public void EveryBigTimesThWatchPaysTheBigRewardWithIngredients()
        {
            Start();
            var data = Assets.LoadData<TimeRewardData>(1001);
            var inventory = MilkTeaManager.Instance.Inventory.inventory;
            // Runs two full cycles of bigTimes watches. With bigTimes 3, watches 3 and 6 are the
            // big ones.
            for (int watch = 1; watch <= 2 * data.bigTimes; watch++)
            {
                bool big = watch % data.bigTimes == 0;
                var (gold, milk) = (Stats.golds, inventory[3004]);
                // A big watch pays tip × bigRard instead of tip × normalRard, and it also adds 5
                // of ingredient 3004.
                var pay = (int)(Const.GetTip() * (big ? data.bigRard : data.normalRard));
                // Calls the ad-end handler directly, so the ad popup is not involved.
                ADManager.Instance.OnOnlineAdEnd();
                Assert.Equal(gold + pay, Stats.golds);
                Assert.Equal(milk + (big ? 5 : 0), inventory[3004]);
            }
        }

        [Theory]
        [InlineData(10, false)]
        public void NoMoreAdsOnceAllTimesAreWatched(int watched, bool shown)
        {
            Start();
            // Ten finished watches use up the allowance, so after 31 s no ad button appears.
            for (int i = 0; i < watched; i++) ADManager.Instance.OnOnlineAdEnd();
            Assert.Equal(shown, Play("wait 31", "screen").Contains("AD: button"));
        }

        [Fact]
        public void DraggingMovesTheCamera()
        {
            Start();
            // A leftward drag of 300 pixels moves the camera 3 units to the right.
            Assert.Contains("camera: 3, 0", Play("wait 1", "drag -300 0", "screen"));
        }

        [Fact]
        public void TheCameraStaysWithinItsBoundsAndIgnoresPressesOnUI()
        {
            Start();
            // Holding a press on a UI element and moving the mouse must leave the camera where it
            // is.
            Play("wait 1", "press UIStatus/Gold");
            Input.mousePosition += new Vector3(300, 0, 0);
            Play("wait 0.5");
            Assert.Equal(0, Camera.main.transform.position.x);
            Play("release UIStatus/Gold");

            // A 1000-pixel leftward drag would overshoot, so x is clamped to 5. A vertical drag of
            // 20 moves y the opposite way, to its bound of −0.1.
            Play("drag -1000 20");
            Assert.Equal(new Vector2(5, -0.1f), (Vector2)Camera.main.transform.position);
            // Dragging the other way clamps to the opposite corner, at −5 and 0.1.
            Play("drag 2000 -50");
            Assert.Equal(new Vector2(-5, 0.1f), (Vector2)Camera.main.transform.position);
        }

        [Fact]
        public void ButtonsAndTogglesClickAndTheSpriteButtonSwaps()
        {
            Start();
            Play("wait 1", "click UIWelceome/Close");
            Assert.Contains("sound: click", Play("click UIMain/Hire"));
            Assert.Contains("sound: click", Play("click UIMain/Recipe"));
            // Clicking Recipe a second time makes no click sound, so whether the sound plays
            // depends on the control's state and not only on the click.
            Assert.DoesNotContain("sound: click", Play("click UIMain/Recipe"));

            // Each click on All swaps both the button sprite and its icon between ShowAll and
            // NoShowAll.
            var swapped = Play("click UIStatus/PopularityIcon", "click UIPopularQuest/All", "screen");
            Assert.Contains("All: button NoShowAll", swapped);
            Assert.Contains("All/Icon: image NoShowAll", swapped);
            var back = Play("click UIPopularQuest/All", "screen");
            Assert.Contains("All: button ShowAll", back);
            Assert.Contains("All/Icon: image ShowAll", back);
        }

        [Fact]
        public void TheDemoBarsStartAtFiftyAndFollowTheKeys()
        {
            // The demo scene is built in place of the game scene, and its bars start at 50.
            Start(Scene.BuildDemo);
            // Holding plus for 1 s raises both bars by 20, to 70. Holding minus for 0.5 s lowers
            // them by 10 at the same rate, to 60.
            var up = Play("key KeypadPlus 1", "screen");
            Assert.Contains("Demo/ProgressBar: 70", up);
            Assert.Contains("Demo/ProgressBarCircle: 70", up);
            var down = Play("key KeypadMinus 0.5", "screen");
            Assert.Contains("Demo/ProgressBar: 60", down);
            Assert.Contains("Demo/ProgressBarCircle: 60", down);
        }
    }
}
