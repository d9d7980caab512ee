/*
 * Holds raid rewards as a list of acquisition lists.
 */
using System.Collections.Generic;

public class RaidResult
{
    public List<List<Acquisition>> rewards { get; set; }
}
