/// <summary>
/// A bonus that rides on a platform and is collected on a close landing.
/// </summary>
public interface IGameBonus
{
    void Collect();

    void UpdateMesh();
}
