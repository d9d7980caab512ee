// Stand-in for Unity UI Extensions' TextPic (kept in src/: the game derives it from its own UIText): a text that shows an icon image for each icon name found in its text.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    [Serializable]
    public struct IconName
    {
        public string name;
        public Sprite sprite;
        public float scale;
    }

    public class TextPic : UIText
    {
        // The icons this text may show: each occurrence of an icon's name in the text gets an image with its sprite.
        public IconName[] inspectorIconList;

        // The images made so far, reused in order; those not needed are hidden.
        protected List<Image> m_ImagesPool = new List<Image>();

        public override string text
        {
            get { return base.text; }
            set
            {
                base.text = value;
                UpdateQuadImage();
            }
        }

        // Gives each icon occurrence in the text an image from the pool (made as a child when missing), sized to the font and the icon's scale.
        protected virtual void UpdateQuadImage()
        {
            string content = base.text ?? string.Empty;
            int used = 0;
            if (inspectorIconList != null)
            {
                foreach (IconName icon in inspectorIconList)
                {
                    if (string.IsNullOrEmpty(icon.name))
                    {
                        continue;
                    }
                    float side = fontSize * (icon.scale > 0f ? icon.scale : 1f);
                    int index = content.IndexOf(icon.name, StringComparison.Ordinal);
                    while (index >= 0)
                    {
                        Image image = PooledImage(used);
                        used++;
                        image.sprite = icon.sprite;
                        image.rectTransform.sizeDelta = new Vector2(side, side);
                        image.gameObject.SetActive(true);
                        index = content.IndexOf(icon.name, index + icon.name.Length, StringComparison.Ordinal);
                    }
                }
            }
            for (int i = used; i < m_ImagesPool.Count; i++)
            {
                if (m_ImagesPool[i] != null)
                {
                    m_ImagesPool[i].gameObject.SetActive(false);
                }
            }
        }

        private Image PooledImage(int index)
        {
            while (m_ImagesPool.Count <= index)
            {
                m_ImagesPool.Add(null);
            }
            Image image = m_ImagesPool[index];
            if (image == null)
            {
                GameObject go = new GameObject("IconImage" + index, typeof(RectTransform));
                go.transform.SetParent(transform, false);
                image = go.AddComponent<Image>();
                m_ImagesPool[index] = image;
            }
            return image;
        }
    }
}
