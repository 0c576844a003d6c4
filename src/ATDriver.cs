using AdvancedHMIDrivers.Omron;
using ATDriver_Server;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;

namespace Omronhostlink
{
    public class ATDriver : IATDriver, IDisposable
    {
        public static string ComputerId;
        System.Timers.Timer checkTimer;
        protected OmronSerialHostLinkCom _Hostlink;
        bool isDisconnected;
        System.Timers.Timer Multi_Timer = null;
        private const int timesleep = 500;

        protected string _ChannelName;
        public string ChannelName
        {
            get { return _ChannelName; }
            set { _ChannelName = value; }
        }
        protected string[] _ChannelAddress;
        public string ChannelAddress
        {
            get
            { return _ChannelAddress[0] + "." + _ChannelAddress[1] + "." + _ChannelAddress[2] + "." + _ChannelAddress[3] + "." + _ChannelAddress[4] + "." + _ChannelAddress[5]; }
            set
            {
                try { _ChannelAddress = value.Split('.'); }
                catch { }
            }
        }

        protected string _DeviceName;
        protected string _DeviceID;
        public string DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; }
        }
        public string DeviceID
        {
            get { return _DeviceID; }
            set { _DeviceID = value; }
        }
        protected string _TagName;
        protected string _TagAddress;
        protected string _TagType;
        protected string _TagClientAccess;
        protected string _TagDescription;

        public string TagName { get => _TagName; set => _TagName = value; }
        public string TagAddress { get => _TagAddress; set => _TagAddress = value; }
        public string TagType { get => _TagType; set => _TagType = value; }
        public string TagClientAccess { get => _TagClientAccess; set => _TagClientAccess = value; }
        public string TagDescription { get => _TagDescription; set => _TagDescription = value; }

        protected bool _DeviceDataOrder = true;
        public bool DeviceDataOrder
        {
            get { return _DeviceDataOrder; }
            set { _DeviceDataOrder = value; }
        }

        protected string _DeviceNameDesignMode;

        public string DeviceNameDesignMode { get => _DeviceNameDesignMode; set => _DeviceNameDesignMode = value; }


        protected string _DeviceIDDesignMode;

        public string DeviceIDDesignMode { get => _DeviceIDDesignMode; set => _DeviceIDDesignMode = value; }
        protected string _TagNameDesignMode;

        public string TagNameDesignMode { get => _TagNameDesignMode; set => _TagNameDesignMode = value; }
        protected string _TagClientAccessDesignMode;

        public string TagClientAccessDesignMode { get => _TagClientAccessDesignMode; set => _TagClientAccessDesignMode = value; }
        protected string _TagAddressDesignMode;

        public string TagAddressDesignMode { get => _TagAddressDesignMode; set => _TagAddressDesignMode = value; }


        protected string _TagTypeDesignMode;

        public string TagTypeDesignMode { get => _TagTypeDesignMode; set => _TagTypeDesignMode = value; }
        public List<DeviceBlock> Devices = new List<DeviceBlock>();
        protected ErrorCodes _Error;
        public ErrorCodes Error
        {
            get { return _Error; }
            set { _Error = value; }
        }

        public ATDriverTypes ATDriverType
        {
            get
            {
                return ATDriverTypes.ControllerDriver;
            }
        }

        public object Driver
        {
            get { return _Hostlink; }
            set { _Hostlink = (OmronSerialHostLinkCom)value; }
        }

        // User controls
        protected System.Windows.Forms.UserControl _ctlChannelAddress;
        protected System.Windows.Forms.UserControl _ctlDeviceDesign;
        protected System.Windows.Forms.UserControl _ctlTagDesign;

        
        public ATDriver()
        {
            Multi_Timer = new System.Timers.Timer();
            Multi_Timer.Interval = 1000;
            Multi_Timer.AutoReset = false;
            Multi_Timer.Elapsed += new System.Timers.ElapsedEventHandler(Multi_Timer_Elapsed);
        }

        public System.Windows.Forms.UserControl ctlChannelAddress
        {
            get
            {
                _ctlChannelAddress = new ctlChannelAddress(this);
                return _ctlChannelAddress;
            }
        }

        public System.Windows.Forms.UserControl ctlDeviceDesign
        {
            get
            {
                _ctlDeviceDesign = new ctlDeviceDesign(this);
                return _ctlDeviceDesign;
            }
        }

        public System.Windows.Forms.UserControl ctlTagDesign
        {
            get
            {
                _ctlTagDesign = new ctlTagDesign(this);
                return _ctlTagDesign;
            }
        }

        public bool Connect()
        {
            try
            {
                // The address is split into six '.'-separated fields: port, baud, data bits,
                // parity, stop bits, and a sixth field. The getter reads all six, so fewer
                // fields throw here and Connect returns false.
                _ChannelAddress = ChannelAddress.Split('.');
                Parity parity = Parity.None;
                if (_ChannelAddress[3] == "None")
                    parity = Parity.None;
                else if(_ChannelAddress[3] == "Even" )
                {
                    parity = Parity.Even;
                }
                else if (_ChannelAddress[3] == "Odd")
                {
                    parity = Parity.Odd;
                }

                // Stop bits default to One unless "Two" is given, and unrecognised parity text
                // falls back to None.
                StopBits stopBits = StopBits.One;
                if (_ChannelAddress[4] == "One")
                    stopBits = StopBits.One;
                else if (_ChannelAddress[4] == "Two")
                {
                    stopBits = StopBits.Two;
                }
                // Connect only sets up the port settings and sends nothing over the line, so true
                // does not mean the controller answered.
                _Hostlink = new OmronSerialHostLinkCom();
                _Hostlink.PortName = _ChannelAddress[0];
                _Hostlink.BaudRate = Convert.ToInt32(_ChannelAddress[1]);
                _Hostlink.DataBits = Convert.ToInt32(_ChannelAddress[2]);
                _Hostlink.Parity = parity;
                _Hostlink.StopBits = stopBits;
                // Polling that Disconnect stopped starts again once a device block is built.
                if (isDisconnected && pollingNotStarted == false)
                    Multi_Timer.Start();
                isDisconnected = false;
                 return true;
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        public bool Disconnect()
        {
            try
            {
                _Hostlink.closeComm();
                // isDisconnected is set after closeComm and stops polling until Connect. If closeComm
                // throws, the method returns false and polling and checkTimer go on.
                isDisconnected = true;
                Multi_Timer.Stop();
                if (checkTimer != null)
                {
                    checkTimer.Enabled = false;
                    checkTimer.Dispose();
                    checkTimer = null;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        private int readCount = 0;
        private int countTimes = 0;
        private int time_readblock = 0;
        private int start = 0;
        Variable Memory_I = new Variable();
        Variable Memory_D = new Variable();
        Variable Memory_O = new Variable();
        Variable Memory_H = new Variable();
        ConvertInt IntMemory_I = new ConvertInt();
        ConvertInt IntMemory_D = new ConvertInt();
        ConvertInt IntMemory_O = new ConvertInt();
        ConvertInt IntMemory_H = new ConvertInt();
        bool bad_status = false;
        bool firstPassPending = true;
        List<string[]> buf_Sum = new List<string[]>();
        public void split_value()
        {
            try
            {
                //Memory_I
                string buf_I = DeviceID.Split('|')[3];

                // Each memory field has five '^'-separated groups of the form state*start*count.
                // The first group is read with Split('*') over the whole string, so its count is
                // cut off at the first '^'.
                Memory_I.checkbox1_state = buf_I.Split('*')[0];
                Memory_I.checkbox2_state = buf_I.Split('^')[1].Split('*')[0];
                Memory_I.checkbox3_state = buf_I.Split('^')[2].Split('*')[0];
                Memory_I.checkbox4_state = buf_I.Split('^')[3].Split('*')[0];
                Memory_I.checkbox5_state = buf_I.Split('^')[4].Split('*')[0];

                Memory_I.start_address1 = buf_I.Split('*')[1];
                Memory_I.count1 = buf_I.Split('*')[2].Split('^')[0];
                Memory_I.start_address2 = buf_I.Split('^')[1].Split('*')[1];
                Memory_I.count2 = buf_I.Split('^')[1].Split('*')[2];
                Memory_I.start_address3 = buf_I.Split('^')[2].Split('*')[1];
                Memory_I.count3 = buf_I.Split('^')[2].Split('*')[2];
                Memory_I.start_address4 = buf_I.Split('^')[3].Split('*')[1];
                Memory_I.count4 = buf_I.Split('^')[3].Split('*')[2];
                Memory_I.start_address5 = buf_I.Split('^')[4].Split('*')[1];
                Memory_I.count5 = buf_I.Split('^')[4].Split('*')[2];

                //Memory_O
                string buf_O = DeviceID.Split('|')[4];

                Memory_O.checkbox1_state = buf_O.Split('*')[0];
                Memory_O.checkbox2_state = buf_O.Split('^')[1].Split('*')[0];
                Memory_O.checkbox3_state = buf_O.Split('^')[2].Split('*')[0];
                Memory_O.checkbox4_state = buf_O.Split('^')[3].Split('*')[0];
                Memory_O.checkbox5_state = buf_O.Split('^')[4].Split('*')[0];

                Memory_O.start_address1 = buf_O.Split('*')[1];
                Memory_O.count1 = buf_O.Split('*')[2].Split('^')[0];
                Memory_O.start_address2 = buf_O.Split('^')[1].Split('*')[1];
                Memory_O.count2 = buf_O.Split('^')[1].Split('*')[2];
                Memory_O.start_address3 = buf_O.Split('^')[2].Split('*')[1];
                Memory_O.count3 = buf_O.Split('^')[2].Split('*')[2];
                Memory_O.start_address4 = buf_O.Split('^')[3].Split('*')[1];
                Memory_O.count4 = buf_O.Split('^')[3].Split('*')[2];
                Memory_O.start_address5 = buf_O.Split('^')[4].Split('*')[1];
                Memory_O.count5 = buf_O.Split('^')[4].Split('*')[2];

                //Memory_D
                string buf_D = DeviceID.Split('|')[5];

                Memory_D.checkbox1_state = buf_D.Split('*')[0];
                Memory_D.checkbox2_state = buf_D.Split('^')[1].Split('*')[0];
                Memory_D.checkbox3_state = buf_D.Split('^')[2].Split('*')[0];
                Memory_D.checkbox4_state = buf_D.Split('^')[3].Split('*')[0];
                Memory_D.checkbox5_state = buf_D.Split('^')[4].Split('*')[0];

                Memory_D.start_address1 = buf_D.Split('*')[1];
                Memory_D.count1 = buf_D.Split('*')[2].Split('^')[0];
                Memory_D.start_address2 = buf_D.Split('^')[1].Split('*')[1];
                Memory_D.count2 = buf_D.Split('^')[1].Split('*')[2];
                Memory_D.start_address3 = buf_D.Split('^')[2].Split('*')[1];
                Memory_D.count3 = buf_D.Split('^')[2].Split('*')[2];
                Memory_D.start_address4 = buf_D.Split('^')[3].Split('*')[1];
                Memory_D.count4 = buf_D.Split('^')[3].Split('*')[2];
                Memory_D.start_address5 = buf_D.Split('^')[4].Split('*')[1];
                Memory_D.count5 = buf_D.Split('^')[4].Split('*')[2];

                //Memory_H
                string buf_H = DeviceID.Split('|')[6];

                Memory_H.checkbox1_state = buf_H.Split('*')[0];
                Memory_H.checkbox2_state = buf_H.Split('^')[1].Split('*')[0];
                Memory_H.checkbox3_state = buf_H.Split('^')[2].Split('*')[0];
                Memory_H.checkbox4_state = buf_H.Split('^')[3].Split('*')[0];
                Memory_H.checkbox5_state = buf_H.Split('^')[4].Split('*')[0];

                Memory_H.start_address1 = buf_H.Split('*')[1];
                Memory_H.count1 = buf_H.Split('*')[2].Split('^')[0];
                Memory_H.start_address2 = buf_H.Split('^')[1].Split('*')[1];
                Memory_H.count2 = buf_H.Split('^')[1].Split('*')[2];
                Memory_H.start_address3 = buf_H.Split('^')[2].Split('*')[1];
                Memory_H.count3 = buf_H.Split('^')[2].Split('*')[2];
                Memory_H.start_address4 = buf_H.Split('^')[3].Split('*')[1];
                Memory_H.count4 = buf_H.Split('^')[3].Split('*')[2];
                Memory_H.start_address5 = buf_H.Split('^')[4].Split('*')[1];
                Memory_H.count5 = buf_H.Split('^')[4].Split('*')[2];
            }
            catch
            {

            }
        }

        public SendPack Read()
        {
            SendPack RequestBuffer;
            try
            {
                // The license check runs on every read, before any cache or device lookup.
                LicenseManagement.Instance.Start();
                SendPack sb = new SendPack();
                sb.ChannelAddress = ChannelAddress;
                sb.DeviceID = DeviceID;
                sb.TagAddress = _TagAddress;
                sb.TagType = _TagType;
                // A new block is built when no device has this exact DeviceID string. Any existing
                // device with the same first '|' field is dropped first, so changing a device's
                // settings replaces its block instead of adding a second one.
                if (Devices.Exists(d => d.DeviceID == sb.DeviceID) == false)
                {
                    int DeviceIndex = Devices.FindIndex(d => d.DeviceID.Split('|')[0] == sb.DeviceID.Split('|')[0]);
                    if (DeviceIndex != -1)
                    {
                        Devices.RemoveAt(DeviceIndex);
                    }

                    DeviceBlock device = new DeviceBlock();
                    device.DeviceID = sb.DeviceID;
                    device.init();
                    Devices.Add(device);
                    // split_value must run before the Int16 conversions below, because they parse
                    // the strings it fills. A DeviceID that splits badly leaves the old strings in
                    // place, since split_value swallows the exception.
                    split_value();
                    //Change Type to Integer - - I
                    IntMemory_I.start_address1 = Convert.ToInt16(Memory_I.start_address1);
                    IntMemory_I.count1 = Convert.ToInt16(Memory_I.count1);

                    IntMemory_I.start_address2 = Convert.ToInt16(Memory_I.start_address2);
                    IntMemory_I.count2 = Convert.ToInt16(Memory_I.count2);
                    IntMemory_I.start_address3 = Convert.ToInt16(Memory_I.start_address3);
                    IntMemory_I.count3 = Convert.ToInt16(Memory_I.count3);
                    IntMemory_I.start_address4 = Convert.ToInt16(Memory_I.start_address4);
                    IntMemory_I.count4 = Convert.ToInt16(Memory_I.count4);
                    IntMemory_I.start_address5 = Convert.ToInt16(Memory_I.start_address5);
                    IntMemory_I.count5 = Convert.ToInt16(Memory_I.count5);

                    IntMemory_O.start_address1 = Convert.ToInt16(Memory_O.start_address1);
                    IntMemory_O.count1 = Convert.ToInt16(Memory_O.count1);
                    IntMemory_O.start_address2 = Convert.ToInt16(Memory_O.start_address2);
                    IntMemory_O.count2 = Convert.ToInt16(Memory_O.count2);
                    IntMemory_O.start_address3 = Convert.ToInt16(Memory_O.start_address3);
                    IntMemory_O.count3 = Convert.ToInt16(Memory_O.count3);
                    IntMemory_O.start_address4 = Convert.ToInt16(Memory_O.start_address4);
                    IntMemory_O.count4 = Convert.ToInt16(Memory_O.count4);
                    IntMemory_O.start_address5 = Convert.ToInt16(Memory_O.start_address5);
                    IntMemory_O.count5 = Convert.ToInt16(Memory_O.count5);

                    IntMemory_D.start_address1 = Convert.ToInt16(Memory_D.start_address1);
                    IntMemory_D.count1 = Convert.ToInt16(Memory_D.count1);
                    IntMemory_D.start_address2 = Convert.ToInt16(Memory_D.start_address2);
                    IntMemory_D.count2 = Convert.ToInt16(Memory_D.count2);
                    IntMemory_D.start_address3 = Convert.ToInt16(Memory_D.start_address3);
                    IntMemory_D.count3 = Convert.ToInt16(Memory_D.count3);
                    IntMemory_D.start_address4 = Convert.ToInt16(Memory_D.start_address4);
                    IntMemory_D.count4 = Convert.ToInt16(Memory_D.count4);
                    IntMemory_D.start_address5 = Convert.ToInt16(Memory_D.start_address5);
                    IntMemory_D.count5 = Convert.ToInt16(Memory_D.count5);

                    IntMemory_H.start_address1 = Convert.ToInt16(Memory_H.start_address1);
                    IntMemory_H.count1 = Convert.ToInt16(Memory_H.count1);
                    IntMemory_H.start_address2 = Convert.ToInt16(Memory_H.start_address2);
                    IntMemory_H.count2 = Convert.ToInt16(Memory_H.count2);
                    IntMemory_H.start_address3 = Convert.ToInt16(Memory_H.start_address3);
                    IntMemory_H.count3 = Convert.ToInt16(Memory_H.count3);
                    IntMemory_H.start_address4 = Convert.ToInt16(Memory_H.start_address4);
                    IntMemory_H.count4 = Convert.ToInt16(Memory_H.count4);
                    IntMemory_H.start_address5 = Convert.ToInt16(Memory_H.start_address5);
                    IntMemory_H.count5 = Convert.ToInt16(Memory_H.count5);

                    if (pollingNotStarted)
                    {
                        Multi_Timer.Start();
                        pollingNotStarted = false;
                    }
                }
                else
                {
                    // These two values are parsed only when a device is already known, and they
                    // are not used anywhere else in this file.
                    countTimes = Convert.ToInt32(sb.ChannelAddress.Split('.')[5]);
                    time_readblock = Convert.ToInt32(sb.DeviceID.Split('|')[1]);
                }
                DeviceBlock device_operator = Devices.Find(d => d.DeviceID == sb.DeviceID);
                // buf_Sum and the block ranges are those of the device added last. Another
                // device's tags find no block and are read straight from the controller.
                if (device_operator != Devices[Devices.Count - 1])
                    device_operator = new DeviceBlock();
                // Addresses with a '.' are bit tags, given as word.bit. An address containing 'H'
                // goes to the H area. Otherwise a word number from 0 to 99 is taken as I, and any
                // other number as O. Addresses without a '.' are word tags served from the D
                // cache.
                if (sb.TagAddress.Contains(".") == true)
                {
                    if (sb.TagAddress.Contains("H") == true)
                    {
                        string split_H = sb.TagAddress.Split('H')[1];
                        Int16 wordAddress = Convert.ToInt16(split_H.Split('.')[0]);
                        Int16 bitAddress = Convert.ToInt16(split_H.Split('.')[1]);
                        // The cache is used only if the tag's word address is listed in the
                        // device's H block list. Otherwise the tag is read straight from the
                        // controller. If the address is listed but falls in no range, sb.Value is
                        // left unset.
                        AT_AD AT_Address_H = device_operator.AddBlockH.Find(b => b.PLCAddress == split_H.Split('.')[0]);
                        if (AT_Address_H != null)
                        {
                            // Block ranges are inclusive: start through start + count - 1. For
                            // example, start 100 with count 10 covers 100 to 109. Blocks are
                            // tested in order 1 to 5, so where ranges overlap the lower-numbered
                            // block wins.
                            if (wordAddress >= IntMemory_H.start_address1 && wordAddress <= (IntMemory_H.count1 + IntMemory_H.start_address1 - 1))
                            {
                                // start is the word offset into the cached block; the bit index
                                // bitAddress is then taken from that word. GetBit returns false for a bit
                                // outside 0 to 15, so such a tag reads "0" and does not fail.
                                int start = wordAddress - Convert.ToInt16(Memory_H.start_address1);
                                // A null slot means the block read failed or has not happened yet.
                                // The tag then returns null, and there is no fallback to a direct
                                // read.
                                if (buf_Sum[15] == null)
                                {
                                    return null;
                                }
                                ushort buf = Convert.ToUInt16(buf_Sum[15][start]);
                                bool bitState = GetBit(buf, bitAddress);
                                if (bitState == false)
                                {
                                    sb.Value = "0";
                                }
                                else
                                {
                                    sb.Value = "1";
                                }
                            }
                            else if (wordAddress >= IntMemory_H.start_address2 && wordAddress <= (IntMemory_H.count2 + IntMemory_H.start_address2 - 1))
                            {
                                int start = wordAddress - Convert.ToInt16(Memory_H.start_address2);
                                if (buf_Sum[16] == null)
                                {
                                    return null;
                                }
                                ushort buf = Convert.ToUInt16(buf_Sum[16][start]);
                                bool bitState = GetBit(buf, bitAddress);
                                if (bitState == false)
                                {
                                    sb.Value = "0";
                                }
                                else
                                {
                                    sb.Value = "1";
                                }
                            }
                            else if (wordAddress >= IntMemory_H.start_address3 && wordAddress <= (IntMemory_H.count3 + IntMemory_H.start_address3 - 1))
                            {
                                int start = wordAddress - Convert.ToInt16(Memory_H.start_address3);
                                if (buf_Sum[17] == null)
                                {
                                    return null;
                                }
                                ushort buf = Convert.ToUInt16(buf_Sum[17][start]);
                                bool bitState = GetBit(buf, bitAddress);
                                if (bitState == false)
                                {
                                    sb.Value = "0";
                                }
                                else
                                {
                                    sb.Value = "1";
                                }
                            }
                            else if (wordAddress >= IntMemory_H.start_address4 && wordAddress <= (IntMemory_H.count4 + IntMemory_H.start_address4 - 1))
                            {
                                int start = wordAddress - Convert.ToInt16(Memory_H.start_address4);
                                if (buf_Sum[18] == null)
                                {
                                    return null;
                                }
                                ushort buf = Convert.ToUInt16(buf_Sum[18][start]);
                                bool bitState = GetBit(buf, bitAddress);
                                if (bitState == false)
                                {
                                    sb.Value = "0";
                                }
                                else
                                {
                                    sb.Value = "1";
                                }
                            }
                            else if (wordAddress >= IntMemory_H.start_address5 && wordAddress <= (IntMemory_H.count5 + IntMemory_H.start_address5 - 1))
                            {
                                int start = wordAddress - Convert.ToInt16(Memory_H.start_address5);
                                if (buf_Sum[19] == null)
                                {
                                    return null;
                                }
                                ushort buf = Convert.ToUInt16(buf_Sum[19][start]);
                                bool bitState = GetBit(buf, bitAddress);
                                if (bitState == false)
                                {
                                    sb.Value = "0";
                                }
                                else
                                {
                                    sb.Value = "1";
                                }
                            }

                        }
                        else
                        {
                            // The 50 ms pause after each direct read spaces requests on the shared
                            // serial line, which the poll timer is also using.
                            sb.Value = _Hostlink.Read(sb.TagAddress);
                            System.Threading.Thread.Sleep(50);
                        }
                    }
                    else
                    {
                        Int16 wordAddress = Convert.ToInt16(sb.TagAddress.Split('.')[0]);
                        if (wordAddress < 100 && wordAddress >= 0)
                        {
                            AT_AD AT_Address_I = device_operator.AddBlockI.Find(b => b.PLCAddress == sb.TagAddress.Split('.')[0]);
                            if (AT_Address_I != null)
                            {
                                Int16 bitAddress = Convert.ToInt16(sb.TagAddress.Split('.')[1]);
                                if (wordAddress >= IntMemory_I.start_address1 && wordAddress <= (IntMemory_I.count1 + IntMemory_I.start_address1 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_I.start_address1);

                                    if (buf_Sum[0] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[0][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }
                                else if (wordAddress >= IntMemory_I.start_address2 && wordAddress <= (IntMemory_I.count2 + IntMemory_I.start_address2 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_I.start_address2);
                                    if (buf_Sum[1] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[1][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }
                                else if (wordAddress >= IntMemory_I.start_address3 && wordAddress <= (IntMemory_I.count3 + IntMemory_I.start_address3 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_I.start_address3);
                                    if (buf_Sum[2] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[2][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }
                                else if (wordAddress >= IntMemory_I.start_address4 && wordAddress <= (IntMemory_I.count4 + IntMemory_I.start_address4 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_I.start_address4);
                                    if (buf_Sum[3] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[3][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }
                                else if (wordAddress >= IntMemory_I.start_address5 && wordAddress <= (IntMemory_I.count5 + IntMemory_I.start_address5 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_I.start_address5);
                                    if (buf_Sum[4] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[4][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }

                            }
                            else
                            {
                                sb.Value = _Hostlink.Read(sb.TagAddress);
                                System.Threading.Thread.Sleep(50);
                            }
                        }
                        else
                        {
                            AT_AD AT_Address_O = device_operator.AddBlockO.Find(b => b.PLCAddress == sb.TagAddress.Split('.')[0]);
                            if (AT_Address_O != null)
                            {
                                Int16 bitAddress = Convert.ToInt16(sb.TagAddress.Split('.')[1]);
                                if (wordAddress >= IntMemory_O.start_address1 && wordAddress <= (IntMemory_O.count1 + IntMemory_O.start_address1 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_O.start_address1);
                                    if (buf_Sum[5] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[5][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }
                                else if (wordAddress >= IntMemory_O.start_address2 && wordAddress <= (IntMemory_O.count2 + IntMemory_O.start_address2 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_O.start_address2);
                                    if (buf_Sum[6] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[6][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }
                                else if (wordAddress >= IntMemory_O.start_address3 && wordAddress <= (IntMemory_O.count3 + IntMemory_O.start_address3 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_O.start_address3);
                                    if (buf_Sum[7] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[7][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }
                                else if (wordAddress >= IntMemory_O.start_address4 && wordAddress <= (IntMemory_O.count4 + IntMemory_O.start_address4 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_O.start_address4);
                                    if (buf_Sum[8] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[8][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }
                                else if (wordAddress >= IntMemory_O.start_address5 && wordAddress <= (IntMemory_O.count5 + IntMemory_O.start_address5 - 1))
                                {
                                    int start = wordAddress - Convert.ToInt16(Memory_O.start_address5);
                                    if (buf_Sum[9] == null)
                                    {
                                        return null;
                                    }
                                    ushort buf = Convert.ToUInt16(buf_Sum[9][start]);

                                    bool bitState = GetBit(buf, bitAddress);
                                    if (bitState == false)
                                    {
                                        sb.Value = "0";
                                    }
                                    else
                                    {
                                        sb.Value = "1";
                                    }
                                }

                            }
                            else
                            {
                                sb.Value = _Hostlink.Read(sb.TagAddress);
                                System.Threading.Thread.Sleep(50);
                            }
                        }
                    }
                }
                else
                {
                    AT_AD AT_Address = new AT_AD();
                    if (sb.TagAddress.Contains("D") == true)
                    {
                        // For word tags the lookup key is the text after 'D', so "D100" matches a
                        // block entry with PLCAddress "100". An address without 'D' skips the
                        // cache.
                        AT_Address = device_operator.AddBlockD.Find(b => b.PLCAddress == sb.TagAddress.Split('D')[1]);
                    }
                    else
                    {
                        AT_Address = null;
                    }
                    if (AT_Address != null)
                    {
                        UInt16 DB_address = Convert.ToUInt16(sb.TagAddress.Split('D')[1]);
                        // As with the bit ranges, block bounds are inclusive and the first
                        // matching block wins. The offset is DB_address minus the block start.
                        if (DB_address >= IntMemory_D.start_address1 && DB_address <= (IntMemory_D.count1 + IntMemory_D.start_address1 - 1))
                        {
                            start = DB_address - Convert.ToUInt16(Memory_D.start_address1);
                            if (buf_Sum[10] == null)
                            {
                                return null;
                            }
                            ReadMulti(ref sb, AT_Address, buf_Sum[10], start);
                            // ReadMulti leaves AT_Address.Value untouched for "Bool" or unknown
                            // types. The check returns null when it is empty, but a value left
                            // over from an earlier call on the same AT_AD is returned as is.
                            if (string.IsNullOrEmpty(AT_Address.Value))
                            {
                                return null;
                            }
                            sb.Value = AT_Address.Value;
                        }
                        else
                        if (DB_address >= IntMemory_D.start_address2 && DB_address <= (IntMemory_D.count2 + IntMemory_D.start_address2 - 1))
                        {
                            if (buf_Sum[11] == null)
                            {
                                return null;
                            }
                            start = DB_address - Convert.ToUInt16(Memory_D.start_address2);
                            ReadMulti(ref sb, AT_Address, buf_Sum[11], start);
                            if (string.IsNullOrEmpty(AT_Address.Value))
                            {
                                return null;
                            }
                            sb.Value = AT_Address.Value;
                        }
                        else
                        if (DB_address >= IntMemory_D.start_address3 && DB_address <= (IntMemory_D.count3 + IntMemory_D.start_address3 - 1))
                        {
                            if (buf_Sum[12] == null)
                            {
                                return null;
                            }
                            start = DB_address - Convert.ToUInt16(Memory_D.start_address3);
                            ReadMulti(ref sb, AT_Address, buf_Sum[12], start);
                            if (string.IsNullOrEmpty(AT_Address.Value))
                            {
                                return null;
                            }
                            sb.Value = AT_Address.Value;
                        }
                        else
                        if (DB_address >= IntMemory_D.start_address4 && DB_address <= (IntMemory_D.count4 + IntMemory_D.start_address4 - 1))
                        {
                            if (buf_Sum[13] == null)
                            {
                                return null;
                            }
                            start = DB_address - Convert.ToUInt16(Memory_D.start_address4);
                            ReadMulti(ref sb, AT_Address, buf_Sum[13], start);
                            if (string.IsNullOrEmpty(AT_Address.Value))
                            {
                                return null;
                            }
                            sb.Value = AT_Address.Value;
                        }
                        else
                        if (DB_address >= IntMemory_D.start_address5 && DB_address <= (IntMemory_D.count5 + IntMemory_D.start_address5 - 1))
                        {
                            if (buf_Sum[14] == null)
                            {
                                return null;
                            }
                            start = DB_address - Convert.ToUInt16(Memory_D.start_address5);
                            ReadMulti(ref sb, AT_Address, buf_Sum[14], start);
                            if (string.IsNullOrEmpty(AT_Address.Value))
                            {
                                return null;
                            }
                            sb.Value = AT_Address.Value;
                        }
                    }
                    else
                    {
                        // Only addresses starting with D or H are read directly here. Any other
                        // first letter leaves sb.Value unset, and sb is still returned.
                        switch (sb.TagAddress.Substring(0, 1))
                        {
                            case "D":
                                Readata(ref sb);
                                System.Threading.Thread.Sleep(50);
                                break;
                            case "H":
                                Readata(ref sb);
                                System.Threading.Thread.Sleep(50);
                                break;


                        }
                    }
                }
                if (bad_status == true)
                {
                    return null;
                }
                RequestBuffer = sb;
            }
            catch (Exception ex)
            {
                // Any exception while building the response, including a failed parse of the
                // address or a cache index past the end of a slot, gives a null result.
                RequestBuffer = null;
            }

            return RequestBuffer;
        }

        /// <summary>
        /// Each ATDriver starts its own poll timer when it builds its first device block.
        /// </summary>
        bool pollingNotStarted = true;
        private void Multi_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The timer is created with AutoReset false and is stopped again here, so only one
                // poll cycle runs at a time. It is restarted by hand on both the success and
                // failure paths, unless Disconnect has set isDisconnected meanwhile.
                Multi_Timer.Stop();


                List<string> buf_check_state_sum = new List<string>();
                buf_check_state_sum.Add(Memory_I.checkbox1_state);
                buf_check_state_sum.Add(Memory_I.checkbox2_state);
                buf_check_state_sum.Add(Memory_I.checkbox3_state);
                buf_check_state_sum.Add(Memory_I.checkbox4_state);
                buf_check_state_sum.Add(Memory_I.checkbox5_state);
                buf_check_state_sum.Add(Memory_O.checkbox1_state);
                buf_check_state_sum.Add(Memory_O.checkbox2_state);
                buf_check_state_sum.Add(Memory_O.checkbox3_state);
                buf_check_state_sum.Add(Memory_O.checkbox4_state);
                buf_check_state_sum.Add(Memory_O.checkbox5_state);
                buf_check_state_sum.Add(Memory_D.checkbox1_state);
                buf_check_state_sum.Add(Memory_D.checkbox2_state);
                buf_check_state_sum.Add(Memory_D.checkbox3_state);
                buf_check_state_sum.Add(Memory_D.checkbox4_state);
                buf_check_state_sum.Add(Memory_D.checkbox5_state);
                buf_check_state_sum.Add(Memory_H.checkbox1_state);
                buf_check_state_sum.Add(Memory_H.checkbox2_state);
                buf_check_state_sum.Add(Memory_H.checkbox3_state);
                buf_check_state_sum.Add(Memory_H.checkbox4_state);
                buf_check_state_sum.Add(Memory_H.checkbox5_state);

                List<string> buf_start_sum = new List<string>();
                buf_start_sum.Add(Memory_I.start_address1);
                buf_start_sum.Add(Memory_I.start_address2);
                buf_start_sum.Add(Memory_I.start_address3);
                buf_start_sum.Add(Memory_I.start_address4);
                buf_start_sum.Add(Memory_I.start_address5);
                buf_start_sum.Add(Memory_O.start_address1);
                buf_start_sum.Add(Memory_O.start_address2);
                buf_start_sum.Add(Memory_O.start_address3);
                buf_start_sum.Add(Memory_O.start_address4);
                buf_start_sum.Add(Memory_O.start_address5);
                buf_start_sum.Add(Memory_D.start_address1);
                buf_start_sum.Add(Memory_D.start_address2);
                buf_start_sum.Add(Memory_D.start_address3);
                buf_start_sum.Add(Memory_D.start_address4);
                buf_start_sum.Add(Memory_D.start_address5);
                buf_start_sum.Add(Memory_H.start_address1);
                buf_start_sum.Add(Memory_H.start_address2);
                buf_start_sum.Add(Memory_H.start_address3);
                buf_start_sum.Add(Memory_H.start_address4);
                buf_start_sum.Add(Memory_H.start_address5);

                List<string> buf_count_sum = new List<string>();
                buf_count_sum.Add(Memory_I.count1);
                buf_count_sum.Add(Memory_I.count2);
                buf_count_sum.Add(Memory_I.count3);
                buf_count_sum.Add(Memory_I.count4);
                buf_count_sum.Add(Memory_I.count5);
                buf_count_sum.Add(Memory_O.count1);
                buf_count_sum.Add(Memory_O.count2);
                buf_count_sum.Add(Memory_O.count3);
                buf_count_sum.Add(Memory_O.count4);
                buf_count_sum.Add(Memory_O.count5);
                buf_count_sum.Add(Memory_D.count1);
                buf_count_sum.Add(Memory_D.count2);
                buf_count_sum.Add(Memory_D.count3);
                buf_count_sum.Add(Memory_D.count4);
                buf_count_sum.Add(Memory_D.count5);
                buf_count_sum.Add(Memory_H.count1);
                buf_count_sum.Add(Memory_H.count2);
                buf_count_sum.Add(Memory_H.count3);
                buf_count_sum.Add(Memory_H.count4);
                buf_count_sum.Add(Memory_H.count5);

                #region first pass
                // The first pass reads every block, checked or not, so that all 20 slots of
                // buf_Sum exist before the loop below assigns buf_Sum[i] by index. If any read
                // throws, firstPassPending is set back to true and the whole first pass is repeated on the
                // next tick.
                if (firstPassPending == true)
                {
                    firstPassPending = false;
                    try
                    {
                        buf_Sum.Clear();
                        for (int i = 0; i < 20; i++)
                        {
                            if (i >= 10 && i <= 14)
                            {
                                string blockAddress = "D" + buf_start_sum[i];
                                string[] blockWords = _Hostlink.Read(blockAddress, Convert.ToInt16(buf_count_sum[i]) + 3);
                                buf_Sum.Add(blockWords);
                            }
                            else if (i >= 15 && i <= 19)
                            {
                                string blockAddress = "H" + buf_start_sum[i];
                                string[] blockWords = _Hostlink.Read(blockAddress, Convert.ToInt16(buf_count_sum[i]) + 3);
                                buf_Sum.Add(blockWords);
                            }
                            else
                            {
                                string[] blockWords = _Hostlink.Read(buf_start_sum[i], Convert.ToInt16(buf_count_sum[i]) + 1);
                                buf_Sum.Add(blockWords);
                            }
                            System.Threading.Thread.Sleep(timesleep);
                        }
                    }
                    catch (Exception ex)
                    {
                        firstPassPending = true;
                    }

                }
                #endregion
                // Only blocks whose checkbox state is the string "1" are refreshed on each tick;
                // unchecked blocks keep whatever the first pass read. Each read is followed by a
                // 500 ms pause, so with all 20 blocks checked one cycle takes at least 10 s plus
                // the 1 s timer interval.
                for (int i = 0; i < 20; i++)
                {
                    if (buf_check_state_sum[i] == "1")
                    {
                        if (i >= 10 && i <= 14)
                        {
                            string blockAddress = "D" + buf_start_sum[i];
                            // The extra 3 words past the block end let ReadMulti take up to four
                            // words from an offset near the block end. For example, a Double at
                            // the last address of a block reads start..start+3, which needs those
                            // 3 extra words.
                            buf_Sum[i] = _Hostlink.Read(blockAddress, Convert.ToInt16(buf_count_sum[i]) + 3);

                        }
                        else if (i >= 15 && i <= 19)
                        {
                            string blockAddress = "H" + buf_start_sum[i];
                            buf_Sum[i] = _Hostlink.Read(blockAddress, Convert.ToInt16(buf_count_sum[i]));
                        }
                        else
                        {
                            buf_Sum[i] = _Hostlink.Read(buf_start_sum[i], Convert.ToInt16(buf_count_sum[i]));
                        }

                        System.Threading.Thread.Sleep(timesleep);
                    }
                }
                // bad_status is cleared only after a full cycle succeeds. While it is true, Read
                // returns null for every tag, even those served by a direct read.
                bad_status = false;

                if (isDisconnected == false)
                    Multi_Timer.Start();
            }
            catch (Exception ex)
            {
                // On any failure the cycle is abandoned, Read is made to return null, and polling
                // restarts after a pause unless Disconnect has stopped it. Slots already refreshed
                // in this cycle keep their new data.
                bad_status = true;

                System.Threading.Thread.Sleep(timesleep);
                if (isDisconnected == false)
                    Multi_Timer.Start();

            }
        }
        /// <summary>
        /// Bit writes accept "1" or "true" as set and only "0" as clear. Anything else returns
        /// "Wrong Data" without touching the controller.
        /// </summary>
        public string Write(SendPack sb)
        {
            try
            {
                if (sb.TagAddress.Contains(".") == true)
                {
                    string wordAddress = sb.TagAddress.Split('.')[0];
                    Int16 bitAddress = Convert.ToInt16(sb.TagAddress.Split('.')[1]);


                    if (sb.Value == "1" || sb.Value == "true")
                    {
                        Writebit(wordAddress, bitAddress, true);
                        return "Good";
                    }
                    else if (sb.Value == "0")
                    {
                        Writebit(wordAddress, bitAddress, false);
                        return "Good";
                    }
                    else
                    {
                        return "Wrong Data";
                    }
                }
                else
                {
                    Writedata(ref sb);
                    return "Good";
                }

            }
            catch (Exception ex)
            {
                return "Wrong Writing";
            }

        }
        /// <summary>
        /// Disposing Multi_Timer stops polling, and a cycle already under way cannot start it again.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Multi_Timer.Dispose();
                _Hostlink.closeComm();
                _Hostlink.Dispose();
            }
            catch
            {

            }

        }

        public int ResponseTimeOut { get; set; }

        #region 标识位
        /// <summary>
        /// This is a read-modify-write of the whole word. A change made by the controller to other
        /// bits of that word between the read and the write is overwritten.
        /// </summary>
        public void Writebit(string WordAddress, int bitAddress, bool Value)
        {
            string buf = _Hostlink.Read(WordAddress);
            ushort wordValue = Convert.ToUInt16(buf);
            SetBit(ref wordValue, bitAddress, Value);

            // The same word value is written three times, and each result is ignored. Repeating is
            // harmless because the value is the same each time.
            for (int i = 0; i < 3; i++)
            {
                _Hostlink.Write(WordAddress, wordValue.ToString());
            }
        }
        public bool Readbit(string WordAddress, int bitAddress)
        {
            string buf = _Hostlink.Read(WordAddress);
            return GetBit(Convert.ToUInt16(buf), bitAddress);
        }

        #endregion

        #region 读写
        //设置一个字的某一位的状态
        private void SetBit(ref ushort b, int bitNumber, bool state)
        {
            // Bit numbers outside 0 to 15 leave the word unchanged.
            if (bitNumber < 0 || bitNumber > 15)
                return;
            if (state)
            {
                b = (ushort)(b | (1 << bitNumber));//置位
            }
            else
            {
                // The clear is done in int because ~(1 << n) is a negative int. Masking in int and
                // then narrowing keeps the low 16 bits. For example, 0xFFFF with bit 3 cleared
                // gives 0xFFF7.
                int word = b;
                word &= ~(1 << bitNumber);//复位
                b = (ushort)word;
            }
        }
        //得到一个字的某一位的状态
        private bool GetBit(ushort b, int bitNumber)
        {
            if (bitNumber < 0 || bitNumber > 15)
                return false;
            else
                return ((b & (1 << bitNumber)) > 0);
        }
        #endregion

        /// <summary>
        /// Direct typed read. Word, Short, DWord and Float prefix the address with "R", but Double
        /// and Long pass the address unchanged. Unknown types leave sb.Value unset.
        /// </summary>
        public void Readata(ref SendPack sb)
        {
            switch (sb.TagType)
            {
                case "Word"://w
                    string BasicAddress = "R" + sb.TagAddress;
                    sb.Value = _Hostlink.Read(BasicAddress);
                    break;
                case "Short"://s
                    string ShortAddress = "R" + sb.TagAddress;
                    string a = _Hostlink.Read(ShortAddress);

                    int a1 = Convert.ToInt32(a);
                    // The controller returns 16-bit words as unsigned text; values of 32768 and up
                    // are mapped to their two's-complement negative. For example, 65535 becomes -1
                    // and 32768 becomes -32768.
                    if (a1 >= 32768 && a1 <= 65535)
                    {
                        sb.Value = Convert.ToString(a1 - 65536);
                    }
                    else
                    {
                        sb.Value = a;
                    }

                    break;
                case "DWord"://dw
                    string UDWord_address = "R" + sb.TagAddress;
                    // Multi-word values come low word first: the first word read fills the low 16
                    // bits.
                    string[] buf_UDWord = _Hostlink.Read(UDWord_address, 2);
                    UInt16 UDWord_L_byte = Convert.ToUInt16(buf_UDWord[0]);
                    UInt16 UDWord_H_byte = Convert.ToUInt16(buf_UDWord[1]);
                    uint UDWord_VALUE = ConverttoDW(UDWord_L_byte, UDWord_H_byte);
                    sb.Value = Convert.ToString(UDWord_VALUE);
                    break;
                case "Float"://f
                    string Float_address = "R" + sb.TagAddress;
                    string[] buf_Float = _Hostlink.Read(Float_address, 2);
                    UInt16 Float_L_byte = Convert.ToUInt16(buf_Float[0]);
                    UInt16 Float_H_byte = Convert.ToUInt16(buf_Float[1]);
                    float Float_TAG = ConverttoF(Float_L_byte, Float_H_byte);
                    sb.Value = Convert.ToString(Float_TAG);
                    break;

                case "Double"://lf
                    // Double and Long direct reads take four words starting at the given address,
                    // lowest word first.
                    string[] buf_double = _Hostlink.Read(sb.TagAddress, 4);
                    UInt16 Double_L_byte1 = Convert.ToUInt16(buf_double[0]);
                    UInt16 Double_L_byte2 = Convert.ToUInt16(buf_double[1]);
                    UInt16 Double_H_byte3 = Convert.ToUInt16(buf_double[2]);
                    UInt16 Double_H_byte4 = Convert.ToUInt16(buf_double[3]);
                    double Double_TAG = ConverttoDB(Double_L_byte1, Double_L_byte2, Double_H_byte3, Double_H_byte4);
                    sb.Value = Convert.ToString(Double_TAG);
                    break;
                case "Long"://l
                    string[] buf_Long = _Hostlink.Read(sb.TagAddress, 4);
                    UInt16 Long_L_byte1 = Convert.ToUInt16(buf_Long[0]);
                    UInt16 Long_L_byte2 = Convert.ToUInt16(buf_Long[1]);
                    UInt16 Long_H_byte3 = Convert.ToUInt16(buf_Long[2]);
                    UInt16 Long_H_byte4 = Convert.ToUInt16(buf_Long[3]);
                    long Long_TAG = ConverttoLong(Long_L_byte1, Long_L_byte2, Long_H_byte3, Long_H_byte4);
                    sb.Value = Convert.ToString(Long_TAG);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Decodes a typed value from a cached block starting at word offset start. DWord and Float
        /// use start and start+1, and Double and Long use start to start+3, so these need the
        /// block's extra trailing words. A null block leaves a.Value unchanged.
        /// </summary>
        public void ReadMulti(ref SendPack sb, AT_AD a, string[] buf_D, Int32 start)
        {
            if (buf_D == null)
                return;

            switch (sb.TagType)
            {
                case "Bool":
                    break;
                case "Word":
                    a.Value = buf_D[start];
                    break;
                case "Short":
                    int a1 = Convert.ToInt32(buf_D[start]);
                    if (a1 >= 32768 && a1 <= 65535)
                    {
                        a.Value = Convert.ToString(a1 - 65536);
                    }
                    else
                    {
                        a.Value = buf_D[start];
                    }
                    break;
                case "DWord":
                    UInt16 UDWord_L_byte = Convert.ToUInt16(buf_D[start]);
                    UInt16 UDWord_H_byte = Convert.ToUInt16(buf_D[start + 1]);
                    uint UDWord_VALUE = ConverttoDW(UDWord_L_byte, UDWord_H_byte);
                    a.Value = Convert.ToString(UDWord_VALUE);
                    break;
                case "Float":
                    UInt16 Float_L_byte = Convert.ToUInt16(buf_D[start]);
                    UInt16 Float_H_byte = Convert.ToUInt16(buf_D[start + 1]);
                    float Float_TAG = ConverttoF(Float_L_byte, Float_H_byte);
                    a.Value = Convert.ToString(Float_TAG);
                    break;
                case "Double":
                    UInt16 Double_L_byte1 = Convert.ToUInt16(buf_D[start]);
                    UInt16 Double_L_byte2 = Convert.ToUInt16(buf_D[start + 1]);
                    UInt16 Double_H_byte3 = Convert.ToUInt16(buf_D[start + 2]);
                    UInt16 Double_H_byte4 = Convert.ToUInt16(buf_D[start + 3]);
                    double Double_TAG = ConverttoDB(Double_L_byte1, Double_L_byte2, Double_H_byte3, Double_H_byte4);
                    a.Value = Convert.ToString(Double_TAG);
                    break;
                case "Long":
                    UInt16 Long_L_byte1 = Convert.ToUInt16(buf_D[start]);
                    UInt16 Long_L_byte2 = Convert.ToUInt16(buf_D[start + 1]);
                    UInt16 Long_H_byte3 = Convert.ToUInt16(buf_D[start + 2]);
                    UInt16 Long_H_byte4 = Convert.ToUInt16(buf_D[start + 3]);
                    long Long_TAG = ConverttoLong(Long_L_byte1, Long_L_byte2, Long_H_byte3, Long_H_byte4);
                    a.Value = Convert.ToString(Long_TAG);
                    break;
            }

        }

        /// <summary>
        /// Typed write. A parse or write error reaches Write, which answers "Wrong Writing". Unknown
        /// types write nothing.
        /// </summary>
        public void Writedata(ref SendPack sb)
        {
            switch (sb.TagType)
            {
                case "Word":
                    _Hostlink.Write(sb.TagAddress, sb.Value);
                    break;
                case "Short":
                    Int16 ToShortValue = Convert.ToInt16(sb.Value);
                    // A negative short is sent as its unsigned 16-bit form. For example, -1
                    // becomes 65535 and -32768 becomes 32768. Non-negative values are sent as
                    // the text given.
                    if (ToShortValue < 0)
                    {
                        int ToShortValue1 = 65536 + ToShortValue;
                        _Hostlink.Write(sb.TagAddress, Convert.ToString(ToShortValue1));
                    }
                    else
                    {
                        _Hostlink.Write(sb.TagAddress, sb.Value);
                    }
                    break;
                case "DWord":
                    uint ToDWordValue = Convert.ToUInt32(sb.Value);
                    string[] achvalue = ConvertDWordtoWord(ToDWordValue);
                    _Hostlink.Write(sb.TagAddress, achvalue);
                    break;
                case "Float":
                    float ToFloatValue = Convert.ToSingle(sb.Value);
                    string[] afvalue = ConvertFloattoDWord(ToFloatValue);
                    _Hostlink.Write(sb.TagAddress, afvalue);
                    break;
                case "Double":
                    double ToDoubleValue = Convert.ToDouble(sb.Value);
                    string[] adbvalue = ConvertDoubletoWord(ToDoubleValue);
                    _Hostlink.Write(sb.TagAddress, adbvalue);
                    break;
                case "Long":
                    long ToLongValue = Convert.ToInt64(sb.Value);
                    string[] alvalue = ConvertLongtoWord(ToLongValue);
                    _Hostlink.Write(sb.TagAddress, alvalue);
                    break;
            }
        }


        #region 数据类型转换
        /// <summary>
        /// Joins two 16-bit words, low word first, using the host's byte order from BitConverter.
        /// For example, WL 0x5678 with WH 0x1234 gives 0x12345678 on a little-endian machine.
        /// </summary>
        public uint ConverttoDW(UInt16 WL, UInt16 WH)
        {

            byte[] DW_Low = BitConverter.GetBytes(WL);
            byte[] DW_High = BitConverter.GetBytes(WH);

            byte[] DW_Byte = new byte[4];

            Array.Copy(DW_Low, 0, DW_Byte, 0, 2);
            Array.Copy(DW_High, 0, DW_Byte, 2, 2);

            uint UDWord_VALUE = BitConverter.ToUInt32(DW_Byte, 0);

            return UDWord_VALUE;

        }

        /// <summary>
        /// The same word order as ConverttoDW, but the 4 bytes are read as an IEEE single. For
        /// example, WL 0 with WH 0x3F80 gives 1.0.
        /// </summary>
        public float ConverttoF(UInt16 FL, UInt16 FH)
        {
            byte[] Float_Low = BitConverter.GetBytes(FL);
            byte[] Float_High = BitConverter.GetBytes(FH);

            byte[] Float_Byte = new byte[4];

            Array.Copy(Float_Low, 0, Float_Byte, 0, 2);
            Array.Copy(Float_High, 0, Float_Byte, 2, 2);

            float Float_Value = BitConverter.ToSingle(Float_Byte, 0);

            return Float_Value;

        }

        /// <summary>
        /// Four words, lowest first, form an IEEE double. The word order must match
        /// ConvertDoubletoWord so that a value written and read back comes out the same.
        /// </summary>
        public double ConverttoDB(UInt16 DL1, UInt16 DL2, UInt16 DH3, UInt16 DH4)
        {
            byte[] DB_Low1 = BitConverter.GetBytes(DL1);
            byte[] DB_Low2 = BitConverter.GetBytes(DL2);
            byte[] DB_High3 = BitConverter.GetBytes(DH3);
            byte[] DB_High4 = BitConverter.GetBytes(DH4);

            byte[] Double_Byte = new byte[8];

            Array.Copy(DB_Low1, 0, Double_Byte, 0, 2);
            Array.Copy(DB_Low2, 0, Double_Byte, 2, 2);
            Array.Copy(DB_High3, 0, Double_Byte, 4, 2);
            Array.Copy(DB_High4, 0, Double_Byte, 6, 2);

            double Double_Value = BitConverter.ToDouble(Double_Byte, 0);

            return Double_Value;
        }

        public long ConverttoLong(UInt16 DL1, UInt16 DL2, UInt16 DH3, UInt16 DH4)
        {
            byte[] Long_Low1 = BitConverter.GetBytes(DL1);
            byte[] Long_Low2 = BitConverter.GetBytes(DL2);
            byte[] Long_High3 = BitConverter.GetBytes(DH3);
            byte[] Long_High4 = BitConverter.GetBytes(DH4);

            byte[] Long_Byte = new byte[8];

            Array.Copy(Long_Low1, 0, Long_Byte, 0, 2);
            Array.Copy(Long_Low2, 0, Long_Byte, 2, 2);
            Array.Copy(Long_High3, 0, Long_Byte, 4, 2);
            Array.Copy(Long_High4, 0, Long_Byte, 6, 2);

            long Long_Value = BitConverter.ToInt64(Long_Byte, 0);

            return Long_Value;
        }

        /// <summary>
        /// The reverse of ConverttoDW: it splits into the low word and then the high word. For
        /// example, 70000 (0x00011170) gives { "4464", "1" }.
        /// </summary>
        public string[] ConvertDWordtoWord(uint tagvalue)
        {
            byte[] Double_Word = BitConverter.GetBytes(tagvalue);
            byte[] DW_Low = new byte[2];
            byte[] DW_High = new byte[2];

            Array.Copy(Double_Word, 0, DW_Low, 0, 2);
            Array.Copy(Double_Word, 2, DW_High, 0, 2);
            ushort DW_WordLow = BitConverter.ToUInt16(DW_Low, 0);
            ushort DW_WordHigh = BitConverter.ToUInt16(DW_High, 0);
            string[] dw_str = new string[] { Convert.ToString(DW_WordLow), Convert.ToString(DW_WordHigh) };

            return dw_str;
        }

        public string[] ConvertFloattoDWord(float f_tagvalue)
        {
            byte[] Float_Byte = BitConverter.GetBytes(f_tagvalue);
            byte[] Float_Low = new byte[2];
            byte[] Float_High = new byte[2];

            Array.Copy(Float_Byte, 0, Float_Low, 0, 2);
            Array.Copy(Float_Byte, 2, Float_High, 0, 2);
            ushort Float_L = BitConverter.ToUInt16(Float_Low, 0);
            ushort Float_H = BitConverter.ToUInt16(Float_High, 0);
            string[] Float_Str = new string[] { Convert.ToString(Float_L), Convert.ToString(Float_H) };

            return Float_Str;

        }

        /// <summary>
        /// Splits a 64-bit signed value into four unsigned words, lowest first. For example, -1
        /// gives four "65535" strings, and ConverttoLong joins them back to -1.
        /// </summary>
        public string[] ConvertLongtoWord(long l_tagvalue)
        {
            byte[] Long_Byte = BitConverter.GetBytes(l_tagvalue);

            byte[] Long_LW = new byte[2];
            byte[] Long_HW = new byte[2];
            byte[] Long_LW1 = new byte[2];
            byte[] Long_HW1 = new byte[2];

            Array.Copy(Long_Byte, 0, Long_LW, 0, 2);
            Array.Copy(Long_Byte, 2, Long_HW, 0, 2);
            Array.Copy(Long_Byte, 4, Long_LW1, 0, 2);
            Array.Copy(Long_Byte, 6, Long_HW1, 0, 2);
            ushort Long_L = BitConverter.ToUInt16(Long_LW, 0);
            ushort Long_H = BitConverter.ToUInt16(Long_HW, 0);
            ushort Long_L1 = BitConverter.ToUInt16(Long_LW1, 0);
            ushort Long_H1 = BitConverter.ToUInt16(Long_HW1, 0);

            string[] Long_Str = new string[] { Convert.ToString(Long_L), Convert.ToString(Long_H), Convert.ToString(Long_L1), Convert.ToString(Long_H1) };

            return Long_Str;
        }
        public string[] ConvertDoubletoWord(double db_tagvalue)
        {
            byte[] Double_Byte = BitConverter.GetBytes(db_tagvalue);

            byte[] Double_LW1 = new byte[2];
            byte[] Double_LW2 = new byte[2];
            byte[] Double_HW3 = new byte[2];
            byte[] Double_HW4 = new byte[2];

            Array.Copy(Double_Byte, 0, Double_LW1, 0, 2);
            Array.Copy(Double_Byte, 2, Double_LW2, 0, 2);
            Array.Copy(Double_Byte, 4, Double_HW3, 0, 2);
            Array.Copy(Double_Byte, 6, Double_HW4, 0, 2);
            ushort Double_L1 = BitConverter.ToUInt16(Double_LW1, 0);
            ushort Double_L2 = BitConverter.ToUInt16(Double_LW2, 0);
            ushort Double_H3 = BitConverter.ToUInt16(Double_HW3, 0);
            ushort Double_H4 = BitConverter.ToUInt16(Double_HW4, 0);

            string[] Double_Str = new string[] { Convert.ToString(Double_L1), Convert.ToString(Double_L2), Convert.ToString(Double_H3), Convert.ToString(Double_H4) };

            return Double_Str;
        }
        #endregion
    }
}
