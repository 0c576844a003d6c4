using AdvancedHMIDrivers.Omron;
using Omronhostlink;
using System;
using System.IO.Ports;
using Xunit;
using static Tests.Plc;

namespace Tests
{
    public class DirectTests
    {
        [Fact]
        public void ConnectTakesTheSerialSettingsFromTheChannelAddress()
        {
            ATDriver driver = new ATDriver { ChannelAddress = "COM3.9600.7.Even.Two.1" };
            Assert.True(driver.Connect());
            OmronSerialHostLinkCom port = (OmronSerialHostLinkCom)driver.Driver;
            Assert.Equal(new object[] { "COM3", 9600, 7, Parity.Even, StopBits.Two },
                new object[] { port.PortName, port.BaudRate, port.DataBits, port.Parity, port.StopBits });
        }

        [Theory]
        [InlineData("D100", "Word", "65535")]
        [InlineData("D110", "Short", "-5")]
        [InlineData("H20", "DWord", "70000")]
        [InlineData("D120", "Float", "1.5")]
        [InlineData("H30", "Double", "-2.25")]
        [InlineData("D130", "Long", "-7000000000")]
        public void TypedWordTagsReadBackWhatIsWritten(string address, string type, string value)
        {
            ATDriver driver = Connect("COM-typed");
            Assert.Equal("Good", Write(driver, address, type, value));
            Assert.Equal(value, Read(driver, address, type).Value);
        }

        [Fact]
        public void BitWritesChangeOnlyTheirBit()
        {
            ATDriver driver = Connect("COM-bits");
            Write(driver, "H5", "Word", "1");
            Assert.Equal("Good", Write(driver, "H5.03", "Bool", "1"));
            Assert.Equal("9", Read(driver, "H5", "Word").Value);
            Assert.Equal("1", Read(driver, "H5.03", "Bool").Value);
            Assert.Equal("Good", Write(driver, "H5.00", "Bool", "0"));
            Assert.Equal("8", Read(driver, "H5", "Word").Value);

            Write(driver, "105.00", "Bool", "true");
            Write(driver, "105.15", "Bool", "1");
            Assert.Equal(new[] { "1", "1", "0" }, new[] { Read(driver, "105.00", "Bool").Value, Read(driver, "105.15", "Bool").Value, Read(driver, "105.01", "Bool").Value });

            Assert.Equal("Wrong Data", Write(driver, "H5.03", "Bool", "2"));
            Assert.Equal("8", Read(driver, "H5", "Word").Value);
        }

        [Fact]
        public void AFailedTypedWriteAnswersWrongWritingAndLeavesTheWord()
        {
            ATDriver driver = Connect("COM-refused");
            Write(driver, "D50", "Short", "7");
            Assert.Equal("Wrong Writing", Write(driver, "D50", "Short", "abc"));
            Assert.Equal("Wrong Writing", Write(driver, "D50", "Word", "70000"));
            Assert.Equal("7", Read(driver, "D50", "Short").Value);
        }

        [Fact]
        public void ReadGivesNullAfterDisconnect()
        {
            ATDriver driver = Connect("COM-disconnect");
            Assert.NotNull(Read(driver, "D1", "Word"));
            Assert.True(driver.Disconnect());
            Assert.Null(Read(driver, "D1", "Word"));
        }

        [Fact]
        public void WithoutALicenceFileReadRunsAsTheDemo()
        {
            ATDriver driver = Connect("COM-licence");
            Assert.NotNull(Read(driver, "D1", "Word"));
            Assert.Equal(LicenseCode.NOTFOUND, LicenseManagement.Instance.Code);
            Assert.Equal(Environment.MachineName, ATDriver.ComputerId);
        }
    }
}
