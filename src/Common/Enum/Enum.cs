namespace Common
{
    /// <summary>
    /// 通用的枚举
    /// </summary>
    public static class Enum
    {
        /// <summary>
        /// 品质, 即卡牌的稀有度 (1 到 4)
        /// </summary>
        public enum Quality
        {
            // 橙色, 最高稀有度
            ORANGE = 4
        }
    }
}
