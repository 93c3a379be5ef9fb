/*
 * Members of a view: visibility flag, display order, and Show/Hide.
 */
namespace MilkTea
{
    public interface IView
    {
        bool isVisible { get; set; }

        int viewOrder { get; set; }

        void Show();

        void Hide();
    }
}
