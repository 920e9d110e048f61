using System;
using System.Collections.Generic;

/// <summary>
/// One event bus per key and value type. It keeps the last value raised for each key, so a late
/// subscriber can ask for it.
/// </summary>
public class GameEventsSystem<TKey, TValue>
{
    public static GameEventsSystem<TKey, TValue> Instance { get; } = new GameEventsSystem<TKey, TValue>();

    private readonly Dictionary<TKey, List<Action<TValue>>> _listeners = new Dictionary<TKey, List<Action<TValue>>>();
    private readonly Dictionary<TKey, TValue> _lastValues = new Dictionary<TKey, TValue>();

    /// <summary>
    /// With getLastValue, the listener is called at once with the last value raised for the key,
    /// if one was.
    /// </summary>
    public void Subscribe(TKey key, Action<TValue> listener, bool getLastValue = false)
    {
        if (!_listeners.TryGetValue(key, out var listeners))
        {
            listeners = new List<Action<TValue>>();
            _listeners.Add(key, listeners);
        }
        listeners.Add(listener);
        if (getLastValue && _lastValues.TryGetValue(key, out var lastValue))
        {
            listener(lastValue);
        }
    }

    public void Unsubscribe(TKey key, Action<TValue> listener)
    {
        if (_listeners.TryGetValue(key, out var listeners))
        {
            listeners.Remove(listener);
        }
    }

    public void Raise(TKey key, TValue value)
    {
        _lastValues[key] = value;
        if (_listeners.TryGetValue(key, out var listeners))
        {
            foreach (var listener in listeners.ToArray())
            {
                listener(value);
            }
        }
    }
}
