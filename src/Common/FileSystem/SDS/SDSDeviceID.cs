namespace Telbetor.Common.FileSystem.SDS
{
    /// <summary>
    /// A meter that shows its memory as drives: one drive a partition, A0 first.
    /// </summary>
    class SDSDeviceID : DeviceID
    {
        /// <summary>
        /// Letters of the meter's drives, in partition order (A0, A1, ...).
        /// </summary>
        public string Discs = string.Empty;
    }
}
