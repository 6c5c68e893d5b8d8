/// <summary>
/// Low, Medium, High rise from 0 to 2, so comparisons order severity.
/// </summary>
public enum SituationSeverity
{
    Low,
    Medium,
    High
}
