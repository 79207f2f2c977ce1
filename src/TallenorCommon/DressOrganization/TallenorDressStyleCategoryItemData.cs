// Framework: a dress style item of a category, as dressed on a character.
namespace TallenorCommon.DressOrganization
{
    public class TallenorDressStyleCategoryItemData
    {
        private TallenorDressStyleItemInfo mStyleItemInfo;

        public TallenorDressStyleCategoryItemData(TallenorDressStyleItemInfo pStyleItemInfo)
        {
            mStyleItemInfo = pStyleItemInfo;
        }

        public TallenorDressStyleItemInfo StyleItemInfo
        {
            get { return mStyleItemInfo; }
        }
    }
}
