/// <summary>
/// Three grid character kinds, with Player as the default zero value.
/// </summary>
public enum GridCharacterType
{
    Player,
    WorldLeader,
    SordishPolitician
}
