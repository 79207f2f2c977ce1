// One character animation clip of a scene and the audio played with it ("" for none).
public class GameSceneSimpleAnimData
{
    public string TargetAnimName;
    public string TargetAudionName;

    public GameSceneSimpleAnimData(string pAnimName, string pAudioName)
    {
        TargetAnimName = pAnimName;
        TargetAudionName = pAudioName;
    }
}
