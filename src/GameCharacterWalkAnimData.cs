/// <summary>
/// Stores two animation data values given at construction in public fields that callers can
/// reassign later.
/// </summary>
public class GameCharacterWalkAnimData {
    public TallenorCommon.GlobalCommon.TallenorRoleIdleAnimData animCharacterWalk;
    public TallenorCommon.GlobalCommon.TallenorRoleIdleAnimData animCharacterRun;
    /// <summary>
    /// The first argument becomes the walk animation and the second the run animation, and neither
    /// is validated.
    /// </summary>
    public GameCharacterWalkAnimData(TallenorCommon.GlobalCommon.TallenorRoleIdleAnimData pCharacterWalk, TallenorCommon.GlobalCommon.TallenorRoleIdleAnimData pCharacterRun) {
        animCharacterWalk = pCharacterWalk;
        animCharacterRun = pCharacterRun;
    }
}
