// Framework: the data kind of a sprite button widget (TallenorUIWidget<TallenorUISpriteButtonData>).
using System;

namespace TallenorCommon.GlobalCommon
{
    [Serializable]
    public class TallenorUISpriteButtonData
    {
    }
}
