/*
 * Fills vertex and triangle lists for a flat hex surface. Each cell adds seven vertices and
 * eighteen indices, sized from the parent HexMap's pointy layout plus its gap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tools.Hexagon
{
    /// <summary>
    /// The touch surface under the map's cells: one hexagon (centre and six corners, six triangles) per cell,
    /// in this object's space.
    /// </summary>
    public class HexMesh : MonoBehaviour
    {
        private readonly List<Vector3> _vertices = new List<Vector3>();
        private readonly List<int> _triangles = new List<int>();

        public void CreateMesh(HexCell[] cells)
        {
            _vertices.Clear();
            _triangles.Clear();
            HexMap map = GetComponentInParent<HexMap>();
            // The lists are cleared first, so with no map or no cells they stay empty.
            if (map == null || cells == null)
            {
                return;
            }
            Layout layout = map.pointy;
            foreach (HexCell cell in cells)
            {
                // The centre is taken in this object's local space, so the surface lines up with
                // the cells wherever the object sits.
                Vector3 centre = transform.InverseTransformPoint(cell.transform.position);
                int first = _vertices.Count;
                _vertices.Add(centre);
                for (int i = 0; i < 6; i++)
                {
                    // Corners lie at 30°, 90° … 330°, which gives a pointy-top hexagon; the x
                    // radius comes from size.x and the z radius from size.y.
                    double angle = 2.0 * Math.PI * (0.5 + i) / 6.0;
                    float x = (float)((layout.size.x + layout.gap) * Math.Cos(angle));
                    float z = (float)((layout.size.y + layout.gap) * Math.Sin(angle));
                    _vertices.Add(centre + new Vector3(x, 0, z));
                }
                for (int i = 0; i < 6; i++)
                {
                    _triangles.Add(first);
                    _triangles.Add(first + 1 + i);
                    // The modulo closes the fan: for i = 5 the triangle uses corner first + 6 and
                    // wraps back to first + 1.
                    _triangles.Add(first + 1 + (i + 1) % 6);
                }
            }
        }
    }
}
