/*
 * Implements ISerialPort directly on a Win32 COM device handle with overlapped I/O. Line settings
 * live in fields that may change only while the port is closed. Open turns them into a DCB and
 * timeouts and creates one manual-reset event each for reads and writes, and Close releases all
 * three handles. Read never waits for data that has not arrived: it asks how many bytes are queued
 * and reads at most that many. Write blocks until the overlapped write completes. The modem-status
 * properties sample the CTS, DSR, RI and DCD lines on each access for use by derived classes.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Telbetor
{
    /// <summary>
    /// Класс для работы с последовательным портом 
    /// через функции Win32 API.
    /// </summary>
    internal class FetcherSerialPort : ISerialPort
    {

        #region Contants

        /// <summary>
        /// Passed as the WaitForSingleObject timeout, it means wait without limit (INFINITE).
        /// </summary>
        public const int InfiniteTimeout = -1;

        #region CreateFile flags
        /// <summary>
        /// CreateFile access rights. The port is opened for both reading and writing.
        /// </summary>
        private const int GENERIC_READ = unchecked((int)0x80000000);
        private const int GENERIC_WRITE = 0x40000000;
        #endregion CreateFile flags

        #region CreateFile Constants
        private const int ERROR_FILE_NOT_FOUND = 0x2;
        private const int ERROR_ACCESS_DENIED = 0x5;
        private const int ERROR_INVALID_PARAMETER = 87; // This may be returned by WaitCommEvent
        private const int ERROR_OPERATION_ABORTED = 995;
        private const int ERROR_IO_PENDING = 997; // This is returned by WaitCommEvent

        // from winbase.h
        private const int OPEN_EXISTING = 3;
        private const int OPEN_ALWAYS = 4;
        private const int FILE_FLAG_NOBUFFERING = 0x00500000;
        private const int FILE_FLAG_OVERLAPPED = 0x40000000;
        private const int FILE_ATTRIBUTE_NORMAL = 0x80;
        #endregion CreateFile Constants

        #region PurgeCommConstants
        private const int PURGE_TXABORT = 0x0001;  // Kill the pending/current writes to the comm port.
        private const int PURGE_RXABORT = 0x0002;  // Kill the pending/current reads to the comm port.
        private const int PURGE_TXCLEAR = 0x0004;  // Kill the transmit queue if there.
        private const int PURGE_RXCLEAR = 0x0008;  // Kill the typeahead buffer if there.
        #endregion PurgeCommConstants

        #region CommProp Constants
        /// <summary>
        /// DTR and RTS control values that DCB.Init shifts into the two-bit fields of Flags.
        /// </summary>
        private const int DTR_CONTROL_DISABLE = 0x0000;
        private const int DTR_CONTROL_ENABLE = 0x0001;
        private const int DTR_CONTROL_HANDSHAKE = 0x0002;

        private const int RTS_CONTROL_DISABLE = 0x0000;
        private const int RTS_CONTROL_ENABLE = 0x0001;
        private const int RTS_CONTROL_HANDSHAKE = 0x0002;
        private const int RTS_CONTROL_TOGGLE = 0x0003;
        #endregion CommProp Constants

        #region GetCommModemStatus Constants
        /// <summary>
        /// Bits of the mask filled by GetCommModemStatus. MS_RLSD_ON is the
        /// receive-line-signal-detect (carrier detect) bit read by DcdStatus.
        /// </summary>
        private const int MS_CTS_ON = 0x0010;
        private const int MS_DSR_ON = 0x0020;
        private const int MS_RING_ON = 0x0040;
        private const int MS_RLSD_ON = 0x0080;
        #endregion GetCommModemStatus Constants

        #region Constants moved from System.IO.Ports
        /// <summary>
        /// CreateFile returns INVALID_HANDLE_VALUE on failure. NULL marks a handle or event slot as
        /// empty.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        private static readonly IntPtr NULL = IntPtr.Zero;
        #endregion Constants moved from System.IO.Ports

        #endregion Contants

        #region Structures

        /// <summary>
        /// Mirror of the Win32 OVERLAPPED layout. Instances are pinned with fixed while passed to
        /// native calls, and eventHandle links each one to its completion event.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct OVERLAPPED
        {
            // from winbase.h
            internal IntPtr Internal;
            internal IntPtr InternalHigh;
            internal int Offset;
            internal int OffsetHigh;
            internal IntPtr eventHandle;
        }

        /// <summary>
        /// Managed copy of the Win32 DCB. The C bitfields are packed into the single Flags integer
        /// by Init.
        /// </summary>
        [StructLayout(LayoutKind.Sequential,
            CharSet = CharSet.Auto)]
        private struct DCB
        {
            public int DCBlength;
            public int BaudRate;
            public int Flags;
            public short wReserved;
            public short XonLim;
            public short XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public short wReserved1;
            /*
             * helper function to setup device control block
             */
            public void Init(
                bool fParity,
                bool fOutxCtsFlow,
                bool fOutxDsrFlow,
                int fDtrControl,
                bool fDsrSensitivity,
                bool fTXContinueOnXoff,
                bool fOutX,
                bool fInX,
                int fRtsControl,
                bool fAbortOnError)
            {
                // DCBlength must hold the size of the structure for SetCommState to accept it.
                DCBlength = Marshal.SizeOf(this);

                // Bit 0 (fBinary) is always set because Windows supports only binary mode.
                Flags = 0x00000001;

                if (fParity) Flags |= 0x00000002;

                if (fOutxCtsFlow) Flags |= 0x00000004;

                if (fOutxDsrFlow) Flags |= 0x00000008;

                // Two-bit fDtrControl field at bits 4–5. For example, DTR_CONTROL_ENABLE (1) adds
                // 0x10, and the 0x3 mask keeps larger values out of the neighbouring bits.
                Flags |= (fDtrControl & 0x3) << 4;

                // 0x40 is the fDsrSensitivity bit, and MS_RING_ON has the same value.
                if (fDsrSensitivity) Flags |= MS_RING_ON;

                if (fTXContinueOnXoff) Flags |= 0x00000080;

                if (fOutX) Flags |= 0x00000100;

                if (fInX) Flags |= 0x00000200;

                // Two-bit fRtsControl field at bits 12–13. For example, RTS_CONTROL_ENABLE (1)
                // adds 0x1000.
                Flags |= (fRtsControl & 0x3) << 12;

                // With fAbortOnError set, a line error stops reads and writes until ClearCommError
                // is called. Open and BytesToRead both call it.
                if (fAbortOnError) Flags |= 0x00004000;
            }
        }

        /// <summary>
        /// All values are in milliseconds. Open shows how the read fields make ReadFile return
        /// immediately.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COMMTIMEOUTS
        {
            public UInt32 ReadIntervalTimeout;
            public UInt32 ReadTotalTimeoutMultiplier;
            public UInt32 ReadTotalTimeoutConstant;
            public UInt32 WriteTotalTimeoutMultiplier;
            public UInt32 WriteTotalTimeoutConstant;
        }

        /// <summary>
        /// Filled by ClearCommError. cbInQue is the number of received bytes waiting, which
        /// BytesToRead returns.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COMSTAT
        {
            public uint Flags;
            public uint cbInQue;
            public uint cbOutQue;
        }

        #endregion Structures

        #region PInvoke
        #region PInvoke Declarations

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, BestFitMapping = false)]
        private static extern IntPtr CreateFile(
            string lpFileName,
            Int32 dwDesiredAccess,
            Int32 dwShareMode,
            IntPtr securityAttrs,
            Int32 dwCreationDisposition,
            Int32 dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Boolean GetHandleInformation(IntPtr handle, ref Int32 lpdwFlags);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Boolean GetCommState(
                IntPtr hFile,       // handle to communications device
                ref DCB lpDCB       // device-control block
                );

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Boolean SetCommState(
                IntPtr hFile,       // handle to communications device
                ref DCB lpDCB       // device-control block
                );

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern Boolean SetupComm(
                IntPtr hFile,           // handle to communications device
                int dwInQueue,          // size of input buffer
                int dwOutQueue          // size of output buffer
                );

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern Boolean SetCommTimeouts(
                IntPtr hFile,                  // handle to comm device
                ref COMMTIMEOUTS lpCommTimeouts // time-out values
                );

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern Boolean ClearCommError(
                IntPtr hFile,          // handle to communications device
                out int lpErrors,        // error data
                ref COMSTAT lpStat // status buffer
                );

        /// <summary>
        /// This second overload takes a pointer, so NULL can be passed when only the error flags
        /// need clearing.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern Boolean ClearCommError(
                IntPtr hFile,          // handle to communications device
                out int lpErrors,        // error data
                IntPtr lpStat // status buffer
                );

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern Boolean PurgeComm(
                IntPtr hFile,   // handle of communications resource 
                uint dwFlags    // action or actions to perform
                );

        /// <summary>
        /// Raw pointers let the caller pin both the buffer and the OVERLAPPED for the whole
        /// operation.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        unsafe private static extern bool ReadFile(
                IntPtr handle,      // handle of file to read
                byte* bytes,        // address of buffer that receives data
                Int32 numBytesToRead,// number of bytes to read
                out Int32 numBytesRead,// address of number of bytes read
                OVERLAPPED* lpOverlapped // address of structure for data
                );

        [DllImport("kernel32.dll", SetLastError = true)]
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        unsafe private static extern Boolean WriteFile(
                IntPtr handle,       // handle of file to write
                byte* bytes,         // address of buffer containing data
                Int32 numBytesToWrite,// number of bytes to write
                out Int32 numBytesWritten,// address of number of bytes written
                OVERLAPPED* lpOverlapped // address of structure for data
                );

        [DllImport("kernel32.dll", SetLastError = true)]
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        unsafe private static extern Boolean GetOverlappedResult(
                IntPtr handle,  // handle of file, pipe, or device
                OVERLAPPED* lpOverlapped,// address of structure for data
                out Int32 lpBytesTransferred,// address of actual bytes count
                Boolean bWait   // wait flag
                );

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateEvent(
            IntPtr lpEventAttributes,	// SD
            bool bManualReset,	        // reset type
            bool bInitialState,	        // initial state
            string lpName	            // object name
            );

        /// <summary>
        /// Returns 0 (WAIT_OBJECT_0) when the event is signalled. The native read and write code
        /// treats any other result as not completed.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int WaitForSingleObject(
            IntPtr hHandle,	            // hEvent in our case
            int dwMilliseconds	        // timeout
            );

        #endregion DllImport

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int GetCommModemStatus(IntPtr hHandle, ref int lpdwFlags);

        #endregion PInvoke

        #region Variables
        /// <summary>
        /// Each direction has its own OVERLAPPED and event, so a read and a write never share
        /// completion state.
        /// </summary>
        private OVERLAPPED m_OverlappedRead;
        private OVERLAPPED m_OverlappedWrite;
        /// <summary>
        /// NULL while closed, set by Open and reset by Close.
        /// </summary>
        private IntPtr m_FileHandle = NULL;
        private String m_PortName = String.Empty;
        private int m_BaudRate = 9600;
        private Parity m_Parity = Parity.None;
        private int m_DataBits = 8;
        private StopBits m_StopBits = StopBits.One;
        private bool m_DtrEnable = false;
        private bool m_RtsEnable = false;
        private int m_ReadTimeout = InfiniteTimeout;
        /// <summary>
        /// Queue sizes requested from the driver through SetupComm at Open.
        /// </summary>
        private int m_ReadBufferSize = 1024;
        private int m_WriteBufferSize = 1024;
        private bool m_IsOpen = false;
        #endregion Variables

        #region Constructors

        /// <summary>
        /// Defaults to DTR on and RTS off. Derived constructors may change these before the port is
        /// opened.
        /// </summary>
        public FetcherSerialPort()
        {
            DtrEnable = true;
            RtsEnable = false;
        }

        #endregion Constructors

        #region Public Methods

        public void Open()
        {
            if (m_IsOpen)
            {
                throw new InvalidOperationException("The specified port is opened.");
            }

            // The \\.\ prefix addresses the Win32 device namespace, which names such as COM10 and
            // above require. Share mode 0 requests exclusive access, and FILE_FLAG_OVERLAPPED
            // enables asynchronous reads and writes.
            m_FileHandle = CreateFile(@"\\.\" + m_PortName,
                GENERIC_READ | GENERIC_WRITE,
                0,
                NULL,
                OPEN_EXISTING,
                GENERIC_WRITE | FILE_FLAG_OVERLAPPED,
                NULL);

            // Throws without a message, for example when the port does not exist or is held
            // elsewhere.
            if (m_FileHandle == INVALID_HANDLE_VALUE)
            {
                throw new IOException();
            }

            // Marked open before setup finishes, so the Close call on a setup failure below is
            // allowed to run.
            m_IsOpen = true;

            COMMTIMEOUTS timeouts = new COMMTIMEOUTS();

            // ReadIntervalTimeout = MAXDWORD with both read totals at 0 makes ReadFile return at
            // once with whatever is buffered, even nothing. Writes time out after a flat 5000 ms
            // whatever their length.
            timeouts.ReadIntervalTimeout = UInt32.MaxValue;
            timeouts.ReadTotalTimeoutMultiplier = 0;
            timeouts.ReadTotalTimeoutConstant = 0;
            timeouts.WriteTotalTimeoutMultiplier = 0;
            timeouts.WriteTotalTimeoutConstant = 5000;

            DCB dcb = new DCB();
            // Starts from the driver's current DCB, so fields not set below, such as the XON/XOFF
            // characters, keep their current values.
            if (!GetCommState(m_FileHandle, ref dcb))
            {
                throw new IOException();
            }
            // Only parity checking, the DTR and RTS levels and abort-on-error come from settings.
            // CTS/DSR output flow control and XON/XOFF are always off.
            dcb.Init(m_Parity != Parity.None,
                        // when rs232 is in use cts should be turned off
                        // if required it should be enabled
                        false,
                        // same as above for dsr   
                        false,
                        m_DtrEnable ? DTR_CONTROL_ENABLE : DTR_CONTROL_DISABLE,
                        false, //fDsrSensitivity
                        false, //fTXContunueOnXoff
                        false, //fOutX
                        false, //fInX
                        m_RtsEnable ? RTS_CONTROL_ENABLE : RTS_CONTROL_DISABLE,
                        true);

            dcb.BaudRate = m_BaudRate;
            dcb.ByteSize = (byte)m_DataBits;
            // StopBits.None matches no case and leaves the value read by GetCommState.
            switch (m_StopBits)
            {
                case StopBits.One:
                    dcb.StopBits = 0;//ONESTOPBIT;
                    break;
                case StopBits.OnePointFive:
                    dcb.StopBits = 1;//ONE5STOPBITS;
                    break;
                case StopBits.Two:
                    dcb.StopBits = 2;//TWOSTOPBITS;
                    break;
            }
            // The Parity enum values match the Win32 codes (None 0, Odd 1, Even 2, Mark 3, Space
            // 4), so a direct cast works.
            dcb.Parity = (byte)m_Parity;

            m_OverlappedRead = new OVERLAPPED();
            m_OverlappedWrite = new OVERLAPPED();

            // Manual-reset events created unsignalled. A null handle here is caught by the check
            // below.
            m_OverlappedRead.eventHandle = CreateEvent(NULL, true, false, null);
            m_OverlappedWrite.eventHandle = CreateEvent(NULL, true, false, null);

            // A failure in any step closes everything already created, including the port handle,
            // before throwing.
            if (!SetCommTimeouts(m_FileHandle, ref timeouts)
                || !SetCommState(m_FileHandle, ref dcb)
                || !SetupComm(m_FileHandle, m_ReadBufferSize, m_WriteBufferSize)
                || m_OverlappedRead.eventHandle == NULL || m_OverlappedWrite.eventHandle == NULL)
            {
                Close();
                throw new IOException();
            }

            // A 300 ms settling pause. The port then clears pending line errors, which with
            // fAbortOnError set would keep transfers failing.
            System.Threading.Thread.Sleep(300);

            int errors;
            ClearCommError(m_FileHandle, out errors, NULL);
        }

        /// <summary>
        /// Throws when already closed, so callers test IsOpen first, as the finally blocks in
        /// DongleOR1SerialPort do. Each handle is closed only if set and then reset to NULL, so the
        /// port left by a failed Open can also be released here.
        /// </summary>
        public void Close()
        {
            if (!m_IsOpen)
            {
                throw new InvalidOperationException("The specified port is not opened.");
            }

            if (m_OverlappedRead.eventHandle != NULL)
            {
                CloseHandle(m_OverlappedRead.eventHandle);
                m_OverlappedRead.eventHandle = NULL;
            }

            if (m_OverlappedWrite.eventHandle != NULL)
            {
                CloseHandle(m_OverlappedWrite.eventHandle);
                m_OverlappedWrite.eventHandle = NULL;
            }

            if (m_FileHandle != NULL)
            {
                CloseHandle(m_FileHandle);
                m_FileHandle = NULL;
            }
            // A fixed 100 ms pause after releasing the handles, before the port counts as closed.
            System.Threading.Thread.Sleep(100);
            m_IsOpen = false;
        }

        /// <summary>
        /// Checks the open state and the bounds. An empty buffer returns without writing; otherwise
        /// the range goes to NativeFileWrite. Derived classes override this to add line checks
        /// around the base call.
        /// </summary>
        public virtual void Write(byte[] buffer, int offset, int count)
        {
            if (!m_IsOpen)
            {
                throw new InvalidOperationException("The specified port is not opened.");
            }
            if ((buffer.Length - offset) < count)
            {
                throw new IndexOutOfRangeException("Write method.");
            }
            if (buffer.Length == 0)
            {
                return;
            }

            NativeFileWrite(buffer, offset, count);
        }

        public virtual int Read(byte[] buffer, int offset, int count)
        {
            if (!m_IsOpen)
            {
                throw new InvalidOperationException("The specified port is not opened.");
            }
            int len = buffer.Length - offset;
            if (len < count)
            {
                throw new IndexOutOfRangeException("Read method.");
            }
            if (buffer.Length == 0)
            {
                return 0;
            }

            // Reads at most the bytes already queued. For example, count 10 with 3 waiting reads
            // 3, and with none waiting a 0-byte read is issued and 0 is returned.
            int nbytesread = BytesToRead;

            if (count < nbytesread)
            {
                nbytesread = count;
            }

            return NativeFileRead(buffer, offset, nbytesread);
        }

        public void DiscardInBuffer()
        {
            if (!m_IsOpen)
            {
                throw new InvalidOperationException("The specified port is not opened.");
            }

            // Empties only the driver's receive queue. A read already in progress is not aborted.
            if (!PurgeComm(m_FileHandle, PURGE_RXCLEAR))
            {
                throw new IOException();
            }
        }

        public void DiscardOutBuffer()
        {
            if (!m_IsOpen)
            {
                throw new InvalidOperationException("The specified port is not opened.");
            }

            if (!PurgeComm(m_FileHandle, PURGE_TXCLEAR))
            {
                throw new IOException();
            }
        }

        #endregion Public Methods

        #region Properties

        /// <summary>
        /// Rejects zero and negative values. Any positive rate is stored, and only SetCommState at
        /// Open decides whether the driver accepts it.
        /// </summary>
        public int BaudRate
        {
            get { return m_BaudRate; }
            set {
                if (m_IsOpen)
                {
                    throw new InvalidOperationException("The specified port is opened.");
                }
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("BaudRate");
                }

                m_BaudRate = value;
            }
        }

        /// <summary>
        /// Uses ClearCommError to fill COMSTAT, so reading this property also clears any pending
        /// line-error flags.
        /// </summary>
        public int BytesToRead
        {
            get {
                if (!m_IsOpen)
                {
                    throw new InvalidOperationException("The specified port is not opened.");
                }

                COMSTAT stat = new COMSTAT();
                int errors;
                ClearCommError(m_FileHandle, out errors, ref stat);
                return (int)stat.cbInQue;
            }
        }

        public int DataBits
        {
            get { return m_DataBits; }
            set
            {
                // Accepts 5 to 8 data bits, and only while the port is closed.
                if (m_IsOpen)
                {
                    throw new InvalidOperationException("The specified port is opened.");
                }
                else
                    if (value < 5 || value > 8)
                    {
                        throw new ArgumentOutOfRangeException("DataBits");
                    }
                    else
                    {
                        m_DataBits = value;
                    }
            }
        }

        /// <summary>
        /// Stored only. The line follows it at the next Open, which is why DongleOR1SerialPort
        /// closes and reopens the port to change DTR.
        /// </summary>
        public bool DtrEnable
        {
            get { return m_DtrEnable; }
            set
            {
                if (m_IsOpen == true)
                {
                    throw new InvalidOperationException("The specified port is opened.");
                }

                m_DtrEnable = value;
            }
        }

        public bool IsOpen
        {
            get { return m_IsOpen; }
        }

        public Parity Parity
        {
            get { return m_Parity; }
            set
            {
                if (m_IsOpen)
                {
                    throw new InvalidOperationException("The specified port is opened.");
                }

                m_Parity = value;
            }
        }

        public String PortName
        {
            get { return m_PortName; }
            set
            {
                // The name must be non-null, non-empty and start with "COM", compared
                // case-sensitively. For example, "COM3" is accepted and "com3" is rejected.
                if (m_IsOpen)
                {
                    throw new InvalidOperationException("The specified port is opened.");
                }
                else
                    if (value == null)
                    {
                        throw new ArgumentNullException("PortName");
                    }
                    else
                        if (value.Length == 0)
                        {
                            throw new ArgumentException("PortName");
                        }
                        else
                            if (!value.StartsWith("COM"))
                            {
                                throw new ArgumentException("PortName");
                            }
                            else
                            {
                                m_PortName = value;
                            }
            }
        }

        public int ReadTimeout
        {
            get { return m_ReadTimeout; }
            set {}
        }

        public bool RtsEnable
        {
            get { return m_RtsEnable; }
            set
            {
                if (m_IsOpen)
                {
                    throw new InvalidOperationException("The specified port is opened.");
                }

                m_RtsEnable = value;
            }
        }

        public StopBits StopBits
        {
            get { return m_StopBits; }
            set
            {
                if (m_IsOpen)
                {
                    throw new InvalidOperationException("The specified port is opened.");
                }
                m_StopBits = value;
            }
        }

        /// <summary>
        /// Each modem-status property calls GetCommModemStatus on every access and tests one bit.
        /// If that call fails, status stays 0 and the line reads as low.
        /// </summary>
        public bool CtsStatus 
        {
            get 
            {
                int status = 0;
                GetCommModemStatus(m_FileHandle, ref status);
                return (status & MS_CTS_ON) == MS_CTS_ON;
            }
        }

        public bool DsrStatus 
        {
            get 
            {
                int status = 0;
                GetCommModemStatus(m_FileHandle, ref status);
                return (status & MS_DSR_ON) == MS_DSR_ON;
            }
        }

        public bool RiStatus 
        {
            get 
            {
                int status = 0;
                GetCommModemStatus(m_FileHandle, ref status);
                return (status & MS_RING_ON) == MS_RING_ON;
            }
        }

        /// <summary>
        /// Carrier detect is reported through the MS_RLSD_ON bit.
        /// </summary>
        public bool DcdStatus 
        {
            get 
            {
                int status = 0;
                GetCommModemStatus(m_FileHandle, ref status);
                return (status & MS_RLSD_ON) == MS_RLSD_ON;
            }
        }

        #endregion Properties

        #region Native methods

        /// <summary>
        /// Pins both the buffer and the write OVERLAPPED for the whole call, including the wait, so
        /// the native side never sees them move.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        unsafe private void NativeFileWrite(byte[] buffer, int offset, int count)
        {
            int numBytesWritten = 0;
            fixed (OVERLAPPED* overlapped = &m_OverlappedWrite)
            {
                fixed (byte* bytes = buffer)
                {
                    if (!WriteFile(m_FileHandle, bytes + offset,
                            count, out numBytesWritten, overlapped))
                    {
                        int winErrCode = Marshal.GetLastWin32Error();

                        // ERROR_IO_PENDING means the write was queued. The code waits for the
                        // write event without limit and then collects the byte count; any other
                        // error is thrown.
                        if (winErrCode == ERROR_IO_PENDING)
                        {
                            if (0 != WaitForSingleObject(m_OverlappedWrite.eventHandle, InfiniteTimeout))
                            {
                                numBytesWritten = 0;
                                throw new IOException("Overlapped write to serial port timed out");
                            }

                            if (!GetOverlappedResult(m_FileHandle, overlapped, out numBytesWritten, false))
                            {
                                throw new IOException();
                            }
                            m_OverlappedWrite.Offset += numBytesWritten;
                        }
                        else
                        {
                            throw new IOException();
                        }
                    }
                    // Checked on both the synchronous and the queued path. For example, a short
                    // write of 5 of 8 bytes throws.
                    if (numBytesWritten != count)
                    {
                        throw new IOException("Incomplete write to serial port");
                    }
                }
            }
        }

        /// <summary>
        /// Unlike NativeFileWrite, failures here return 0 instead of throwing.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        unsafe private int NativeFileRead(byte[] buffer, int offset, int count)
        {
            int numBytesRead = 0;

            fixed (OVERLAPPED* overlapped = &m_OverlappedRead)
            {
                fixed (byte* bytes = buffer)
                {
                    bool isReadSync = ReadFile(m_FileHandle, bytes + offset, count, out numBytesRead, overlapped);
                    // The error code is read straight after ReadFile, before any other call can
                    // replace it.
                    int winErrCode = Marshal.GetLastWin32Error();

                    if (isReadSync)
                    {
                        return numBytesRead;
                    }
                    if (winErrCode != ERROR_IO_PENDING)
                    {
                        return 0;
                    }

                    // Waits at most 2000 ms for a queued read. A timeout returns 0; otherwise the
                    // count reported by GetOverlappedResult is returned.
                    if (WaitForSingleObject(m_OverlappedRead.eventHandle, 2000) == 0)
                    {
                        GetOverlappedResult(m_FileHandle, overlapped, out numBytesRead, false);
                        return numBytesRead;
                    }
                    return 0;
                }
            }
        }

        #endregion Native methods
    }
}
