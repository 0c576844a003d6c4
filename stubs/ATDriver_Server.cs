// Stand-in for the interface assembly of the driver server that loads this driver (a host program, not rebuilt here).
using System.Windows.Forms;

namespace ATDriver_Server
{
    public interface IATDriver
    {
        string DeviceName { get; set; }
        string DeviceID { get; set; }
        string DeviceNameDesignMode { get; set; }
        string DeviceIDDesignMode { get; set; }
        string TagName { get; set; }
        string TagAddress { get; set; }
        string TagType { get; set; }
        string TagNameDesignMode { get; set; }
        string TagAddressDesignMode { get; set; }
        string TagTypeDesignMode { get; set; }
        UserControl ctlChannelAddress { get; }
        UserControl ctlDeviceDesign { get; }
        UserControl ctlTagDesign { get; }
        bool Connect();
        bool Disconnect();
        SendPack Read();
        string Write(SendPack sb);
    }

    public class SendPack
    {
        public string ChannelAddress;
        public string DeviceID;
        public string TagAddress;
        public string TagType;
        public string Value;
    }

    public enum ErrorCodes
    {
    }

    public enum ATDriverTypes
    {
        ControllerDriver
    }
}
