// Stands in for UnityEngine.Collider2D, Collision2D, Rigidbody2D and RigidbodyConstraints2D: state only, no 2D simulation.
using System;

namespace UnityEngine
{
    /// <summary>A 2D collider; with no 2D simulation no trigger or collision messages are sent.</summary>
    public class Collider2D : Behaviour
    {
    }

    /// <summary>What OnCollisionEnter2D/Exit2D receive.</summary>
    public class Collision2D
    {
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }
}
