// Framework: a makeup paint kit; it records the strokes painted on a texture, as lists of UV points.
using System.Collections.Generic;
using UnityEngine;

namespace TallenorCommon.MakeupSalon
{
    public class TallenorMakeupPaintKit
    {
        private List<List<Vector2>> mStrokes = new List<List<Vector2>>();
        private List<Vector2> mCurrStroke;

        public void Paint(Vector2 pUV)
        {
            if (mCurrStroke == null)
            {
                mCurrStroke = new List<Vector2>();
                mStrokes.Add(mCurrStroke);
            }
            mCurrStroke.Add(pUV);
        }

        public void PaintEnd()
        {
            mCurrStroke = null;
        }
    }
}
