/// <summary>
/// Acquisition.targetType of a currency given as an asset (the same number as AcquisitionType.CURRENCY).
/// </summary>
public static class AcquisitionTargetType
{
    public const int Asset = 4;
}
