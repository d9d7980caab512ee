using System.Collections.Generic;

namespace Tools.Hexagon
{
    /// <summary>
    /// A hex cell in cube coordinates (q + r + s == 0).
    /// </summary>
    public struct Hex
    {
        public readonly int q;
        public readonly int r;
        public readonly int s;

        /// <summary>
        /// The six neighbour offsets, counter-clockwise from the right: right, right top, left top, left, left bottom, right bottom.
        /// </summary>
        public static readonly List<Hex> directions = new List<Hex>
        {
            new Hex(1, 0, -1),
            new Hex(1, -1, 0),
            new Hex(0, -1, 1),
            new Hex(-1, 0, 1),
            new Hex(-1, 1, 0),
            new Hex(0, 1, -1)
        };

        public Hex(int q, int r, int s)
        {
            this.q = q;
            this.r = r;
            this.s = s;
        }

        /// <summary>
        /// The number of steps between two cells.
        /// </summary>
        public static int Distance(Hex a, Hex b)
        {
            Hex d = a - b;
            return (System.Math.Abs(d.q) + System.Math.Abs(d.r) + System.Math.Abs(d.s)) / 2;
        }

        public static Hex operator +(Hex a, Hex b)
        {
            return new Hex(a.q + b.q, a.r + b.r, a.s + b.s);
        }

        public static Hex operator -(Hex a, Hex b)
        {
            return new Hex(a.q - b.q, a.r - b.r, a.s - b.s);
        }

        public static bool operator ==(Hex a, Hex b)
        {
            return a.q == b.q && a.r == b.r && a.s == b.s;
        }

        public static bool operator !=(Hex a, Hex b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Hex && this == (Hex)obj;
        }

        public override int GetHashCode()
        {
            return (q * 397) ^ r;
        }

        public override string ToString()
        {
            return q + "," + r + "," + s;
        }
    }
}
