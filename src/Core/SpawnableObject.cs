/*
 * Component that gives a spawned object a GameplayObjectType and a DelayOnFree value.
 */
using UnityEngine;

namespace Core
{
    public class SpawnableObject : MonoBehaviour
    {
        public GameplayObjectType type;

        public float DelayOnFree;
    }
}
