using System;

namespace Tools.Hexagon
{
    /// <summary>
    /// Places cells on the plane: orientation, cell size (centre to corner on each axis), origin, and the gap
    /// added to the size between neighbouring cells.
    /// </summary>
    public struct Layout
    {
        /// <summary>
        /// Cells with a corner at the top.
        /// </summary>
        public static readonly Orientation pointy = new Orientation(Math.Sqrt(3.0), Math.Sqrt(3.0) / 2.0, 0.0, 3.0 / 2.0,
            Math.Sqrt(3.0) / 3.0, -1.0 / 3.0, 0.0, 2.0 / 3.0);

        public readonly Orientation orientation;
        public readonly Point size;
        public readonly Point origin;
        public readonly float gap;

        public Layout(Orientation orientation, Point size, Point origin, float gap)
        {
            this.orientation = orientation;
            this.size = size;
            this.origin = origin;
            this.gap = gap;
        }

        /// <summary>
        /// The centre of a cell.
        /// </summary>
        public static Point HexToPixel(Layout layout, Hex h)
        {
            Orientation m = layout.orientation;
            double x = (m.f0 * h.q + m.f1 * h.r) * (layout.size.x + layout.gap);
            double y = (m.f2 * h.q + m.f3 * h.r) * (layout.size.y + layout.gap);
            return new Point((float)x + layout.origin.x, (float)y + layout.origin.y);
        }

        /// <summary>
        /// The cube coordinates of a point, between cell centres (round with FractionalHex.HexRound).
        /// </summary>
        public static FractionalHex PixelToHex(Layout layout, Point p)
        {
            Orientation m = layout.orientation;
            double px = (p.x - layout.origin.x) / (layout.size.x + layout.gap);
            double py = (p.y - layout.origin.y) / (layout.size.y + layout.gap);
            double q = m.b0 * px + m.b1 * py;
            double r = m.b2 * px + m.b3 * py;
            return new FractionalHex(q, r, -q - r);
        }
    }
}
