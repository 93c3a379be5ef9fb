using System;
using UnityEngine;

namespace MilkTea
{
    /// <summary>
    /// One queued walk target; Complete fires when the unit reaches it.
    /// </summary>
    public class PathEntry
    {
        internal readonly Vector2 target;

        public event Action<PathEntry> Complete;

        internal PathEntry(Vector2 target)
        {
            this.target = target;
        }

        internal void OnComplete()
        {
            Complete?.Invoke(this);
        }
    }
}
