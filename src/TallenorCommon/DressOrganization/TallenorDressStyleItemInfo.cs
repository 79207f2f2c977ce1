// Framework: the description of a dress style item (its category, such as "wing").
using System;

namespace TallenorCommon.DressOrganization
{
    [Serializable]
    public class TallenorDressStyleItemInfo
    {
        public string category;
    }
}
