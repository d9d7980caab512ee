// Stand-in for UnityEngine.UI graphics: Graphic, Image, RawImage, Text and the shadow effects, holding their values (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Base of the UI graphics: colour, material, raycast flag; tells layout listeners when its size may change.
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;
        private readonly List<UnityAction> _dirtyLayoutCallbacks = new List<UnityAction>();

        protected Graphic()
        {
            raycastTarget = true;
        }

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual Material material { get; set; }

        public virtual bool raycastTarget { get; set; }

        // A UI graphic lives on a RectTransform: a plain Transform is replaced by one when first asked.
        public RectTransform rectTransform
        {
            get
            {
                if (gameObject != null && !(transform is RectTransform))
                {
                    gameObject.AddComponent<RectTransform>();
                }
                return transform as RectTransform;
            }
        }

        public virtual void SetNativeSize()
        {
        }

        public void RegisterDirtyLayoutCallback(UnityAction action)
        {
            if (action != null)
            {
                _dirtyLayoutCallbacks.Add(action);
            }
        }

        // What the layout would do on the next rebuild happens here at once: the listeners are called.
        protected void SetLayoutDirty()
        {
            foreach (UnityAction action in _dirtyLayoutCallbacks.ToArray())
            {
                action();
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced
        }

        private Sprite _sprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set
            {
                if (_sprite == value)
                {
                    return;
                }
                _sprite = value;
                SetLayoutDirty();
            }
        }

        public Type type { get; set; }

        // The native size of a sprite is its pixel size.
        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (_sprite == null || rt == null)
            {
                return;
            }
            Rect r = _sprite.rect;
            rt.sizeDelta = new Vector2(r.width, r.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    // A text label: keeps its text and font settings; the preferred size is estimated
    // from the characters and the font size (half the size for an ASCII character, the full size otherwise).
    public class Text : MaskableGraphic
    {
        private string _text = "";
        [SerializeField] private Font _font;
        private int _fontSize = 14;
        private FontStyle _fontStyle;

        public virtual string text
        {
            get { return _text; }
            set
            {
                string newText = value ?? "";
                if (_text == newText)
                {
                    return;
                }
                _text = newText;
                SetLayoutDirty();
            }
        }

        public Font font
        {
            get { return _font; }
            set
            {
                if (_font == value)
                {
                    return;
                }
                _font = value;
                SetLayoutDirty();
            }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set
            {
                if (_fontSize == value)
                {
                    return;
                }
                _fontSize = value;
                SetLayoutDirty();
            }
        }

        public FontStyle fontStyle
        {
            get { return _fontStyle; }
            set
            {
                if (_fontStyle == value)
                {
                    return;
                }
                _fontStyle = value;
                SetLayoutDirty();
            }
        }

        public TextAnchor alignment { get; set; }

        public bool resizeTextForBestFit { get; set; }

        public int resizeTextMinSize { get; set; } = 10;

        public int resizeTextMaxSize { get; set; } = 40;

        // No canvas is scaled headless: one pixel per unit.
        public float pixelsPerUnit
        {
            get { return 1f; }
        }

        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in VisibleText().Split('\n'))
                {
                    widest = Math.Max(widest, LineWidth(line));
                }
                return widest;
            }
        }

        // Lines wrap at the width of the rect when it has one.
        public float preferredHeight
        {
            get
            {
                if (_text.Length == 0)
                {
                    return 0f;
                }
                RectTransform rt = rectTransform;
                float wrapWidth = rt != null ? rt.rect.width : 0f;
                int lines = 0;
                foreach (string line in VisibleText().Split('\n'))
                {
                    float width = LineWidth(line);
                    if (wrapWidth > 0f && width > wrapWidth)
                    {
                        lines += (int)Math.Ceiling(width / wrapWidth);
                    }
                    else
                    {
                        lines += 1;
                    }
                }
                return lines * (float)_fontSize;
            }
        }

        // The text as shown: rich-text tags (b, i, color, size) are not counted.
        private string VisibleText()
        {
            StringBuilder visible = new StringBuilder(_text.Length);
            int i = 0;
            while (i < _text.Length)
            {
                int tagEnd = RichTagEnd(i);
                if (tagEnd > i)
                {
                    i = tagEnd + 1;
                    continue;
                }
                visible.Append(_text[i]);
                i++;
            }
            return visible.ToString();
        }

        private int RichTagEnd(int start)
        {
            if (_text[start] != '<')
            {
                return -1;
            }
            int close = _text.IndexOf('>', start);
            if (close < 0)
            {
                return -1;
            }
            string inner = _text.Substring(start + 1, close - start - 1).TrimStart('/');
            int eq = inner.IndexOf('=');
            string name = eq >= 0 ? inner.Substring(0, eq) : inner;
            switch (name)
            {
                case "b":
                case "i":
                case "color":
                case "size":
                    return close;
                default:
                    return -1;
            }
        }

        private float LineWidth(string line)
        {
            float width = 0f;
            foreach (char c in line)
            {
                if (c == '\r')
                {
                    continue;
                }
                width += c < 128 ? _fontSize * 0.5f : _fontSize;
            }
            return width;
        }
    }

    // A drop shadow on the graphic beside it: only its values are kept.
    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow
    {
    }
}
