using System;
using System.Windows.Forms;

namespace Omronhostlink
{
    /// <summary>
    /// The channel screen: the six '.'-separated fields of ChannelAddress that Connect and Read take
    /// apart: port name, baud rate, data bits, parity, stop bits and the count Read parses as countTimes.
    /// </summary>
    public class ctlChannelAddress : UserControl
    {
        ATDriver driver;
        public TextBox txtPortName = new TextBox();
        public TextBox txtBaudRate = new TextBox();
        public TextBox txtDataBits = new TextBox();
        public ComboBox cboParity = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public ComboBox cboStopBits = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public TextBox txtCount = new TextBox();
        public Label lblError = new Label();
        public Button btnOK = new Button();

        public ctlChannelAddress(ATDriver driver)
        {
            this.driver = driver;
            cboParity.Items.AddRange(new object[] { "None", "Even", "Odd" });
            cboStopBits.Items.AddRange(new object[] { "One", "Two" });
            string[] fields = { "COM1", "9600", "7", "Even", "Two", "1" };
            try
            {
                // The getter throws while nothing is set.
                fields = driver.ChannelAddress.Split('.');
            }
            catch (Exception) { }
            txtPortName.Text = fields[0];
            txtBaudRate.Text = fields[1];
            txtDataBits.Text = fields[2];
            cboParity.SelectedItem = fields[3];
            cboStopBits.SelectedItem = fields[4];
            txtCount.Text = fields[5];
            btnOK.Click += btnOK_Click;
            DesignLayout.Finish(this, DesignLayout.Grid(this, 0, 2,
                DesignLayout.Caption("Port name"), txtPortName,
                DesignLayout.Caption("Baud rate"), txtBaudRate,
                DesignLayout.Caption("Data bits"), txtDataBits,
                DesignLayout.Caption("Parity"), cboParity,
                DesignLayout.Caption("Stop bits"), cboStopBits,
                DesignLayout.Caption("Count"), txtCount), lblError, btnOK);
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            if (txtPortName.Text == "" || txtPortName.Text.Contains("."))
                lblError.Text = "Enter a port name without '.'.";
            else if (!DesignLayout.IsInt(txtBaudRate.Text) || !DesignLayout.IsInt(txtDataBits.Text) || !DesignLayout.IsInt(txtCount.Text))
                lblError.Text = "Baud rate, data bits and count must be numbers.";
            else if (cboParity.SelectedItem == null || cboStopBits.SelectedItem == null)
                lblError.Text = "Choose the parity and the stop bits.";
            else
            {
                driver.ChannelAddress = txtPortName.Text + "." + txtBaudRate.Text + "." + txtDataBits.Text + "." + cboParity.SelectedItem + "." + cboStopBits.SelectedItem + "." + txtCount.Text;
                DesignLayout.Close(this);
            }
        }
    }
}
