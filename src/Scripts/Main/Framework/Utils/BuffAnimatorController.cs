/*
 * Relays the attack_end, summon_end and defense_end animation events of a buff object to the
 * BuffController in eventReceiver, and ignores them while none is set.
 */
using UnityEngine;

public class BuffAnimatorController : MonoBehaviour
{
    public BuffController eventReceiver;


    public void attack_end()
    {
        if (eventReceiver != null)
        {
            eventReceiver.attack_end();
        }
    }

    public void summon_end()
    {
        if (eventReceiver != null)
        {
            eventReceiver.summon_end();
        }
    }

    public void defense_end()
    {
        if (eventReceiver != null)
        {
            eventReceiver.defense_end();

        }
    }
}
