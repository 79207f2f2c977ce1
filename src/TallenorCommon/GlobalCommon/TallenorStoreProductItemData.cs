// Framework: one in-app product: its store bundle id, the price text the store reports, and whether its contents are owned.
namespace TallenorCommon.GlobalCommon
{
    public class TallenorStoreProductItemData
    {
        private string mBundleId;

        public TallenorStoreProductItemData(string pBundleId)
        {
            mBundleId = pBundleId;
            Price = string.Empty;
            CurrencySymbol = string.Empty;
        }

        public string BundleId
        {
            get { return mBundleId; }
        }

        public string Price { get; set; }

        public string CurrencySymbol { get; set; }

        public bool IsContentsObtained { get; set; }
    }
}
