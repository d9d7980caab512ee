public class ShopFitness : ShopItem
{
    /// <summary>
    /// The index number.
    /// </summary>
    public int index { get; set; }

    /// <summary>
    /// Name of the fitness.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Description of the fitness.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// The icon.
    /// One of the Resource.code
    /// </summary>
    public string resourceCode { get; set; }

    /// <summary>
    /// Fitness of the pack.
    /// </summary>
    public int fitness { get; set; }

    /// <summary>
    /// resourceCode must match a Resource.code for this lookup. It runs on every access.
    /// </summary>
    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }
}
