/*
 * Serial action message with a list of elements and a list of actor strings.
 */
using System.Collections.Generic;

public class CombatActionSerialVO : CombatActionVO
{
    public List<CombatSerialElementVO> elements;
    public List<string> actors;

    public CombatActionSerialVO()
    {
    }
}
