/*
 * Wraps combat init data together with a private list of user operation strings.
 */
using System.Collections.Generic;

public class CombatDeduceDataVO
{

    public CombatInitDataVO initData;
    private List<string> userOperations;

    public CombatDeduceDataVO()
    {
    }

}
