// Stand-in for the iTween Visual Editor's iTweenPath: a path's nodes as they were laid out in the editor.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike the editor's iTweenPath, this one has no path name and does not register itself for
/// lookup by name.
/// </summary>
public class iTweenPath : MonoBehaviour
{
    // Nodes given to a path on a blank (placeholder) prefab, whose editor layout is not there: a straight line.
    private const int PlaceholderNodeCount = 10;

    public List<Vector3> nodes = new List<Vector3>();

    private void Awake()
    {
        if (nodes.Count == 0 && gameObject.m_Placeholder)
        {
            for (int i = 0; i < PlaceholderNodeCount; i++)
            {
                nodes.Add(new Vector3(i * 100f, 0f, 0f));
            }
        }
    }
}
