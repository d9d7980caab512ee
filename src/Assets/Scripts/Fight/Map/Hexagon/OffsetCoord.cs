namespace Tools.Hexagon
{
    /// <summary>
    /// A cell as column and row of a rectangular grid whose odd or even rows are shifted by half a cell.
    /// </summary>
    public struct OffsetCoord
    {
        /// <summary>
        /// Odd rows shifted right.
        /// </summary>
        public const int ODD = -1;

        public readonly int col;
        public readonly int row;

        public OffsetCoord(int col, int row)
        {
            this.col = col;
            this.row = row;
        }

        /// <summary>
        /// The cube coordinates of a cell of a row-shifted grid (offset ODD or +1 for even rows shifted).
        /// </summary>
        public static Hex RoffsetToCube(int offset, OffsetCoord h)
        {
            int q = h.col - (h.row + offset * (h.row & 1)) / 2;
            int r = h.row;
            int s = -q - r;
            return new Hex(q, r, s);
        }
    }
}
