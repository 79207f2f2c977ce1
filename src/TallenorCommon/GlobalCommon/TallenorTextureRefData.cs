// Framework: a shared texture of a picture at a local URL (such as a photo picked from the album), made on first use.
// The engine here decodes no image file, so the texture carries the picture's name and no pixels.
using System.IO;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public class TallenorTextureRefData : TallenorAssetRefData
    {
        private string mUrl;
        private Texture2D mTexture;

        public TallenorTextureRefData(string pUrl)
        {
            mUrl = pUrl;
        }

        // A local file needs no download.
        public override bool IsDownloaded
        {
            get { return true; }
        }

        public Texture2D UseTexture()
        {
            if (mTexture == null)
            {
                mTexture = new Texture2D();
                mTexture.name = Path.GetFileNameWithoutExtension(mUrl);
            }
            mUseCount++;
            return mTexture;
        }

        public void UnuseTexture()
        {
            if (mUseCount > 0)
            {
                mUseCount--;
            }
        }

        protected override void ReleaseAsset()
        {
            mTexture = null;
        }
    }
}
