using System;

namespace Tools.Hexagon
{
    /// <summary>
    /// A point between cell centres in cube coordinates, as a pixel position maps to it.
    /// </summary>
    public struct FractionalHex
    {
        public readonly double q;
        public readonly double r;
        public readonly double s;

        public FractionalHex(double q, double r, double s)
        {
            this.q = q;
            this.r = r;
            this.s = s;
        }

        /// <summary>
        /// The cell the point lies in: each coordinate rounded, the one rounded furthest recomputed from the other two.
        /// </summary>
        public static Hex HexRound(FractionalHex h)
        {
            int qi = (int)Math.Round(h.q);
            int ri = (int)Math.Round(h.r);
            int si = (int)Math.Round(h.s);
            double qDiff = Math.Abs(qi - h.q);
            double rDiff = Math.Abs(ri - h.r);
            double sDiff = Math.Abs(si - h.s);
            if (qDiff > rDiff && qDiff > sDiff)
            {
                qi = -ri - si;
            }
            else if (rDiff > sDiff)
            {
                ri = -qi - si;
            }
            else
            {
                si = -qi - ri;
            }
            return new Hex(qi, ri, si);
        }
    }
}
