// Stand-in for part of Unity's scripting API: UnityEngine.AI.NavMeshAgent, moving straight toward its destination (no navmesh).
using System;
using UnityEngine;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [NonSerialized] Vector3 destination;
        [NonSerialized] bool hasPath;

        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            destination = target;
            hasPath = true;
            return true;
        }

        void OnDisable() { hasPath = false; }

        internal override void EngineFrame(float dt)
        {
            if (!enabled || isStopped || !hasPath) return;
            Vector3 to = destination - transform.position;
            float step = speed * dt, dist = to.magnitude;
            // Moves in a straight line at full speed, with no acceleration or navmesh path, unlike
            // Unity.
            transform.position = dist <= step ? destination : transform.position + to * (step / dist);
        }
    }
}
