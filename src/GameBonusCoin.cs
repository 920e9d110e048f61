/// <summary>
/// A coin bonus: collecting raises its game event, and UpdateMesh resets it to the single coin
/// mesh.
/// </summary>
public class GameBonusCoin : BaseGameBonus, IGameBonus
{
    public void Collect()
    {
        gameEvent?.Raise();
    }

    public void UpdateMesh()
    {
        _meshFilter.mesh = bonusMesh;
    }
}
