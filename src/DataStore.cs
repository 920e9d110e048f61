/*
 * Keeps the persisted coin total in memory: it loads it on Awake, adds to it on CoinAdded events
 * and replaces it on CoinsCountChanged events. After each change it saves the total and raises the
 * coins-changed game event.
 */
using System;
using Core;
using UnityEngine;

public class DataStore : MonoBehaviour
{
    private readonly GameDataRepository<GameDataKeys> _dataRepository = new GameDataRepository<GameDataKeys>();
    [SerializeField] private GameEvent _coinsCountChangedEvent;
    private int _coins;
    /// <summary>
    /// The lambda is kept in a field so OnDestroy can unsubscribe the very same delegate instance.
    /// </summary>
    private Action<int> _onCoinsCountChanged;
    
    private void Awake()
    {
        _coins = GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.Coin); 
        GameEventsSystem<GameDataKeys,int>.Instance.Subscribe(GameDataKeys.CoinAdded, Add);
       
        GameEventsSystem<GameModeEvent,int>.Instance.Subscribe(
            GameModeEvent.CoinsCountChanged,
            _onCoinsCountChanged = coinsCount =>
            {
                _coins = coinsCount;
                GameDataRepository<GameDataKeys>.SaveInt(GameDataKeys.Coin, _coins);
                _coinsCountChangedEvent?.Raise();
            });
    }

    private void OnDestroy()
    {
        // The event system outlives the scene, so a destroyed store stops listening.
        GameEventsSystem<GameDataKeys,int>.Instance.Unsubscribe(GameDataKeys.CoinAdded, Add);
        GameEventsSystem<GameModeEvent,int>.Instance.Unsubscribe(GameModeEvent.CoinsCountChanged, _onCoinsCountChanged);
    }

    /// <summary>
    /// Negative values lower the total, and the new sum is saved exactly as computed.
    /// </summary>
    public void Add(int value)
    {
        _coins += value;
        GameDataRepository<GameDataKeys>.SaveInt(GameDataKeys.Coin, _coins);
        _coinsCountChangedEvent?.Raise();
    }
}
