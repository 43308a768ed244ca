/*
 * The kinds of power-up whose values PowerUpData keeps in the saved game.
 */
public enum PowType
{
    JETPACK,
    STRENGTH,
    MAGNETIC,
    SPEED,
    COIN_MULTIPLIER,
    DISTANCE_MULTIPLIER
}
