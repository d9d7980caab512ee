/*
 * A text component that turns each <img src=NAME scale=N/> tag in the assigned text into the bare
 * NAME. For each tag it builds an entry with a sprite loaded from the "texture" source and puts
 * the list in the inherited inspectorIconList. It then calls updateCallBack after the quad images
 * are updated.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// 可以显示表情图片的文本
/// </summary>
public class IconText : TextPic {
    /// <summary>
    /// 图片更新后的回调
    /// </summary>
    public Action updateCallBack;

    /// <summary>
    /// The regex matches "&lt;img src=ui/star scale=0.5 /&gt;" with group 1 "ui/star" and group 2
    /// "0.5". It allows no spaces around the = signs.
    /// </summary>
    protected Regex regex = new Regex(@"<img src=([/_\.\d\w]+) scale=(\d*\.?\d+)\s*/>", RegexOptions.Multiline);
    //这个正则表达式对应的唯一图片格式就是：<img src= image2 scale = 0.234 />，可根据需求更改为type="Key"
    protected virtual string ConvertTextAndIcons(string str) {
        MatchCollection matchs = regex.Matches(str);
        if (matchs.Count > 0) {
            var index = 0;
            var iconList = new IconName[matchs.Count];
            foreach (Match item in matchs) {
                var key = item.Groups[0].Value; //<img src =... />
                var icon_name = item.Groups[1].Value; //image2
                var args = item.Groups[2].Value; //0.56
                // Replace swaps every copy of the same tag at once, but each match still gets its
                // own list entry.
                str = str.Replace(key, icon_name);
                float scale = 0;
                float.TryParse(args, out scale);
                iconList[index] = new IconName() {
                    name = icon_name,
                    scale = scale > 0 ? scale : 1,
                    sprite = APIGame.resourcesManager.LoadAsset<Sprite>("texture", icon_name)
                };
                index++;
            }
            // Text with no tags keeps the previous icon list.
            inspectorIconList = iconList;
        }
        return str;
    }

    public override string text {
        set {
            base.text = ConvertTextAndIcons(value);
        }
    }

    /// <summary>
    /// 在顶点被计算完毕后，根据index取出对应的image然后更新
    /// </summary>
    protected override void UpdateQuadImage() {
        base.UpdateQuadImage();

        if (updateCallBack != null)
            updateCallBack();
    }

    public System.Collections.Generic.List<Image> GetImages() {
        // This returns the inherited pool list itself, not a copy.
        return m_ImagesPool;
    }
}
