/*
 * Swaps the meshes of a platform's five body parts for a new skin. A part left null in the given
 * PlatformMesh keeps its current mesh, so a skin can replace only some of the parts.
 */
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Represents a platform whose skin meshes can be replaced
    /// </summary>
    public class Platform : MonoBehaviour
    {
        [SerializeField] private MeshFilter armRight;
        [SerializeField] private MeshFilter armLeft;
        [SerializeField] private MeshFilter body;
        [SerializeField] private MeshFilter head;
        [SerializeField] private MeshFilter legs;

        public void UpdateSkin(PlatformMesh platformMesh)
        {
            if (platformMesh.ArmLeft != null)
                armLeft.mesh = platformMesh.ArmLeft;
            if (platformMesh.ArmRight != null)
                armRight.mesh = platformMesh.ArmRight;
            if (platformMesh.Body != null)
                body.mesh = platformMesh.Body;
            if (platformMesh.Head != null)
                head.mesh = platformMesh.Head;
            if (platformMesh.Legs != null)
                legs.mesh = platformMesh.Legs;
        }
    }
}
