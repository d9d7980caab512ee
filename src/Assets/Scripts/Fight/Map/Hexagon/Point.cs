namespace Tools.Hexagon
{
    /// <summary>
    /// A position or size on the map's plane.
    /// </summary>
    public struct Point
    {
        public readonly float x;
        public readonly float y;

        public Point(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
