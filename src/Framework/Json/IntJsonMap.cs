using System.Collections.Generic;

/// <summary>
/// A map keyed by int that reads from and writes to a JSON object, whose keys are the numbers as strings.
/// </summary>
public class IntJsonMap<T> : Dictionary<int, T>
{
}
