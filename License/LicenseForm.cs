/*
 * Activation dialog. On Load it fills the code and name boxes from the stored registration. OK
 * then registers a new key, offers to remove the current one, or reports which field is missing.
 * The opener must set LicenseManager before the user clicks OK or Buy More, as MainForm does.
 */
using System;
using System.Windows.Forms;

public partial class LicenseForm : Form
{
    public LicenseManagerBase LicenseManager;

    public LicenseForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Returns false for a blank field or for a code that the LicenseKey constructor rejects.
    /// Otherwise it defers to LicenseManager.AllGood, which also checks the key's rules and its
    /// expiry.
    /// </summary>
    private bool isValid()
    {
        string hashStr = HashCodeTextBox.Text;
        string name = NameTextBox.Text;
        if (string.IsNullOrWhiteSpace(hashStr))
            return false;
        if (string.IsNullOrWhiteSpace(name))
            return false;
        Mellator.License.LicenseKey temp = null;
        try
        {
            temp = new Mellator.License.LicenseKey(hashStr);
        }
        catch
        {
            return false;
        }
        if (LicenseManager == null)
            throw new Exception(StringDecryptor.DecodeString(867731986));
        return LicenseManager.AllGood(temp);
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
        string hashStr = HashCodeTextBox.Text;
        string name = NameTextBox.Text;
        // Both fields being blank means the user cleared them. If the stored registration is still
        // good, the user is asked, with No as the default, and Yes deletes it. The form closes
        // either way.
        if (string.IsNullOrWhiteSpace(hashStr) && string.IsNullOrWhiteSpace(name))
        {
            if (LicenseManager.AllGood() && MessageBox.Show(StringDecryptor.DecodeString(867732188), AppInfo.Product.GetTitle(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                LicenseManagerBase.Unregister();
            Close();
            return;
        }

        if (string.IsNullOrWhiteSpace(hashStr))
        {
            MessageBox.Show(StringDecryptor.DecodeString(867732207), AppInfo.Product.GetTitle());
            return;
        }

        if (string.IsNullOrWhiteSpace(name))
        {
            MessageBox.Show(StringDecryptor.DecodeString(867732146));
            return;
        }

        if (!isValid())
        {
            MessageBox.Show(StringDecryptor.DecodeString(867732315), AppInfo.Product.GetTitle());
            return;
        }

        // Stores the code and name exactly as typed, not a normalized key.
        LicenseManagerBase.Register(hashStr, name);
        Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// If no registration file exists, both boxes are set to empty strings.
    /// </summary>
    private void handle_activation(object sender, EventArgs e)
    {
        string defName;
        string defCode;
        LicenseManagerBase.Get(out defCode, out defName);
        HashCodeTextBox.Text = defCode;
        NameTextBox.Text = defName;
    }

    private void open_purchase_page(object sender, EventArgs e)
    {
        LicenseManager.GoToBulletsBuyPage(this);
    }
}
