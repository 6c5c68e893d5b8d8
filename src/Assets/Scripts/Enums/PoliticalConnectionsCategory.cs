/// <summary>
/// Four panel categories; CabinetPanel is the default zero value.
/// </summary>
public enum PoliticalConnectionsCategory
{
    CabinetPanel,
    FactionsPanel,
    LegislativePanel,
    JudiciaryPanel
}
