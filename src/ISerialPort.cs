/*
 * Declares the serial-port operations and settings that code can use without binding to a concrete
 * port class; Parity and StopBits reuse the System.IO.Ports enums.
 */
using System.IO.Ports;

namespace Telbetor
{
    interface ISerialPort
    {
        #region Methods

        void Open();
        void Close();

        void Write(byte[] buffer, int offset, int count);
        int Read(byte[] buffer, int offset, int count);
        void DiscardInBuffer();
        void DiscardOutBuffer();

        #endregion Methods

        #region Properties

        int BaudRate { get; set; }
        int BytesToRead { get; }
        int DataBits { get; set; }
        bool DtrEnable { get; set; }
        bool IsOpen { get; }
        Parity Parity { get; set; }
        string PortName { get; set; }
        int ReadTimeout { get; set; }
        bool RtsEnable { get; set; }
        StopBits StopBits { get; set; }

        #endregion Properties
    }
}
