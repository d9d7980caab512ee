/*
 * Editable guild settings. Clone gives a shallow copy, and guildRegion maps the stored region code
 * to a Region.
 */
using System;
using System.Linq;
using UnityEngine;

public class GuildPreference : ICloneable
{

	public GuildPreference()
	{
	}

	public string description { get; set; }

	public int iconId { get; set; }
	
	public int minActorLevel { get; set; }

	public int joinType { get; set; }

	public string region { get; set; }

	public int donationCap { get; set; }


	public object Clone()
	{
		return base.MemberwiseClone();
	}
    /// <summary>
    /// 公会所处地区
    /// </summary>
    public Region guildRegion
    { 
        get
        {
			//如果是合服，有一些特殊地区显示中国地区
			var isCNServer = GameData.initialBean.IsCN();
			// On a CN server, codes listed in MERGED_TO_CN_COUNTRIES resolve to the CN region; any
			// other code is looked up as stored.
			if (isCNServer && GameConstant.MERGED_TO_CN_COUNTRIES.Contains(region))
			{
				return DataHelper.GetRegion ("CN");
			}

            return DataHelper.GetRegion(region);
        }
    }
}
