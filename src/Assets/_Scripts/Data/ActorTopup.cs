/*
 * Pairs a top-up record with the actor changes it caused. The record holds ids, times, the option
 * id and a note.
 */
using System;

public class ActorTopupMessage
{
    public ActorTopupRecord topupRecord { get; set; }

    public ActorChanges changes { get; set; }
}
public class ActorTopupRecord
{
    public Int64 id { get; set; }

    public Int64 actorId { get; set; }

    public Int64 topupTime { get; set; }

    public int topupOptionId { get; set; }

    public Int64 processTime { get; set; }

    public string note { get; set; }
}
