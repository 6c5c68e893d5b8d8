/// <summary>
/// None, then Cut, Maintain or Increase; None is the default zero value.
/// </summary>
public enum SecurityStatus
{
    None,
    Cut,
    Maintain,
    Increase
}
