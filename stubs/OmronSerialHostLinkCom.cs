// Stand-in for the Host Link component library and the PLC on its serial port: the controller's
// CIO, D and H words are held in memory, one controller per port name for the life of the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text.RegularExpressions;

namespace AdvancedHMIDrivers.Omron
{
    public class OmronSerialHostLinkCom : IDisposable
    {
        // Host Link addresses have four digits, so each area holds words 0 to 9999.
        const int AreaSize = 10000;
        static readonly Dictionary<string, ushort[][]> Controllers = new Dictionary<string, ushort[][]>();
        // A leading R, as in the read headers RD, RH and RR, names the same word.
        static readonly Regex Address = new Regex(@"^R?([DH]?)(\d{1,4})(?:\.(\d{1,2}))?$");
        bool closed;

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }

        public string Read(string address)
        {
            lock (Controllers)
            {
                int bit;
                int word;
                ushort[] area = Locate(address, out word, out bit);
                if (bit < 0)
                    return area[word].ToString(CultureInfo.InvariantCulture);
                return ((area[word] >> bit) & 1).ToString(CultureInfo.InvariantCulture);
            }
        }

        public string[] Read(string address, int count)
        {
            lock (Controllers)
            {
                int word;
                ushort[] area = LocateWord(address, out word);
                string[] values = new string[count];
                for (int i = 0; i < count; i++)
                    values[i] = area[word + i].ToString(CultureInfo.InvariantCulture);
                return values;
            }
        }

        public string Write(string address, string value)
        {
            Write(address, new[] { value });
            return value;
        }

        public void Write(string address, string[] values)
        {
            lock (Controllers)
            {
                int word;
                ushort[] area = LocateWord(address, out word);
                ushort[] words = new ushort[values.Length];
                for (int i = 0; i < values.Length; i++)
                    words[i] = ushort.Parse(values[i], NumberStyles.None, CultureInfo.InvariantCulture);
                // Checked first, so that a refused write leaves every word as it was.
                if (word + words.Length > AreaSize)
                    throw new ArgumentOutOfRangeException(nameof(address), address);
                words.CopyTo(area, word);
            }
        }

        public void closeComm()
        {
            closed = true;
        }

        public void Dispose()
        {
            closed = true;
        }

        ushort[] LocateWord(string address, out int word)
        {
            int bit;
            ushort[] area = Locate(address, out word, out bit);
            if (bit >= 0)
                throw new FormatException("Not a word address: " + address);
            return area;
        }

        ushort[] Locate(string address, out int word, out int bit)
        {
            if (closed)
                throw new InvalidOperationException("The port " + PortName + " is closed.");
            Match m = Address.Match(address);
            if (!m.Success)
                throw new FormatException("Bad address: " + address);
            word = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            bit = m.Groups[3].Success ? int.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture) : -1;
            if (bit > 15)
                throw new FormatException("Bad bit: " + address);
            ushort[][] memory;
            if (!Controllers.TryGetValue(PortName, out memory))
                Controllers[PortName] = memory = new[] { new ushort[AreaSize], new ushort[AreaSize], new ushort[AreaSize] };
            return memory[m.Groups[1].Value == "D" ? 1 : m.Groups[1].Value == "H" ? 2 : 0];
        }
    }
}
