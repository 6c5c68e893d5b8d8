/// <summary>
/// Stronger, not Default, is the zero value an unset field gets.
/// </summary>
public enum PresidentialPowerDecreeRequirement
{
    Stronger,
    Default,
    Weaker
}
