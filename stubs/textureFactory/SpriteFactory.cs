// Stand-in for textureFactory: puts a named sprite, loaded through TextureFactory, on a UI image.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace textureFactory
{
    public static class SpriteFactory
    {
        // Sets the image's sprite to the named one; setNativeSize then sizes the image to it; hideWhileLoading keeps the image
        // disabled until the sprite is on. The callback is called once it is set.
        public static void SetSprite(Image image, string name, bool doNotDispose, bool setNativeSize = false, bool hideWhileLoading = false, Action callBack = null)
        {
            if (image == null)
            {
                return;
            }
            if (hideWhileLoading)
            {
                image.enabled = false;
            }
            TextureFactory.Instance.GetTexture<Sprite>(name, (Sprite sprite) =>
            {
                if (image == null)
                {
                    return;
                }
                image.sprite = sprite;
                if (setNativeSize)
                {
                    image.SetNativeSize();
                }
                if (hideWhileLoading)
                {
                    image.enabled = true;
                }
                if (callBack != null)
                {
                    callBack();
                }
            }, doNotDispose);
        }
    }
}
