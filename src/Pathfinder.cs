using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace MilkTea
{
    /// <summary>
    /// Walks a unit's AILerp through its queued targets in order. A new target given while walking
    /// waits its turn, so every entry's Complete fires.
    /// </summary>
    public class Pathfinder
    {
        private const float ArriveDistance = 0.01f;

        private readonly AILerp _ai;
        private readonly Queue<PathEntry> _entries = new Queue<PathEntry>();

        public PathEntry Current => _entries.Count > 0 ? _entries.Peek() : null;

        public Pathfinder(AILerp ai)
        {
            _ai = ai;
        }

        public PathEntry FindPath(Vector2 target)
        {
            var entry = new PathEntry(target);
            _entries.Enqueue(entry);
            if (_entries.Count == 1)
            {
                _ai.destination = target;
            }
            return entry;
        }

        public void Update(float deltaTime)
        {
            PathEntry current = Current;
            if (current == null || Vector2.Distance(_ai.transform.position, current.target) > ArriveDistance)
            {
                return;
            }
            _entries.Dequeue();
            if (Current != null)
            {
                _ai.destination = Current.target;
            }
            current.OnComplete();
        }
    }
}
