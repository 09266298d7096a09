namespace Telbetor
{
    /// <summary>
    /// Index of a meter's entry in the per-meter tables of <see cref="MeterParams"/> (meter ID - 1).
    /// </summary>
    internal enum StructureNumber
    {
        MRP120 = (int)MeterModel.MRP120 - 1,
        MRP200 = (int)MeterModel.MRP200 - 1,
        MZC310S = (int)MeterModel.MZC310S - 1
    }
}
