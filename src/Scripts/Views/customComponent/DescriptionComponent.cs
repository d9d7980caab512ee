using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a rules or help text in the content of a scroll view: one UIText child a paragraph (the paragraphs of
/// the description are its lines), in order, so the content's layout stacks them and the view scrolls them.
/// </summary>
public class DescriptionComponent : MonoBehaviour
{
    private readonly List<GameObject> _textList = new List<GameObject>();

    private string _description = string.Empty;

    public string description
    {
        get
        {
            return _description;
        }
        set
        {
            _description = value ?? string.Empty;
            UpdateList();
        }
    }

    /// <summary>
    /// The paragraph objects (each carries a UIText), in the order of the description.
    /// </summary>
    public List<GameObject> GetTextList()
    {
        return _textList;
    }

    /// <summary>
    /// Removes the paragraphs.
    /// </summary>
    public void ClearList()
    {
        foreach (GameObject go in _textList)
        {
            if (go != null)
            {
                go.transform.SetParent(null);
                Destroy(go);
            }
        }
        _textList.Clear();
    }

    private void UpdateList()
    {
        ClearList();
        if (string.IsNullOrEmpty(_description))
        {
            return;
        }

        string[] paragraphs = _description.Replace("\r\n", "\n").Split('\n');
        for (int i = 0; i < paragraphs.Length; i++)
        {
            GameObject go = new GameObject("Description" + i, typeof(RectTransform));
            UIText uiText = go.AddComponent<UIText>();
            uiText.text = paragraphs[i];
            uiText.alignment = TextAnchor.UpperLeft;
            RectTransform rectTransform = go.transform as RectTransform;
            rectTransform.SetParent(transform, false);
            rectTransform.localScale = Vector3.one;
            _textList.Add(go);
        }
    }
}
