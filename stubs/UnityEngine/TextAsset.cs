// Stand-in for UnityEngine.TextAsset (Unity engine): the text of a file under Resources/.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string mText;

        public TextAsset(string pText)
        {
            mText = pText;
        }

        public string text
        {
            get { return mText; }
        }

        public override string ToString()
        {
            return mText;
        }
    }
}
