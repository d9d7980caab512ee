/*
 * Holds the player's group state: actor, group, level, floor, resource settlement and join times,
 * resource amount and speed, robbable resource, and defend team.
 */
using System;

public class ActorState
{
    public RaceActor actor { get; set; }

    public long groupId { get; set; }

    public int level { get; set; }

    public int floor { get; set; }

    public Int64 lastSettledResourceTime { get; set; }

    public Int64 joinGroupTime { get; set; }

    public int resource { get; set; }

    public int resourceSpeed { get; set; }

    public int canRobResource { get; set; }

    public string defendTeam { get; set; }
}
