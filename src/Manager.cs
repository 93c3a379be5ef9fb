using System.Threading.Tasks;

namespace MilkTea
{
    /// <summary>
    /// Runs OnInit once, on the first Initialize; exceptions thrown by OnInit surface to the caller.
    /// </summary>
    public abstract class Manager<T> : MonoSingleton<T>, IManager where T : Manager<T>
    {
        public bool Initialized { get; private set; }

        public void Initialize()
        {
            if (Initialized)
            {
                return;
            }
            Initialized = true;
            OnInit().GetAwaiter().GetResult();
        }

        protected abstract Task OnInit();
    }
}
