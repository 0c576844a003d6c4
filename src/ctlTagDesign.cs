using System;
using System.Windows.Forms;

namespace Omronhostlink
{
    /// <summary>
    /// The tag screen: name, address, one of the types that Readata, ReadMulti and Writedata know,
    /// and the client access.
    /// </summary>
    public class ctlTagDesign : UserControl
    {
        ATDriver driver;
        public TextBox txtName = new TextBox();
        public TextBox txtAddress = new TextBox();
        public ComboBox cboType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public ComboBox cboClientAccess = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public Label lblError = new Label();
        public Button btnOK = new Button();

        public ctlTagDesign(ATDriver driver)
        {
            this.driver = driver;
            cboType.Items.AddRange(new object[] { "Bool", "Word", "Short", "DWord", "Float", "Double", "Long" });
            cboClientAccess.Items.AddRange(new object[] { "Read/Write", "Read Only" });
            txtName.Text = driver.TagNameDesignMode ?? driver.TagName;
            txtAddress.Text = driver.TagAddressDesignMode ?? driver.TagAddress;
            cboType.SelectedItem = driver.TagTypeDesignMode ?? driver.TagType ?? "Word";
            cboClientAccess.SelectedItem = driver.TagClientAccessDesignMode ?? driver.TagClientAccess ?? "Read/Write";
            btnOK.Click += btnOK_Click;
            DesignLayout.Finish(this, DesignLayout.Grid(this, 0, 2,
                DesignLayout.Caption("Tag name"), txtName,
                DesignLayout.Caption("Address"), txtAddress,
                DesignLayout.Caption("Type"), cboType,
                DesignLayout.Caption("Client access"), cboClientAccess), lblError, btnOK);
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            if (txtName.Text == "" || txtAddress.Text == "")
                lblError.Text = "Enter the tag's name and address.";
            else if (cboType.SelectedItem == null || cboClientAccess.SelectedItem == null)
                lblError.Text = "Choose the type and the client access.";
            else
            {
                driver.TagNameDesignMode = txtName.Text;
                driver.TagAddressDesignMode = txtAddress.Text;
                driver.TagTypeDesignMode = (string)cboType.SelectedItem;
                driver.TagClientAccessDesignMode = (string)cboClientAccess.SelectedItem;
                DesignLayout.Close(this);
            }
        }
    }
}
