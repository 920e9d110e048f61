/*
 * A letter bonus that counts collected letters across sessions. When requiredLettersCountToCollect
 * is reached it raises wordCollectedEvent and restarts at 0. It shows the mesh for the current
 * letter index.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameBonusLetter : BaseGameBonus, IGameBonus
{
    [SerializeField] protected GameEvent wordCollectedEvent;
    [SerializeField] private int requiredLettersCountToCollect = 5; 
    [SerializeField] private List<Mesh> bonusMeshes;
    private int _currentLetter;

    private void Start()
    {
        _currentLetter = GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.CurrentLetter);
    }

    public void Collect()
    {
        _currentLetter++;
        gameEvent?.Raise();
        // With the default of 5, the fifth collection raises the word event and the saved count
        // goes back to 0.
        if (_currentLetter >= requiredLettersCountToCollect)
        {
            wordCollectedEvent?.Raise();
            _currentLetter = 0;
        }

        GameDataRepository<GameDataKeys>.SaveInt(GameDataKeys.CurrentLetter, _currentLetter);
    }

    public void UpdateMesh()
    {
        if (_meshFilter == null)
        {
            return;
        }
        // An index outside the mesh list leaves the current mesh in place.
        if (_currentLetter >= 0 && _currentLetter < bonusMeshes.Count)
        {
            _meshFilter.mesh = bonusMeshes[_currentLetter];
        }
    }
}
