/// <summary>
/// Two values, Reformist and Dictator; Reformist is the default zero value.
/// </summary>
public enum ConstitutionalChangePath
{
    Reformist,
    Dictator
}
