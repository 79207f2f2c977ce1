// Stand-in for UnityEngine.Rect (Unity engine): a 2D rectangle.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float pX, float pY, float pWidth, float pHeight)
        {
            x = pX;
            y = pY;
            width = pWidth;
            height = pHeight;
        }

        public void Set(float pX, float pY, float pWidth, float pHeight)
        {
            x = pX;
            y = pY;
            width = pWidth;
            height = pHeight;
        }
    }
}
