/*
 * Builds the shared pieces for a family of serial meters. The constructor wraps the port and both
 * query delegates in a SerialAccessCommand inside a FullwypasFile, keeps it in m_File for derived
 * factories and the serial-number retriever, and notes whether the port is a DongleOR1SerialPort.
 * The retriever is built on first request and cached.
 */
using Telbetor.Common.FileSystem;
using Telbetor.Device.Fullwypas.FileSystemSerialAccess;

namespace Telbetor.Device.Fullwypas
{
    internal abstract class FullwypasDeviceFactory
    {
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;
        protected IFile m_File;
        protected bool m_SupportsRapidFileRead;

        public FullwypasDeviceFactory(ISerialPort serialPort, Query.SimpleQueryDelegate query,
            QueryWithProgress.QueryDelegateWithProgress queryWithProgress)
        {
            m_File = new FullwypasFile(new SerialAccessCommand(serialPort, query, queryWithProgress));
            // This is false for any other port type, and also when serialPort is null, because the
            // is test fails on null.
            m_SupportsRapidFileRead = serialPort is DongleOR1SerialPort;
        }

        #region IDeviceFactory Members

        public virtual ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                m_SerialNumberRetreiver = new FullwypasSerialNumberRetriever(m_File);
            }

            return m_SerialNumberRetreiver;
        }

        /// <summary>
        /// Firmware version retriever of the meter; a meter whose factory reads it gives its own (as MPI-525 and MRU-XX0 do, none is given here).
        /// </summary>
        public virtual IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
