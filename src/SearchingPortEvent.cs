/*
 * Callback taking a serial port name; the delegate is hidden from COM.
 */
namespace Telbetor
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void SearchingPortEventHandler(string SerialPortName);
}
