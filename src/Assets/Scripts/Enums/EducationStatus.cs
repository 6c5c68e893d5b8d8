/// <summary>
/// None, then Cut, Maintain or Increase; None is the default zero value.
/// </summary>
public enum EducationStatus
{
    None,
    Cut,
    Maintain,
    Increase
}
