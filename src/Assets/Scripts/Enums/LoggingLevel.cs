/// <summary>
/// Three values in order Error, Info, None; Error is the zero default.
/// </summary>
public enum LoggingLevel
{
    Error,
    Info,
    None
}
