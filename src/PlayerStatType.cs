/// <summary>
/// Two stat kinds, with ENERGY as underlying value 0 and HUNGER as 1.
/// </summary>
public enum PlayerStatType
{
    ENERGY,
    HUNGER
}
