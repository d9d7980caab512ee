using System.Collections.Generic;

/// <summary>
/// A map keyed by long (ids) that reads from and writes to a JSON object, whose keys are the numbers as strings.
/// </summary>
public class Int64JsonMap<T> : Dictionary<long, T>
{
}
