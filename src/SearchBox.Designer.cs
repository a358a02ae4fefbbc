using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

  public sealed partial class SearchBox
  {
    private System.ComponentModel.IContainer components; // Required designer variable.

    private Label laTitleLabel;
    private TextBox teSearchText;
    private ScrollablePanel paListPanel;
    private Button buAddButton;
    private CheckBox chOptionCheck;
    private ToolTip ttToolTip;
    private Label laSearchLabel;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.laTitleLabel = new System.Windows.Forms.Label();
      this.teSearchText = new System.Windows.Forms.TextBox();
      this.buAddButton = new System.Windows.Forms.Button();
      this.chOptionCheck = new System.Windows.Forms.CheckBox();
      this.ttToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.laSearchLabel = new System.Windows.Forms.Label();
      this.paListPanel = new ScrollablePanel();
      this.SuspendLayout();

      this.laTitleLabel.AutoSize = true;
      this.laTitleLabel.Location = new System.Drawing.Point(0, 5);
      this.laTitleLabel.Name = Resources2.ResolveString(475924755);
      this.laTitleLabel.Size = new System.Drawing.Size(48, 16);
      this.laTitleLabel.TabIndex = 0;
      this.laTitleLabel.Text = Resources2.ResolveString(475924737);
      this.teSearchText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.teSearchText.BackColor = System.Drawing.Color.White;
      this.teSearchText.Location = new System.Drawing.Point(0, 20);
      this.teSearchText.Name = Resources2.ResolveString(475924785);
      this.teSearchText.Size = new System.Drawing.Size(264, 20);
      this.teSearchText.TabIndex = 1;
      this.teSearchText.Text = string.Empty;
      this.buAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buAddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buAddButton.Location = new System.Drawing.Point(223, 450);
      this.buAddButton.Name = Resources2.ResolveString(475925118);
      this.buAddButton.Size = new System.Drawing.Size(41, 24);
      this.buAddButton.TabIndex = 4;
      this.buAddButton.TabStop = false;
      this.buAddButton.Text = Resources2.ResolveString(475925096);
      this.ttToolTip.SetToolTip(this.buAddButton, Resources2.ResolveString(475924958));
      this.buAddButton.Click += new System.EventHandler(this.OnAddClick);
      this.chOptionCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.chOptionCheck.BackColor = System.Drawing.Color.Transparent;
      this.chOptionCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chOptionCheck.Location = new System.Drawing.Point(0, 454);
      this.chOptionCheck.Name = Resources2.ResolveString(475925005);
      this.chOptionCheck.Size = new System.Drawing.Size(143, 16);
      this.chOptionCheck.TabIndex = 9;
      this.chOptionCheck.TabStop = false;
      this.chOptionCheck.Text = Resources2.ResolveString(475925030);
      this.ttToolTip.SetToolTip(this.chOptionCheck, Resources2.ResolveString(475924982));
      this.chOptionCheck.CheckedChanged += new System.EventHandler(this.OnOptionCheckedChanged);
      this.laSearchLabel.AutoSize = true;
      this.laSearchLabel.Location = new System.Drawing.Point(0, 46);
      this.laSearchLabel.Name = Resources2.ResolveString(475924885);
      this.laSearchLabel.Size = new System.Drawing.Size(54, 16);
      this.laSearchLabel.TabIndex = 10;
      this.laSearchLabel.Text = Resources2.ResolveString(475924875);
      this.paListPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
      this.paListPanel.BackColor = System.Drawing.Color.White;
      this.paListPanel.SetBorder(null);
      this.paListPanel.Location = new System.Drawing.Point(0, 64);
      this.paListPanel.Name = Resources2.ResolveString(475925073);
      this.paListPanel.Size = new System.Drawing.Size(264, 384);
      this.paListPanel.TabIndex = 3;
      this.paListPanel.TabStop = false;
      this.paListPanel.Text = Resources2.ResolveString(475924768);

      this.Controls.Add(this.laSearchLabel);
      this.Controls.Add(this.buAddButton);
      this.Controls.Add(this.paListPanel);
      this.Controls.Add(this.teSearchText);
      this.Controls.Add(this.laTitleLabel);
      this.Controls.Add(this.chOptionCheck);
      this.Name = Resources2.ResolveString(475923854);
      this.Size = new System.Drawing.Size(264, 476);
      this.ResumeLayout(false);
    }

  }
