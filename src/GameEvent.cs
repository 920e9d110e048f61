using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event asset: scene objects register listeners, and Raise calls each of them in turn.
/// </summary>
public class GameEvent : ScriptableObject
{
    private readonly List<Action> _listeners = new List<Action>();

    public void RegisterListener(Action listener)
    {
        _listeners.Add(listener);
    }

    public void Raise()
    {
        foreach (var listener in _listeners.ToArray())
        {
            listener();
        }
    }
}
