/*
 * Drives a serial-attached radio dongle by sending short ASCII commands through an injected query
 * delegate. Each public command follows the same sequence: raise DTR to enter command state, open
 * the port, send, close the port, then drop DTR. Finally blocks undo these steps if an exception
 * interrupts, and every failure is rethrown as a FetchException with a communication error code.
 * GetSoftwareVersion parses the firmware string to choose a flow-control mode. Outside command
 * state, the Write and Read overrides then use that mode to handshake on the DSR, DCD and RI
 * lines. Until GetSoftwareVersion recognizes a version, m_FlowControl stays NONE and no line
 * checks happen.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Globalization;

namespace Telbetor
{
    /// <summary>
    /// Класс для работы с последовательным портом. 
    /// Является потомком класса FetcherSerialPort, 
    /// но с переопределением некоторых методов.
    /// </summary>
    internal class DongleOR1SerialPort :
            FetcherSerialPort
    {
        #region Enums and Constants

        /// <summary>
        /// Типы контроля потока.
        /// </summary>
        /// 
        public enum FlowControl
        {
            /// <summary>
            /// NONE makes Write and Read skip all modem-line checks. VERSION_102 handshakes on DSR
            /// alone. VERSION_103 handshakes on DCD and treats DSR and RI as failure or completion
            /// signals.
            /// </summary>
            NONE = 0,
            VERSION_102 = 1,
            VERSION_103 = 2
        };

        /// <summary>
        /// Статусы.
        /// </summary>
        /// 
        public enum Status
        {
            UNKNOWN     = 0x00,
            /// <summary>
            /// These values are the raw ASCII bytes GetStatus reads. Because the first reply byte
            /// is cast straight to Status, a byte not listed here still becomes a Status value
            /// without an exception.
            /// </summary>
            SCANNING    = (byte)'_',
            CONNECTING  = (byte)'?',
            DISCONNECTING = (byte)'!',
            INVALID_PIN = (byte)'I',
            LOCKED      = (byte)'L',
            CONNECTED   = (byte)'G'
        };

        /// <summary>
        /// Делегат запроса к порту.
        /// </summary>
        /// 
        public delegate byte[] QueryDelegate(ISerialPort port, byte[] query, int[] replyBytesExpected, bool checkAndTrimCRC);

        /// <summary>
        /// Таймаут подключения.
        /// </summary>
        /// 
        public const int CONNECT_TIMEOUT = 20; // Sec

        /// <summary>
        /// Период выдержки после команд, мс.
        /// </summary>
        /// 
        private const int COMMAND_SLEEP = 1; // ms

        /// <summary>
        /// Период выдержки после команды подключения и встроенной команды, мс.
        /// </summary>
        /// 
        private const int TRANSMISSION_SLEEP = 20; // ms

        /// <summary>
        /// Таймаут контроля потока по аппаратному обеспечению.
        /// </summary>
        /// 
        private const int FLOWCONTROL_TIMEOUT = 4000; // ms

        /// <summary>
        /// Минимальная задержка, мс.
        /// </summary>
        /// 
        private const int MINIMUM_SLEEP = 10;

        #endregion Enums and Constants

        #region Global Variables

        /// <summary>
        /// Счетчик записей в порт.
        /// </summary>
        /// Используется для отладки.
        /// 
        public static uint s_WritesOr1 = 0;

        /// <summary>
        /// Счетчик чтений из порта.
        /// </summary>
        /// Используется для отладки.
        /// 
        public static uint s_ReadsOr1 = 0;

        #endregion Global Variables

        #region Variables

        /// <summary>
        /// Статус.
        /// </summary>
        /// 
        private Status m_Status;

        /// <summary>
        /// Делегат списка запросов.
        /// </summary>
        /// 
        private QueryDelegate m_Query;

        /// <summary>
        /// Время создания экземпляра класса.
        /// </summary>
        /// 
        private DateTime m_CreationTime;

        /// <summary>
        /// Флаг признака режима конфигурирования.
        /// </summary>
        /// 
        private bool m_bInCommandState = false;

        /// <summary>
        /// Тип контроля потока по аппаратному обеспечению.
        /// </summary>
        /// 
        private FlowControl m_FlowControl = FlowControl.NONE;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Sets 115200 baud, 8 data bits, no parity, one stop bit and a 1000 ms read timeout. DTR
        /// and RTS start low, so the port begins outside command state. The query delegate stored
        /// here is the only path every command uses to reach the device. The creation time is
        /// recorded at construction, not when the port is opened.
        /// </summary>
        public DongleOR1SerialPort(string portName, QueryDelegate query)
        {
            m_Query = query;
            PortName = portName;
            BaudRate = 115200;
            DataBits = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
            ReadTimeout = 1000;
            DtrEnable = false;
            RtsEnable = false;
            m_CreationTime = DateTime.Now;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Получение версии ПО дата логера.
        /// </summary>
        /// 
        public String GetSoftwareVersion()
        {
            // The string is returned as read even when no flow-control mode can be derived from
            // it.
            String strVersion = "";
            try
            {
                // DTR is raised while the port is still closed, so EnterCommandState skips its
                // close and reopen steps and Open starts with DTR already high.
                EnterCommandState();
                Open();
                DiscardInBuffer();
                // "V3:" is sent with an expected reply length of 0x12 (18) bytes, and true is
                // passed for checkAndTrimCRC.
                byte[] query = { (byte)'V', (byte)'3', (byte)':' };
                byte[] info = m_Query(this, query,
                                          new int[] { 0x12 }, true);
                // The port is closed and command state is left before parsing, so nothing in the
                // parse below runs with the port open.
                Close();
                ExitCommandState();

                // Each byte becomes one char. If the delegate returned null, the foreach throws,
                // and the outer catch turns that into a FetchException.
                foreach (byte j in info)
                {
                    strVersion += (char)j;
                }

                // The flow-control mode changes only when the reply contains "OR-1 ". For any
                // other reply, m_FlowControl keeps its previous value.
                if (strVersion.Contains("OR-1 "))
                {
                    // A lowercase 'r' anywhere in the string selects VERSION_103 without parsing
                    // the number.
                    if (strVersion.Contains("r"))
                    {
                        m_FlowControl = FlowControl.VERSION_103;
                    }
                    else
                    {

                        try
                        {
                            // Reads the four characters after the "OR-1 " prefix as an
                            // invariant-culture number. For example, "OR-1 1.02" gives
                            // VERSION_102, "1.05" gives VERSION_103, and "1.01" gives NONE. A
                            // string shorter than nine characters makes Substring throw
                            // ArgumentOutOfRangeException, which the inner catches miss, so it
                            // reaches the outer catch.
                            double version = Convert.ToDouble(strVersion.Substring(5, 4),
                                                            CultureInfo.InvariantCulture.NumberFormat);
                            // The exact double comparison works because parsing "1.02" yields the
                            // same double as the literal 1.02.
                            if (version != 1.02)
                            {
                                if (version >= 1.03)
                                {
                                    m_FlowControl = FlowControl.VERSION_103;
                                }
                                else
                                {
                                    m_FlowControl = FlowControl.NONE;
                                }
                            }
                            else
                            {
                                m_FlowControl = FlowControl.VERSION_102;
                            }
                        }
                        catch (FormatException)
                        { }
                        catch (InvalidCastException)
                        { }
                    }
                }
            }
            catch (Exception)
            {
                // The original exception, including any thrown by the delegate, is replaced by a
                // FetchException carrying only the error code.
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            finally
            {
                // After a normal run both states are already reset, so this only matters when an
                // exception skipped the inline Close or ExitCommandState.
                if (IsOpen)
                    Close();
                if (m_bInCommandState)
                    ExitCommandState();
            }

            return strVersion;
        }

        /// <summary>
        /// Получение списка дата логеров.
        /// </summary>
        /// <returns>
        /// Список дата логеров.
        /// </returns>
        public DeviceID[] ListDevices()
        {
            DeviceID[] dongleIDs = null;

            try
            {
                EnterCommandState();
                Open();
                DiscardInBuffer();

                // 'n' accepts a reply of 1 byte or of 7 to 56 bytes in steps of 7, so zero to
                // eight 7-byte records.
                byte[] query = { (byte)'n' };
                byte[] reply = m_Query(this, query,
                                          new int[] { 0x01, 0x07, 0x0E, 0x15, 0x1C, 0x23, 0x2A, 0x31, 0x38 },
                                          false);
                Close();
                ExitCommandState();

                if (reply == null)
                {
                    return null;
                }
                // A 1-byte reply, which the expected lengths allow, returns null here. The early
                // returns skip the GetStatus refresh, though the finally block still runs.
                if (reply.Length < 7)
                {
                    return null;
                }
                if (reply.Length % 7 != 0)
                {
                    return null;
                }

                // Each 7-byte record yields one device: its first six bytes are the serial number
                // and the seventh is not read. For example, a 21-byte reply gives three devices,
                // with the third read from offsets 14 to 19.
                dongleIDs = new DeviceID[reply.Length / 7];

                for (int i = 0; i < dongleIDs.Length; i++)
                {
                    char[] chars = new char[6];
                    for (int j = 0; j < chars.Length; j++)
                    {
                        chars[j] = (char)reply[i * 7 + j];
                    }

                    dongleIDs[i] = new DeviceID();
                    dongleIDs[i].SerialNumber = new String(chars);
                    // The model ID is derived only from the six-character serial number.
                    dongleIDs[i].ID = (int)MeterParams.GetMeterModelFromSerialNumber(dongleIDs[i].SerialNumber);
                    dongleIDs[i].SerialPortName = PortName;

                }

                // Refreshes the cached status; the returned value is not used. GetStatus runs its
                // own enter, open, close and exit cycle, which works because this method has
                // already closed the port and left command state. A failure here turns the whole
                // listing into a FetchException.
                GetStatus();
            }
            catch (Exception)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            finally
            {
                if (IsOpen)
                    Close();
                if (m_bInCommandState)
                    ExitCommandState();
            }

            return dongleIDs;
        }

        /// <summary>
        /// Получение статуса.
        /// </summary>
        /// <returns>
        /// Статус.
        /// </returns>
        public Status GetStatus()
        {
            try
            {
                EnterCommandState();
                Open();
                DiscardInBuffer();

                // 's' expects exactly one reply byte.
                byte[] query = { (byte)'s' };
                byte[] reply = m_Query(this, query,
                                          new int[] { 0x01 }, false);
                Close();
                ExitCommandState();

                // A null reply stores UNKNOWN and returns it. An empty array instead throws when
                // indexed below, which becomes a FetchException.
                if (reply == null)
                {
                    return m_Status = Status.UNKNOWN;
                }

                m_Status = (Status)reply[0];
            }
            catch (Exception)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            finally
            {
                if (IsOpen)
                    Close();
                if (m_bInCommandState)
                    ExitCommandState();
            }

            return m_Status;
        }

        /// <summary>
        /// A three-character PIN is padded with a leading zero, so "123" becomes "0123" before
        /// validation. Invalid parameters throw INVALIDPARAMETERS before the port is touched.
        /// </summary>
        public Status Connect(String address, String pinCode)
        {
            if (pinCode != null && pinCode.Length == 3)
            {
                pinCode = pinCode.Insert(0, "0");
            }

            if (!IsValidSerialNumber(address))
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            if (!IsValidPinCode(pinCode))
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            // The status read before connecting is cached but not checked. A failure here surfaces
            // directly from GetStatus, outside this method's try block.
            GetStatus();

            byte[] query;
            try
            {
                // Подключение к датчику
                EnterCommandState();
                Open();
                // After validation, the query is 'l' followed by the six address chars and the
                // four PIN chars, 11 bytes in all. Only the low byte of each char is kept.
                query = new byte[1 + address.ToCharArray().Length + pinCode.ToCharArray().Length];
                query[0] = (byte)'l';
                for (int i = 0; i < address.ToCharArray().Length; i++)
                {
                    query[i + 1] = (byte)address.ToCharArray()[i];
                }
                for (int i = 0; i < pinCode.ToCharArray().Length; i++)
                {
                    query[i + 1 + address.ToCharArray().Length] = (byte)pinCode.ToCharArray()[i];
                }

                // An expected length of 0 is passed and the reply is ignored; success is judged
                // only by the later status read.
                m_Query(this, query,
                                          new int[] { 0x00 }, false);

                // Ждем отправку запроса подключению в эфир
                System.Threading.Thread.Sleep(TRANSMISSION_SLEEP);

                // The port is closed and command state is left before GetStatus, because GetStatus
                // opens the port and enters command state itself. Connect returns whatever this
                // single status read reports, without retrying or waiting.
                Close();
                ExitCommandState();
                GetStatus();
            }
            catch (Exception)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            finally
            {
                if (IsOpen)
                    Close();
                if (m_bInCommandState)
                    ExitCommandState();
            }

            return m_Status;
        }

        /// <summary>
        /// Отключение от синхронизированного с датчиком дата логера.
        /// </summary>
        public void Disconnect()
        {
            // Unlike the other commands, Disconnect opens the port only if it is closed, and its
            // finally block closes the port without calling ExitCommandState. An exception after
            // EnterCommandState therefore leaves DTR high and m_bInCommandState true until another
            // command runs ExitCommandState.
            try
            {
                EnterCommandState();
                if (!IsOpen)
                    Open();
                byte[] query = { (byte)'u' };
                // 'u' expects no reply bytes, and the returned value is not used.
                byte[] reply = m_Query(this, query,
                                          new int[] { 0x00 }, false);

                // Ждем отправку запроса отключения в эфир
                System.Threading.Thread.Sleep(TRANSMISSION_SLEEP);

                Close();
                ExitCommandState();
            }
            catch (Exception)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            finally
            {
                if (IsOpen)
                    Close();
            }
        }

        public void LaunchBootloader()
        {
        }

        #endregion Public Methods

        #region Private Methods
        
        /// <summary>
        /// Raises DTR and sets m_bInCommandState, which turns off the flow-control checks in Write
        /// and Read. An open port is closed around the DTR change and then reopened; a closed port
        /// stays closed.
        /// </summary>
        private void EnterCommandState()
        {
            bool wasOpen = IsOpen;
            if (wasOpen)
            {
                Close();
            }

            DtrEnable = true;

            // The flag is set only after the 1 ms pause, so Write and Read keep applying flow
            // control until the pause has passed.
            System.Threading.Thread.Sleep(COMMAND_SLEEP);
            m_bInCommandState = true;

            if (wasOpen)
            {
                Open();
            }
        }

        /// <summary>
        /// Mirrors EnterCommandState: drops DTR, pauses, and clears the flag, which switches
        /// flow-control checks back on for the current mode.
        /// </summary>
        private void ExitCommandState()
        {
            bool wasOpen = IsOpen;
            if (wasOpen)
            {
                Close();
            }

            DtrEnable = false;

            System.Threading.Thread.Sleep(COMMAND_SLEEP);
            m_bInCommandState = false;

            if (wasOpen)
            {
                Open();
            }
        }

        /// <summary>
        /// Проверка серийного номера.
        /// </summary>
        /// <param name="SerialNumber">Серийный номер.</param>
        /// <returns>
        /// true, если серийный номер состоит из 6 букв или цифр.
        /// </returns>
        private bool IsValidSerialNumber(String SerialNumber)
        {
            // Requires exactly six characters that pass Char.IsLetterOrDigit, which also accepts
            // non-ASCII letters and digits. A null value fails.
            if (SerialNumber != null && SerialNumber.Length == 6)
            {
                foreach (char character in SerialNumber)
                {
                    if (!Char.IsLetterOrDigit(character))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Проверка пин-кода.
        /// </summary>
        /// <param name="PinCode">Пин-код.</param>
        /// <returns>
        /// true, если пин-код.
        /// </returns>
        private bool IsValidPinCode(String PinCode)
        {
            // Requires exactly four characters that pass Char.IsDigit, which accepts any Unicode
            // decimal digit. A null value fails.
            if (PinCode != null && PinCode.Length == 4)
            {
                foreach (char character in PinCode)
                {
                    if (!Char.IsDigit(character))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        #endregion Private Methods

        #region Properties

        /// <summary>
        /// Возвращает время создания настоящего порта до открытия.
        /// </summary>
        public DateTime CreationTime
        {
            // Fixed at construction and never updated by Open.
            get
            {
                return m_CreationTime;
            }
        }

        #endregion Properties

        #region Default member overrides

        /// <summary>
        /// Overrides FetcherSerialPort.Write(). 
        /// Write a specified number of bytes from a buffer to the serial port. The 
        /// method checks the state of the DSR and DCD pins depending on the flow control.
        /// </summary>
        /// <param name="buffer">Buffer storing data to be written.</param>
        /// <param name="offset">The zero-based byte offset in the buffer parameter at which to begin copying bytes to the port.</param>
        /// <param name="count">The number of bytes to write.</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // Counts every call, including those rejected by the checks below.
            s_WritesOr1++;

            // Outside command state, mode 1.02 requires DSR high and mode 1.03 requires DCD high
            // before sending. Otherwise an IOException is thrown and nothing is written.
            if ((!m_bInCommandState) &&
                m_FlowControl == FlowControl.VERSION_102 &&
                !DsrStatus)
            {
                throw new IOException("Device not ready");
            }

            if ((!m_bInCommandState) &&
                 m_FlowControl == FlowControl.VERSION_103 &&
                 !DcdStatus)
            {
                throw new IOException("Device not ready");
            }

            base.Write(buffer, offset, count);

            // After writing in mode 1.02, the method waits for DSR to fall and then to rise again.
            // Each wait allows 400 polls with 10 ms sleeps, about 4 s, before throwing, and a
            // fixed 50 ms pause follows the handshake.
            if ((!m_bInCommandState) &&
                m_FlowControl == FlowControl.VERSION_102)
            {
                uint waitFalling = 400;
                while (DsrStatus)
                {
                    if (waitFalling > 0)
                    {
                        waitFalling--;
                    }
                    else
                    {
                        throw new IOException("Data write error - device not ready");
                    }

                    System.Threading.Thread.Sleep(MINIMUM_SLEEP);
                }

                waitFalling = 400;
                while (!DsrStatus)
                {
                    if (waitFalling > 0)
                    {
                        waitFalling--;
                    }
                    else
                    {
                        throw new IOException("Data write error - master not ready");
                    }

                    System.Threading.Thread.Sleep(MINIMUM_SLEEP);
                }

                System.Threading.Thread.Sleep(50);
            }

            // After writing in mode 1.03, the method waits for DCD to drop, with
            // FLOWCONTROL_TIMEOUT / 10 = 400 polls of 10 ms. If DSR rises while DCD is still high,
            // the send counts as failed and an IOException is thrown at once.
            if ((!m_bInCommandState) &&
                m_FlowControl == FlowControl.VERSION_103)
            {
                uint receiverAcquisitionTimeout = FLOWCONTROL_TIMEOUT / 10;
                while (DcdStatus)
                {
                    if (DsrStatus)
                    {
                        throw new IOException("Data write error - send fail");
                    }

                    if (receiverAcquisitionTimeout > 0)
                    {
                        receiverAcquisitionTimeout--;
                    }
                    else
                    {
                        throw new IOException("Data write error - device not ready");
                    }

                    System.Threading.Thread.Sleep(MINIMUM_SLEEP);
                }
            }

        }

        /// <summary>
        /// Overrides FetcherSerialPort.Read(). 
        /// Reads a specified number of bytes from the serial port into a buffer. The 
        /// method checks the state of the DCD, DSR and RI pins before reading.
        /// </summary>
        /// <param name="buffer">The byte array used to write data to.</param>
        /// <param name="offset">The zero-based byte offset in the buffer parameter at which to begin copying bytes from the port.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>
        /// Returns the number of bytes read. </returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // In mode 1.03 outside command state, the method waits up to 400 polls of 10 ms for
            // DCD to rise, throwing if DSR goes high first. Once DCD is high, DSR high together
            // with RI high returns 0 without reading, while DSR high with RI low throws. In every
            // other case the read goes straight to the base class.
            s_ReadsOr1++;

            if ((!m_bInCommandState) &&
                 m_FlowControl == FlowControl.VERSION_103)
            {
                uint receiverTimeout = FLOWCONTROL_TIMEOUT / 10;
                while (!DcdStatus)
                {
                    if (DsrStatus)
                    {
                        throw new IOException("Device not ready");
                    }

                    if (receiverTimeout > 0)
                    {
                        receiverTimeout--;
                        System.Threading.Thread.Sleep(MINIMUM_SLEEP);
                    }
                    else
                    {
                        throw new IOException("Data read error - device not ready");
                    }
                }

                if (DsrStatus)
                {
                    if (RiStatus)
                    {
                        return 0;
                    }
                    else
                    {
                        throw new IOException("Data read error - write fail");
                    }
                }
            }

            return base.Read(buffer, offset, count);
        }

        #endregion Default member overrides
    }
}
