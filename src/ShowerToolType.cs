// The shower tools, one per shower mission; None while no tool is held.
public enum ShowerToolType
{
    None = 0,
    Shower_MessionComb,
    Shower_MessionShampoo,
    Shower_MessionNozzle,
    Shower_MessionTowel,
    Shower_MessionBlower,
    Shower_MessionBrush,
    Shower_MessionFlour,
    Shower_MessionPerfume,
}
