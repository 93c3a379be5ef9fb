/*
 * Checks the offline reward paid when the game restarts after time away. QuitTwoHoursAgo writes a
 * save, backdates the saved quit time and starts again, which makes the reward popup appear. The
 * popup's buttons pay once and close it. A restart with no time away shows nothing, and
 * GetOffReward caps the time counted.
 */
using System;
using MilkTea;
using UnityEngine;
using Xunit;

namespace MilkTea.Tests
{
    public class OfflineRewardTests : GameTest
    {
        /// <summary>A first run, quit two hours ago with the tip it had.</summary>
        float QuitTwoHoursAgo()
        {
            Start();
            Restart();
            var tip = Const.GetTip();
            // Overwrites the quit time written by Restart, so the next Start sees two hours away.
            PlayerPrefs.SetString("QuitTime", DateTime.Now.AddHours(-2).ToString());
            Start();
            return tip;
        }

        [Theory]
        [InlineData("Normal", 1)]
        [InlineData("AD", 2)]
        public void ComingBackAfterTwoHoursPaysTheOfflineRewardOnce(string button, int times)
        {
            var tip = QuitTwoHoursAgo();
            // The reward is one tip per minute away. For example, 120 minutes at tip 1.5 gives
            // 180.
            var offline = (int)(120 * tip);
            Assert.Contains($"Reward: ￥{offline}", Screen());
            var gold = Stats.golds;

            var popup = Play($"click UIOfflineReward/{button}", "screen");
            // The AD button pays twice the amount and Normal pays it once. The tip popup shows the
            // single amount in both cases.
            Assert.Equal(gold + times * offline, Stats.golds);
            Assert.DoesNotContain("[UIOfflineReward]", popup);
            Assert.Contains($"Tip: +{offline}", popup);

            // The tip popup closes itself within 1.6 s, and no extra gold is paid.
            Assert.DoesNotContain("[UIOfflineRewardPopup]", Play("wait 1.6", "screen"));
            Assert.Equal(gold + times * offline, Stats.golds);
        }

        [Fact]
        public void NoOfflineRewardWithinAMinute()
        {
            Start();
            Restart();
            Assert.Null(View<UIOfflineReward>());
        }

        [Fact]
        public void OfflineTimeIsCappedAtFourHours()
        {
            Start();
            Stats.score = 0;
            Reward.GetOffReward(TimeSpan.FromHours(10), false, 1.5f);
            // 240 minutes at tip 1.5 give 360.
            Assert.Equal(2000 + 360, Stats.golds);
        }
    }
}
