// The kind of ailment or check spot a hospital sprite collider stands for; a tool reacts to its own kind.
public enum GameHospitalSickType
{
    None = 0,
    Blot,
    EchometerCheck,
    Injection,
    Scar,
    ThermometerCheck,
    Thorn,
    Tray,
    Wound,
    XRayCheck,
}
