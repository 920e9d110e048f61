public enum EffectType
{
    CoinsCollectedParticles
}
