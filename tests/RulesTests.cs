using System.Collections.Generic;
using System.Linq;
using MilkTea;
using UnityEngine;
using Xunit;

namespace MilkTea.Tests
{
    public class RulesTests : GameTest
    {
        [Fact]
        public void GoldAddCountCountsOnlyGains()
        {
            var statistics = new Statistics();
            statistics.golds = 100;
            statistics.golds = 40;
            statistics.golds = 90;
            Assert.Equal(90, statistics.golds);
            Assert.Equal(150, statistics.goldAddCount);
            statistics._golds = 500;
            Assert.Equal(150, statistics.goldAddCount);
        }

        [Fact]
        public void ViewsAreRaisedReusedAndCached()
        {
            Start();
            Play("wait 1");
            var main = UIManager.Instance.FindView<UIMain>();
            Assert.Same(main, UIManager.Instance.ShowView<UIMain>());
            Assert.Equal(UIManager.Instance.views.Count - 1, ((IView)main).viewOrder);

            var first = UIManager.Instance.ShowNewView<UITextBubble>();
            var second = UIManager.Instance.ShowNewView<UITextBubble>();
            Assert.NotSame(first, second);
            first.Close();
            Assert.Equal("UITextBubble(CACHE)", first.name);
            Assert.False(((IView)first).isVisible);
            Assert.Same(first, UIManager.Instance.ShowNewView<UITextBubble>());
            Assert.Equal(Enumerable.Range(0, UIManager.Instance.views.Count),
                UIManager.Instance.views.Select(v => ((IView)v).viewOrder));
        }

        [Fact]
        public void AUnitWalksItsQueuedTargetsInOrderAndCompletesEach()
        {
            Start();
            var staff = StaffManager.Instance.Staffs[0];
            staff.WorkArea = WorkArea.None;
            staff.Teleport(Vector2.zero);
            var reached = new List<string>();
            staff.MoveTo(new Vector2(3, 0)).Complete += _ => reached.Add("first");
            Play("wait 0.5");
            staff.MoveTo(new Vector2(3, 3)).Complete += _ => reached.Add("second");
            Assert.Equal(UnitState.Walk, staff.UnitState);

            Play("wait 1");
            Assert.Equal(new[] { "first" }, reached);
            Play("wait 1.5");
            Assert.Equal(new[] { "first", "second" }, reached);
            Assert.Equal(new Vector3(3, 3, 0), staff.transform.position);
            Play("wait 0.1");
            Assert.Equal(UnitState.Idle, staff.UnitState);
        }
    }
}
