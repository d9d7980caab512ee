/*
 * Guide step for a site with ordering sn, type and text, plus a resource looked up from
 * resourceCode on each read.
 */
using UnityEngine;

public class Guide : CModel
{
	public Guide()
	{
	}	

	public int siteId { get; set; }

	public int sn { get; set; }

	public int type { get; set; }

	public string text { get; set; }

	public string resourceCode { get; set; }

	public Resource resource {
		get { return DataHelper.GetResource (resourceCode); }
	}
}
