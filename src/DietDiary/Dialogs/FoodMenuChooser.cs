/*
 * Lets the user pick one food menu (ItemGroup) of the active document from a list of menu labels.
 * The chosen label is looked up again with GetByKey when the choice is made. The result is exposed
 * through SelectedMenu after the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace DietDiary.Dialogs
{
	public class FoodMenuChooser : HelpEnabledForm
	{
		private System.Windows.Forms.ListBox menusList;
        private ItemGroup _menu;
		private System.ComponentModel.Container components = null;

		public FoodMenuChooser()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InitializeDialog();
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (this.components != null)
                {
					components.Dispose();
				}
            }
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(FoodMenuChooser));
			this.menusList = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(46, 8);
            this.okButton.Name = "_exceptionDisplayer";
            // 
            // menusList
            // 
            this.menusList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.menusList.Location = new System.Drawing.Point(8, 8);
            this.menusList.Name = "menusList";
            this.menusList.Size = new System.Drawing.Size(264, 316);
            this.menusList.TabIndex = 0;
            this.menusList.DoubleClick += new System.EventHandler(this._menusList_DoubleClick);
            // 
            // FoodMenuChooser
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(282, 367);
            this.Controls.Add(this.menusList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FoodMenuChooser";
            this.Text = "Choose A Food Menu";
            this.Controls.SetChildIndex(this.menusList, 0);
            this.ResumeLayout(false);

		}

        /// <summary>
        /// Delete and Cancel are hidden, so OK or a double-click is the way to choose. The first
        /// label is preselected when the list is not empty.
        /// </summary>
        private void InitializeDialog()
        {
            KeyedItemList menus = DiaryDocumentManager.GetActiveDocument().GetItemGroups();
            foreach (ItemGroup menu in menus)
            {
                this.menusList.Items.Add(menu.GetLabel());
            }

            this._menu = null;
            this.GetDeleteButton().Visible = false;
            this.GetCancelButton().Visible = false;
            this.AddOkClickedHandler(new EventHandler(this._menusList_SelectedValueChanged));
            this.menusList.Focus();
            if (menusList.Items.Count > 0)
                menusList.SelectedIndex = 0;
        }

        public ItemGroup SelectedMenu
        {
            get
            {
                return _menu;
            }
        }

        /// <summary>
        /// A double-click closes the dialog only when the selected label resolves to a menu.
        /// </summary>
        private void _menusList_DoubleClick(object sender, System.EventArgs e)
        {
            string menuName = (string)menusList.SelectedItem;
            if (menuName != null)
            {
                _menu = DiaryDocumentManager.GetActiveDocument().GetItemGroups().GetByKey(menuName);
                if (_menu != null)
                {
                    DialogResult = DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// Registered as the OK handler. It closes with OK even when nothing is selected;
        /// SelectedMenu then stays null, so callers must check it.
        /// </summary>
        private void _menusList_SelectedValueChanged(object sender, System.EventArgs e)
        {
            string menuName = (string)menusList.SelectedItem;
            if (menuName != null) _menu = DiaryDocumentManager.GetActiveDocument().GetItemGroups().GetByKey(menuName);
            this.DialogResult = DialogResult.OK;
        }
    }
}
