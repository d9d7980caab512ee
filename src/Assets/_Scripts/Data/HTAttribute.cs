/*
 * A named attribute whose resource code is looked up through DataHelper on each read. Actor,
 * mercenary and monthly-card attributes extend it with extra text fields.
 */
using System;

public class HTAttribute : IdName
{			
	
	public string resourceCode { get; set; }
	
	public Resource resource {
		get{
			return DataHelper.GetResource(resourceCode);
		}
	}

}



public class ActorAttribute : HTAttribute
{

}


public class MercenaryAttribute : HTAttribute
{

	public String code { get; set; }

	public String description { get; set; }

	public String extraBonusHint { get; set; }
	
}

public class MonthlyCardAttribute : HTAttribute
{
    public string tips { get; set; }
}
