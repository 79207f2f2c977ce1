// The hospital missions ("Mession"); None is the step while no tool is held.
public enum GameHospitalMessionType
{
    None = 0,
    ClipMession,
    InjectionMession,
    WashMession,
    XRayMession,
    MedicineMession,
    WoundplastMession,
    ThermometerMession,
    SprayMession,
    EchormeterMession,
}
