/*
 * Base class for moving characters. Awake sets up an A* Seeker and an AILerp with automatic path
 * search turned off, wrapped in a Pathfinder that Update ticks every frame. Update also flips the
 * sprite from the horizontal velocity and switches between Idle and Walk depending on whether the
 * agent is moving. Animation clips are played by name, built from imageID plus a state suffix.
 */
using Pathfinding;
using UnityEngine;
namespace MilkTea
{
    public class Unit : MonoBehaviour
    {
        private AILerp _ai;
        private Pathfinder _pathfinder;
        private Animator _animator;
        private SpriteRenderer _spriteRenderer;

        [SerializeField] private NpcType npcType;
        public string imageID;

        protected UnitState _unitState;

        public bool FilpX
        {
            get => _spriteRenderer.flipX;
            set => _spriteRenderer.flipX = value;
        }

        [HideInInspector]
        public virtual UnitState UnitState
        {
            get => _unitState;
            set
            {
                // An unchanged state is skipped so the clip does not restart, and a state not
                // listed below throws.
                if (value == _unitState) return;
                _unitState = value;
                var stateStr = value switch
                {
                    UnitState.Idle => "_idle",
                    UnitState.Walk => "_walk",
                    UnitState.Work => "_work",
                    UnitState.BackWork => "_backwork",
                    _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(value)
                };
                
                Play(imageID + stateStr);
            }
        }

        protected virtual void Awake()
        {
            var seeker = this.GetOrAddComponent<Seeker>();
            seeker.startEndModifier.exactStartPoint = StartEndModifier.Exactness.NodeConnection;
            seeker.startEndModifier.exactEndPoint = StartEndModifier.Exactness.NodeConnection;

            _ai = this.GetOrAddComponent<AILerp>();
            // With canSearch off, the agent never searches on its own, so paths come only from
            // requests made through MoveTo and the Pathfinder.
            _ai.canSearch = false; 
            _ai.enableRotation = false;
            _pathfinder = new Pathfinder( _ai);

            _animator = GetComponentInChildren<Animator>();
            // An animator speed of 0.1 plays clips at a tenth of their authored rate.
            _animator.speed = .1f;

            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        protected virtual void Update()
        {
            _pathfinder.Update(Time.deltaTime);
            
            var currentVelocity = _ai.velocity;
            var vecX = currentVelocity.x;
            // Moving left sets flipX and moving right clears it. A zero x velocity keeps the last
            // facing.
            if (vecX != 0) FilpX = vecX <= 0;
            
            if (currentVelocity != Vector3.zero)
            {
                // Only Idle turns into Walk, and only Walk turns back into Idle, so a Work or
                // BackWork state set by a caller is kept while the unit moves.
                if (UnitState == UnitState.Idle) UnitState = UnitState.Walk;
            }
            else if(UnitState == UnitState.Walk) UnitState = UnitState.Idle;
        }
        
        /// <summary>
        /// 对象必须存在一个animator
        /// </summary>
        /// <param name="name"></param>
        public void Play(string name)
        {
            _animator.Play(name);
        }

        public PathEntry MoveTo(Vector2 target)
        {
            return _pathfinder.FindPath(target);
        }

        public PathEntry CurrentMotion()
        {
            return _pathfinder.Current;
        }
        
        public void Teleport(Vector2 target)
        {
            // The true argument tells AILerp to clear its current path as part of the teleport.
            _ai.Teleport(target, true);
        }
    }
}
