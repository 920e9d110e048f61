/*
 * Extends SpawnableObject with a public cycle count and 2D size.
 */
using UnityEngine;

namespace Core
{
    public class SpawnableCycledObject : SpawnableObject
    {
        public int cyclesCount;
        public Vector2 size;
    }
}
