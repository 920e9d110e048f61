namespace Core
{
    /// <summary>
    /// Stores and reads one value per settings parameter.
    /// </summary>
    public interface Settings<TKey, TValue>
    {
        void SaveParameter(TKey param, TValue value);

        TValue LoadParameter(TKey param);
    }
}
