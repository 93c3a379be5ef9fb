namespace MilkTea
{
    /// <summary>
    /// A manager that GameManager initialises once at start.
    /// </summary>
    public interface IManager
    {
        bool Initialized { get; }

        void Initialize();
    }
}
