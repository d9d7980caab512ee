// Stand-in for UnityEngine: fonts have no glyph data here; a character measures half the font size if ASCII, the full size otherwise.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
    }

    public struct CharacterInfo
    {
        public int advance;
    }

    public class Font : Object
    {
        private readonly Dictionary<long, bool> _requested = new Dictionary<long, bool>();

        // A blank font, what a missing font asset loads as.
        public Font()
        {
        }

        // Puts the characters of the text at that size into the font's table, so GetCharacterInfo finds them.
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null)
            {
                return;
            }
            foreach (char ch in characters)
            {
                _requested[Key(ch, size)] = true;
            }
        }

        // False for a character not requested at that size, as the caller must request first.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo();
            if (!_requested.ContainsKey(Key(ch, size)))
            {
                return false;
            }
            info.advance = ch < 128 ? (size + 1) / 2 : size;
            return true;
        }

        private static long Key(char ch, int size)
        {
            return ((long)size << 16) | ch;
        }
    }
}
