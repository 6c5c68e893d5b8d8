/// <summary>
/// None, then Cut, Maintain or Increase; None is the default zero value.
/// </summary>
public enum HealthCareStatus
{
    None,
    Cut,
    Maintain,
    Increase
}
