// Framework: the data kind of an on/off sprite button widget (TallenorUIWidget<TallenorUISwitchSpriteButtonData>).
using System;

namespace TallenorCommon.GlobalCommon
{
    [Serializable]
    public class TallenorUISwitchSpriteButtonData
    {
    }
}
