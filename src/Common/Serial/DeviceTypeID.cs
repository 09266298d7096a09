namespace Telbetor.Common.Serial
{
    /// <summary>
    /// Index of a meter in the per-meter tables of MeterParams: its <see cref="Telbetor.MeterModel"/> less one.
    /// </summary>
    internal enum DeviceTypeID
    {
        DEV_MZC305 = (int)Telbetor.MeterModel.MZC305 - 1,
        DEV_MIC30 = (int)Telbetor.MeterModel.MIC30 - 1
    }
}
