// Stand-in for the Unity engine: UnityEngine.TextAsset (a text or binary file loaded from Resources).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            // Unlike Unity, which gives a copy, this hands out the stored array itself.
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
