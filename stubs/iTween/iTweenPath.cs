// Stand-in for the iTween Visual Editor's iTweenPath: a path's nodes as they were laid out in the editor.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();
}
