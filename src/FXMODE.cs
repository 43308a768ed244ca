/*
 * When a ParticleManager starts its particle system: as its object is enabled, or as it is disabled.
 */
public enum FXMODE
{
    ONENABLE,
    ONDISABLE
}
