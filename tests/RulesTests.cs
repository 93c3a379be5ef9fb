/*
 * Checks how UIManager shows views and keeps their order. Showing an existing view reuses it and
 * puts it on top. ShowNewView makes a new instance, and closing one caches it for reuse.
 */
using System.Linq;
using MilkTea;
using Xunit;

namespace MilkTea.Tests
{
    public class RulesTests : GameTest
    {
        [Fact]
        public void ViewsAreRaisedReusedAndCached()
        {
            Start();
            Play("wait 1");
            var main = UIManager.Instance.FindView<UIMain>();
            Assert.Same(main, UIManager.Instance.ShowView<UIMain>());
            // The view shown last gets the highest order, count − 1.
            Assert.Equal(UIManager.Instance.views.Count - 1, ((IView)main).viewOrder);

            var first = UIManager.Instance.ShowNewView<UITextBubble>();
            var second = UIManager.Instance.ShowNewView<UITextBubble>();
            Assert.NotSame(first, second);
            first.Close();
            // A closed view is renamed with the cache suffix and hidden. The next ShowNewView of
            // that type takes it back instead of making a new one.
            Assert.Equal("UITextBubble(CACHE)", first.name);
            Assert.False(((IView)first).isVisible);
            Assert.Same(first, UIManager.Instance.ShowNewView<UITextBubble>());
            // Orders stay numbered 0 to n − 1 with no gaps, even after closing and reusing a view.
            Assert.Equal(Enumerable.Range(0, UIManager.Instance.views.Count),
                UIManager.Instance.views.Select(v => ((IView)v).viewOrder));
        }
    }
}
