// The power and feeling a feed interaction adds to the pony.
public class GameInteractionAddStrengthData
{
    public int addPowerValue;
    public int addFeelingValue;

    public GameInteractionAddStrengthData(int pAddPowerValue, int pAddFeelingValue)
    {
        addPowerValue = pAddPowerValue;
        addFeelingValue = pAddFeelingValue;
    }
}
