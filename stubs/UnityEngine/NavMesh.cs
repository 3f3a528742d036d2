// Part of the stand-in for the Unity engine: a navigation agent on an open field (straight moves, nothing blocks).
using System;

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
    }

    /// <summary>Moves its transform straight toward the destination at speed, facing the way it goes.</summary>
    public class NavMeshAgent : Behaviour
    {
        bool _hasPath;
        Vector3 _destination;
        public float speed { get; set; } = 3.5f;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int avoidancePriority { get; set; } = 50;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public Vector3 destination { get => _destination; set => SetDestination(value); }
        /// <summary>Straight distance left; Infinity before any destination was set.</summary>
        public float remainingDistance => _hasPath ? Vector3.Distance(transform.position, _destination) : (_everSet ? 0 : Mathf.Infinity);
        bool _everSet;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = _everSet = true;
            return true;
        }

        /// <summary>Open field: nothing blocks; the hit is the target point.</summary>
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(transform.position, targetPosition) };
            return false;
        }

        /// <summary>Disabled or deactivated, the agent leaves the navmesh and loses its path.</summary>
        internal override void RefreshEngine() { if (!isActiveAndEnabled) _hasPath = false; }

        internal void Tick(float dt)
        {
            if (!_hasPath) return;
            Vector3 pos = transform.position, to = _destination - pos;
            float left = to.magnitude;
            if (left <= Math.Max(stoppingDistance, 1e-4f))
            {
                if (stoppingDistance <= 0) transform.position = _destination;
                _hasPath = false;
                return;
            }
            float step = Math.Min(speed * dt, left - stoppingDistance);
            transform.position = pos + to / left * step;
            Vector3 flat = new Vector3(to.x, 0, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            NavMeshAgent a = (NavMeshAgent)src;
            speed = a.speed; radius = a.radius; height = a.height; avoidancePriority = a.avoidancePriority;
            stoppingDistance = a.stoppingDistance; updateRotation = a.updateRotation;
        }
    }
}
