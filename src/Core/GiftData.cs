using System;

namespace Core
{
    [Serializable]
    public class GiftData
    {
        public GiftType type;
        public int count;
    }
}
