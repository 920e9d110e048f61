using System;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The meshes of one platform skin, one per body part.
    /// </summary>
    [Serializable]
    public class PlatformMesh
    {
        public Mesh ArmLeft;
        public Mesh ArmRight;
        public Mesh Body;
        public Mesh Head;
        public Mesh Legs;
    }
}
