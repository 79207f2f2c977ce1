// Stand-in for UnityEngine.TextAsset (Unity engine): the text of a file under Resources/.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string mText;

        public TextAsset()
        {
            mText = "";
        }

        public TextAsset(string pText)
        {
            mText = pText;
        }

        public string text
        {
            get { return mText; }
        }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(mText); }
        }

        public override string ToString()
        {
            return mText;
        }
    }
}
