using Core;
using UnityEngine;

public class BaseGameBonus : MonoBehaviour
{
    [SerializeField] protected GameEvent gameEvent;
    [SerializeField] protected Mesh bonusMesh;
    [SerializeField] protected MeshFilter _meshFilter;
    /// <summary>
    /// The instance is unused; reads and writes go through the static members.
    /// </summary>
    protected readonly GameDataRepository<GameDataKeys> gameDataRepository = new GameDataRepository<GameDataKeys>();
}
