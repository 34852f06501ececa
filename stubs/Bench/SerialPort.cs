// Stand-in for System.IO.Ports: the PC's COM ports of the simulated bench (TheBench.cs), named
// COMn, and what is attached to them; only the members that Belrador.FTDI and Belrador.Modbus call.
using Bench;
using System.Collections.Generic;
using System.Linq;

namespace System.IO.Ports
{
    public enum Parity
    {
        None = 0,
        Even = 2
    }

    public enum StopBits
    {
        One = 1
    }

    public class SerialPort
    {
        private readonly Queue<byte> _Received = new Queue<byte>();

        public static string[] GetPortNames() => TheBench.ComPorts.Keys.ToArray();

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public int ReadTimeout { get; set; }
        public int WriteTimeout { get; set; }
        public bool IsOpen { get; private set; }

        public void Open()
        {
            if (!TheBench.ComPorts.ContainsKey(PortName))
                throw new IOException($"The port '{PortName}' does not exist.");

            IsOpen = true;
        }

        /// <summary>Hands the bytes to what is attached to the port; its answer waits to be read.</summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port is closed.");

            foreach (var b in TheBench.Send(PortName, buffer.Skip(offset).Take(count).ToArray()))
                _Received.Enqueue(b);
        }

        /// <summary>The next byte of the answer; as on a real port, a TimeoutException when nothing came.</summary>
        public int ReadByte()
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port is closed.");
            if (_Received.Count == 0)
                throw new TimeoutException("The operation has timed out.");

            return _Received.Dequeue();
        }
    }
}
