using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Omronhostlink
{
    /// <summary>
    /// The device screen. The device ID has seven '|'-separated fields: the device's name, the block
    /// read time, a field that nothing reads, then the I, O, D and H areas. Each area has five blocks
    /// written state*start*count and joined by '^', as DeviceBlock.init and ATDriver.split_value read them.
    /// </summary>
    public class ctlDeviceDesign : UserControl
    {
        ATDriver driver;
        public TextBox txtName = new TextBox();
        public TextBox txtReadTime = new TextBox { Text = "1000" };
        // [area, block], the areas in the order I, O, D, H.
        public CheckBox[,] chkBlock = new CheckBox[4, 5];
        public TextBox[,] txtStart = new TextBox[4, 5];
        public TextBox[,] txtCount = new TextBox[4, 5];
        public Label lblError = new Label();
        public Button btnOK = new Button();

        public ctlDeviceDesign(ATDriver driver)
        {
            this.driver = driver;
            List<Control> cells = new List<Control> { DesignLayout.Caption("Area") };
            for (int b = 1; b <= 5; b++)
                cells.AddRange(new Control[] { DesignLayout.Caption("Block " + b), DesignLayout.Caption("Start"), DesignLayout.Caption("Count") });
            for (int a = 0; a < 4; a++)
            {
                cells.Add(DesignLayout.Caption("IODH".Substring(a, 1)));
                for (int b = 0; b < 5; b++)
                {
                    chkBlock[a, b] = new CheckBox { Width = 20 };
                    txtStart[a, b] = new TextBox { Width = 40 };
                    txtCount[a, b] = new TextBox { Width = 40 };
                    cells.AddRange(new Control[] { chkBlock[a, b], txtStart[a, b], txtCount[a, b] });
                }
            }
            try
            {
                string[] aDeviceID = (driver.DeviceIDDesignMode ?? driver.DeviceID).Split('|');
                txtName.Text = aDeviceID[0];
                txtReadTime.Text = aDeviceID[1];
                for (int a = 0; a < 4; a++)
                    for (int b = 0; b < 5; b++)
                    {
                        string[] block = aDeviceID[3 + a].Split('^')[b].Split('*');
                        chkBlock[a, b].Checked = block[0] == "1";
                        txtStart[a, b].Text = block[1];
                        txtCount[a, b].Text = block[2];
                    }
            }
            catch (Exception) { }
            btnOK.Click += btnOK_Click;
            int top = DesignLayout.Grid(this, 0, 2, DesignLayout.Caption("Device name"), txtName, DesignLayout.Caption("Block read time"), txtReadTime);
            DesignLayout.Finish(this, DesignLayout.Grid(this, top, 16, cells.ToArray()), lblError, btnOK);
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            if (txtName.Text == "" || txtName.Text.Contains("|"))
            {
                lblError.Text = "Enter a device name without '|'.";
                return;
            }
            if (!DesignLayout.IsInt(txtReadTime.Text))
            {
                lblError.Text = "The block read time must be a number.";
                return;
            }
            string[] areas = new string[4];
            for (int a = 0; a < 4; a++)
            {
                string[] blocks = new string[5];
                for (int b = 0; b < 5; b++)
                {
                    string start = txtStart[a, b].Text == "" ? "0" : txtStart[a, b].Text;
                    string count = txtCount[a, b].Text == "" ? "0" : txtCount[a, b].Text;
                    if (!DesignLayout.IsShort(start) || !DesignLayout.IsShort(count))
                    {
                        lblError.Text = "Block starts and counts must be numbers.";
                        return;
                    }
                    blocks[b] = (chkBlock[a, b].Checked ? "1" : "0") + "*" + start + "*" + count;
                }
                areas[a] = string.Join("^", blocks);
            }
            driver.DeviceNameDesignMode = txtName.Text;
            driver.DeviceIDDesignMode = txtName.Text + "|" + txtReadTime.Text + "||" + string.Join("|", areas);
            DesignLayout.Close(this);
        }
    }
}
