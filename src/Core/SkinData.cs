using System;

namespace Core
{
    [Serializable]
    public class SkinData
    {
        public MeshData MeshData;
    }

    [Serializable]
    public class MeshData
    {
        public PlatformMesh meshesInfo;
    }
}
