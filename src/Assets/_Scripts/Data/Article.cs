/*
 * An item definition with name, type, image, description, tips, rarity, level, required level and
 * sell value.
 */
using System;


public class Article
{

    public int id { get; set; }

    public string name { get; set; }

    public int type { get; set; }

    /**
	 * 图片资源
	 */
    public string image { get; set; }

    public string description { get; set; }

    public string tips { get; set; }

    public Int32 rarity { get; set; }

    public Int32 level { get; set; }

    public int requiredLevel { get; set; }

    public Money sellValue { get; set; }
}
