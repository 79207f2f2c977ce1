// Framework: an asset shared by several users; each data counts its uses, and unused loaded assets can be freed.
using System.Collections.Generic;

namespace TallenorCommon.GlobalCommon
{
    public abstract class TallenorAssetRefData
    {
        private static List<TallenorAssetRefData> mAllDatas = new List<TallenorAssetRefData>();

        protected int mUseCount;

        protected TallenorAssetRefData()
        {
            mAllDatas.Add(this);
        }

        public abstract bool IsDownloaded { get; }

        protected abstract void ReleaseAsset();

        // Frees the loaded asset of every data that nobody uses.
        public void CleanAllUnusedDatas()
        {
            foreach (TallenorAssetRefData tData in mAllDatas)
            {
                if (tData.mUseCount <= 0)
                {
                    tData.ReleaseAsset();
                }
            }
        }
    }
}
