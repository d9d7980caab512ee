namespace Tools.Hexagon
{
    public static class HexMetrics
    {
        /// <summary>
        /// How a rectangular grid's cells are shifted: odd or even rows (pointy cells), odd or even columns (flat cells).
        /// </summary>
        public enum HexGridType
        {
            odd_r,
            even_r,
            odd_q,
            even_q
        }
    }
}
