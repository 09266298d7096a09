namespace Telbetor.Memory.Fullwypas.MPI52X
{
    /// <summary>
    /// Probe voltage UP of an MPI-52X earth measurement, under the names the generators compare it with.
    /// </summary>
    internal static class UpMPI52X
    {
        /// <summary>
        /// Both names hold the same U25V value, so comparisons against either name match.
        /// </summary>
        public const MeasurementVoltageMPI52X UP25 = MeasurementVoltageMPI52X.U25V;
        public const MeasurementVoltageMPI52X V25 = MeasurementVoltageMPI52X.U25V;
    }
}
