/*
 * Award is an acquisition with a code and sn. AwardGroupVO maps int keys to acquisitions under a
 * code.
 */
using System;

[Serializable]
public class Award : Acquisition{

	public String code { get; set; }

	public int sn { get; set; }

}


public class AwardGroupVO
{
    public String code { get; set; }

    public IntJsonMap<Acquisition> awards { get; set; }
}
