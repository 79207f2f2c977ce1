// Which set of random sprites a hospital sick spot draws from (thorn, blot, woundplast, wound).
public enum HospitalRandomType
{
    None = 0,
    ThronType,
    BlotType,
    WoundPlastType,
    WoundType,
}
