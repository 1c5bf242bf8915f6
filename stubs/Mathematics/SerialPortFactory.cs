// Stand-in for the Solribex platform: replaces Solribex.Framework.Infraestrutura.Native.SerialPortFactory (the
// machine's serial ports, through System.IO.Ports).
using System.IO.Ports;

namespace Solribex.Framework.Infraestrutura.Native;

public class SerialPortFactory
{
    public string[] GetPortNames() => SerialPort.GetPortNames();
}
