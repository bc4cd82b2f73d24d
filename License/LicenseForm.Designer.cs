using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

sealed partial class LicenseForm
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseForm));
        this.NameTextBox = new System.Windows.Forms.TextBox();
        this.nameLabel = new System.Windows.Forms.Label();
        this.codeLabel = new System.Windows.Forms.Label();
        this.HashCodeTextBox = new System.Windows.Forms.TextBox();
        this.btnOk = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnBuyMore = new System.Windows.Forms.Button();
        this.SuspendLayout();
        this.NameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.NameTextBox.Location = new System.Drawing.Point(21, 78);
        this.NameTextBox.Name = "name";
        this.NameTextBox.Size = new System.Drawing.Size(364, 20);
        this.NameTextBox.TabIndex = 3;
        this.nameLabel.AutoSize = true;
        this.nameLabel.Location = new System.Drawing.Point(18, 62);
        this.nameLabel.Name = "nameLabel";
        this.nameLabel.Size = new System.Drawing.Size(41, 13);
        this.nameLabel.TabIndex = 2;
        this.nameLabel.Text = "Name:";
        this.codeLabel.AutoSize = true;
        this.codeLabel.Location = new System.Drawing.Point(18, 23);
        this.codeLabel.Name = "codeLabel";
        this.codeLabel.Size = new System.Drawing.Size(68, 13);
        this.codeLabel.TabIndex = 0;
        this.codeLabel.Text = "Activation code:";
        this.HashCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.HashCodeTextBox.Location = new System.Drawing.Point(21, 39);
        this.HashCodeTextBox.Name = "activationCode";
        this.HashCodeTextBox.Size = new System.Drawing.Size(364, 20);
        this.HashCodeTextBox.TabIndex = 1;
        this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnOk.Location = new System.Drawing.Point(228, 129);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(75, 23);
        this.btnOk.TabIndex = 5;
        this.btnOk.Text = "OK";
        this.btnOk.UseVisualStyleBackColor = true;
        this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
        this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(309, 129);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 6;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        this.btnBuyMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.btnBuyMore.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnBuyMore.Location = new System.Drawing.Point(21, 129);
        this.btnBuyMore.Name = "btnBuyMore";
        this.btnBuyMore.Size = new System.Drawing.Size(75, 23);
        this.btnBuyMore.TabIndex = 4;
        this.btnBuyMore.Text = "Buy More";
        this.btnBuyMore.UseVisualStyleBackColor = true;
        this.btnBuyMore.Click += new System.EventHandler(this.open_purchase_page);
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(404, 164);
        this.Controls.Add(this.NameTextBox);
        this.Controls.Add(this.HashCodeTextBox);
        this.Controls.Add(this.btnBuyMore);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.nameLabel);
        this.Controls.Add(this.codeLabel);
        this.Controls.Add(this.btnOk);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "FindWindowLikeChrome";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Activation";
        this.Load += new System.EventHandler(this.handle_activation);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private TextBox NameTextBox;
    private Label nameLabel;
    private Label codeLabel;
    private TextBox HashCodeTextBox;
    private Button btnOk;
    private Button btnCancel;
    private Button btnBuyMore;
}
