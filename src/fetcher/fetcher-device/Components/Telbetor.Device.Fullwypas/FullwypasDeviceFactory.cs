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
            m_SupportsRapidFileRead = serialPort is DongleOR1SerialPort;
        }

        #region IDeviceFactory Members

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                m_SerialNumberRetreiver = new FullwypasSerialNumberRetriever(m_File);
            }

            return m_SerialNumberRetreiver;
        }

        #endregion
    }
}
