/*
 * Options dialog with three radio buttons, OK and Cancel. MainForm opens it modally and disposes
 * it after each use.
 */
using System.Windows.Forms;

public sealed partial class OptionsForm : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.PictureBox pictureBox;
    private System.Windows.Forms.GroupBox groupBox;
    private System.Windows.Forms.Label label;
    private System.Windows.Forms.RadioButton radioButton1;
    private System.Windows.Forms.RadioButton radioButton2;
    private System.Windows.Forms.RadioButton radioButton3;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.HelpProvider helpProvider;
    private System.Windows.Forms.ToolTip toolTip;

    public OptionsForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Frees the component container only when disposing is true, that is, not from the finalizer.
    /// It then lets the base form release its controls.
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
