/*
 * Pairs a Vector3 position with the Money dropped as gold.
 */
using UnityEngine;

public class DropGoldData
{
	public DropGoldData ()
	{
	}

	public Vector3 position {
		get;
		set;
	}

	public Money money {
		get;
		set;
	}
}
