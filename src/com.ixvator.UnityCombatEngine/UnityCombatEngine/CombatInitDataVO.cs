/*
 * Bundles what a combat starts from: mode, trap flag, both teams, the map, a list of random
 * numbers, a round limit and extra parameters as JSON.
 */
using System.Collections.Generic;

public class CombatInitDataVO
{

    public CombatInitDataVO()
    {
    }

	public int mode { get; set;}
	public bool needTrap { get; set;}
    public CombatInitTeamVO initTeamAttack { get; set; }
    public CombatInitTeamVO initTeamDefense { get; set; }
    public CombatInitMapVO initMap { get; set; }
    public List<float> randomNumberList { get; set; }
    public int roundLimit { get; set; }
    public string paramsJSON { get; set; }

}
