/*
 * Country record whose countryRegion comes from the region configs listed for belongTo, defaulting
 * to Global when none exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Country : CModel
{
	/// <summary>
	/// 国家代码
	/// </summary>
	public string countryCode {
		get; set;
	}

	public int sn {
		get; set; 
	}

	public string region {
		get; set;
	} 

	/// <summary>
	/// 国旗
	/// </summary>
	public string icon {
		get; set;
	}

	public string name {
		get; set;
	}

	public string belongTo {
		get; set;
	}

    public List<RegionConfig> regionConfigs {
		get {
			return DataHelper.GetRegionConfigsByCountry (belongTo);
		}
	}

	public Region countryRegion {
		get {
			if (regionConfigs.Count <= 0) {
				return DataHelper.GetRegion ("Global");
			}
			// On CN builds, a first-config region code in the merged list maps to CN instead; only
			// the first config is consulted.
			if(GameData.initialBean.IsCN() && GameConstant.MERGED_TO_CN_COUNTRIES.Contains(regionConfigs[0].regionCode)){
				return DataHelper.GetRegion ("CN");
			}
			return DataHelper.GetRegion (regionConfigs [0].regionCode);
		}
	}
}
