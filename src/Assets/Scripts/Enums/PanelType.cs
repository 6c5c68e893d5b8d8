/// <summary>
/// Default is the zero value, followed by seven named panel kinds.
/// </summary>
public enum PanelType
{
    Default,
    PresidentialPowersPanel,
    BudgetPanel,
    NationalisationPanel,
    PrivatisationPanel,
    ReformistConstitutionalChangesPanel,
    DictatorConstitutionalChangesPanel,
    EmergencyActPanel,
}
