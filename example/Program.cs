using ATDriver_Server;
using Omronhostlink;
using System;
using System.Windows.Forms;

namespace Example
{
    /// <summary>
    /// Does the driver server's part for one channel, device and tag: shows the design screens,
    /// connects, then reads the tag on an empty line and writes any other line to it.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            IATDriver driver = new ATDriver();
            Show("Channel", driver.ctlChannelAddress);
            Show("Device", driver.ctlDeviceDesign);
            driver.DeviceName = driver.DeviceNameDesignMode;
            driver.DeviceID = driver.DeviceIDDesignMode;
            Show("Tag", driver.ctlTagDesign);
            driver.TagName = driver.TagNameDesignMode;
            driver.TagAddress = driver.TagAddressDesignMode;
            driver.TagType = driver.TagTypeDesignMode;
            Console.WriteLine("Connect: " + driver.Connect());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line == "")
                {
                    SendPack pack = driver.Read();
                    Console.WriteLine(pack == null ? "null" : pack.Value);
                }
                else
                    Console.WriteLine(driver.Write(new SendPack { DeviceID = driver.DeviceID, TagAddress = driver.TagAddress, TagType = driver.TagType, Value = line }));
            }
            driver.Disconnect();
            ((IDisposable)driver).Dispose();
        }

        static void Show(string title, UserControl screen)
        {
            using (Form form = new Form { Text = title, ClientSize = screen.Size })
            {
                screen.Dock = DockStyle.Fill;
                form.Controls.Add(screen);
                form.ShowDialog();
            }
        }
    }
}
