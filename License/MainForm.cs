/*
 * Main window fields and handlers for the options button, the upgrade link and close. Each dialog
 * is created per click, shown modally over this form and disposed when it closes. The single
 * LicenseManager made in the constructor is handed to every LicenseForm this window opens.
 */
using System.Windows.Forms;

public sealed partial class MainForm : System.Windows.Forms.Form
{
    LicenseManager _licenseManager;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label HowFindLabel;
    private System.Windows.Forms.TextBox TextToFind;
    private System.Windows.Forms.Button FindMoreButton;
    private System.Windows.Forms.TabControl FindTabs;
    private System.Windows.Forms.TabPage FindPage;
    private System.Windows.Forms.Button FindNextButton;
    private System.Windows.Forms.Button FindCloseButton;
    private System.Windows.Forms.SaveFileDialog SaveDialogToPdf;
    private System.Windows.Forms.PictureBox ShareSourcePictureBox;
    private System.Windows.Forms.Label SharedFromLabel;
    private System.Windows.Forms.LinkLabel SharedFromUrl;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.TabPage ShareMorePage;
    private System.Windows.Forms.Button ShareCloseButton;
    private System.Windows.Forms.Label ShareToLabel;
    private System.Windows.Forms.Label ForumLabel;
    private System.Windows.Forms.PictureBox ForumPictureBox;
    private System.Windows.Forms.LinkLabel ForumGoProLinkLabel;
    private System.Windows.Forms.HelpProvider HelpProvider1;

    private string ini_filename;
    private string word2pdfExename;

    private AppExe EditorOptions;

    private SautinSoft.PdfFocus.CWordOptions.eRenderMode RenderMode;

    public MainForm()
    {
        InitializeComponent();
        // Created once per window, so every activation dialog shares the same manager instance.
        _licenseManager = new LicenseManager();
    }

    private void FindMoreButton_Click(object sender, System.EventArgs e)
    {
        using (OptionsForm options = new OptionsForm())
            options.ShowDialog(this);
    }

    private void ForumGoProLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        using (LicenseForm license = new LicenseForm())
        {
            // Must be assigned before ShowDialog, because LicenseForm's OK and Buy More handlers
            // use this manager.
            license.LicenseManager = _licenseManager;
            license.ShowDialog(this);
        }
    }

    private void CloseButton_Click(object sender, System.EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// The component container is freed only on an explicit Dispose, not from the finalizer; the
    /// base class then disposes the form's controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
