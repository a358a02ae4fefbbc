/*
 * Adds, edits or deletes one food menu (ItemGroup) of the active document, with its name in
 * textBox1 and its items on the page hosted by foodMapView2. LoadMenu must be called before the
 * dialog is shown. When adding, the given menu is edited directly; when editing, a clone is edited
 * and _originalMenu keeps the reference that will be replaced or deleted. OK validates, then
 * either adds the menu or removes the original and adds the clone, and calls RaiseExporting.
 * Delete removes the original after confirmation, and Escape does not close the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Resources;

namespace DietDiary.Dialogs
{
	public class FoodMenuDialog : HelpEnabledForm
	{
		private ItemGroup _menu;
        private ItemGroup _originalMenu;
        private bool _addingMenu;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ImageList imlToolbarIcons;
        private System.ComponentModel.IContainer components;
        private DiaryPageHost foodMapView2;
        private bool firstActivated;

		public FoodMenuDialog()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InitializeDialog();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			ResourceManager resources = new ResourceManager(typeof(FoodMenuDialog));
            this.imlToolbarIcons = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.foodMapView2 = new DiaryPageHost();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(140, 8);
            this.okButton.Name = "_exceptionDisplayer";
            // 
            // imlToolbarIcons
            // 
            this.imlToolbarIcons.ImageSize = new System.Drawing.Size(13, 11);
            this.imlToolbarIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlToolbarIcons.ImageStream")));
            this.imlToolbarIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 16);
            this.label1.TabIndex = 43;
            this.label1.Text = "Name:";
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBox1.Location = new System.Drawing.Point(62, 10);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(304, 20);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "";
            // 
            // foodMapView2
            // 
            this.foodMapView2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.foodMapView2.BackColor = System.Drawing.Color.White;
            this.foodMapView2.SetBorder(null);
            this.foodMapView2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.foodMapView2.Location = new System.Drawing.Point(8, 40);
            this.foodMapView2.Name = "foodMapView2";
            this.foodMapView2.Size = new System.Drawing.Size(358, 283);
            this.foodMapView2.TabIndex = 1;
            this.foodMapView2.TabStop = false;
            this.foodMapView2.Text = "foodMapView2";
            // 
            // FoodMenuDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(376, 373);
            this.Controls.Add(this.foodMapView2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.helpProvider.SetHelpKeyword(this, "How_to_Food_Menus");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FoodMenuDialog";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "New Food Menu";
            this.Activated += new System.EventHandler(this._firstActivated);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.foodMapView2, 0);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets okButton and textBox1 as the hosted page's first and last focus controls, and
        /// registers the OK and Delete handlers on the base form.
        /// </summary>
        private void InitializeDialog()
        {
            foodMapView2.GetDiaryPage().SetFirstFocusControl(this.okButton);
            foodMapView2.GetDiaryPage().SetLastFocusControl(this.textBox1);
            foodMapView2.GetDiaryPage().EnableAllowDecimal(false);
            this.AddOkClickedHandler(new EventHandler(this._doneClicked));
            this.AddDeleteClickedHandler(new EventHandler(this._deleteClicked));
        }

        /// <summary>
        /// The Delete button is shown only when editing, because a menu being added is not in the
        /// document until OK.
        /// </summary>
        public void LoadMenu(ItemGroup menu, bool adding)
		{
			_originalMenu = menu;
            _addingMenu = adding;
			if (adding)
			{
				_menu = menu;
				this.Text = "New Food Menu";
                this.GetDeleteButton().Visible = false;
			}
			else
			{
				_menu = (ItemGroup)_originalMenu.Clone();
				this.Text = "Edit Food Menu";
                this.GetDeleteButton().Visible = true;
				this.GetDeleteButton().Enabled = true;
			}
            this._firstActivated();
		}

        /// <summary>
        /// This is not the Activated handler. It fills the controls from _menu, binds the page to
        /// it, selects its first item and sets firstActivated so the later Activated event focuses
        /// the name box once.
        /// </summary>
        private void _firstActivated()
        {
            foodMapView2.GetDiaryPage().HideDropDown();
            textBox1.Text = _menu.GetLabel();
            foodMapView2.GetDiaryPage().BuildColumnGrid();
            foodMapView2.GetDiaryPage().BindSource(_menu);
            foodMapView2.GetDiaryPage().SetCurrentItem(foodMapView2.GetDiaryPage().GetItemAccessor().GetAt(0), true);
            this.firstActivated = true;
        }

		/// <summary>
		/// Runs three checks before changing anything. The trimmed name needs at least three
		/// characters ("ab " trims to "ab" and fails). A changed name must be unused or belong to
		/// _originalMenu. A dropped page whose drop-down is not open takes focus and the save is
		/// refused. Only after all checks pass are empty items removed and the trimmed name stored.
		/// </summary>
		private bool _verifyMenuData()
		{
			string menuName = textBox1.Text.Trim();
            bool match = menuName.Length >= 3;
            if (!match)
            {
                _showMessage("You must give the Food Menu a Name of at least three characters.");
                this.textBox1.Focus();
                return false;
            }

            match = menuName == _originalMenu.GetLabel();
            if (!match)
            {
                match = DiaryDocumentManager.GetActiveDocument().GetItemGroups().GetByKey(menuName) == null || DiaryDocumentManager.GetActiveDocument().GetItemGroups().GetByKey(menuName) == _originalMenu;
                if (!match)
                {
                    _showMessage("Another Food Menu with name, " + textBox1.Text + ", exists.\n\nYou must use a unique name like: \"Breakfast 1\".");
                    this.textBox1.Focus();
                    return false;
                }
            }

            if (this.foodMapView2.GetDiaryPage().GetDropped())
            {
                if (this.foodMapView2.GetDiaryPage().IsDropDownOpen())
                    this.foodMapView2.GetDiaryPage().OpenDropDown();
                else
                {
                    this.foodMapView2.GetDiaryPage().Focus();
                    return false;
                }
            }

            _menu.GetItems().RemoveEmptyItems();
            _menu.SetLabel(menuName);
            return true;
        }

        private void _showMessage(string message)
        {
            MessageBox.Show(this, message, "Diet Organizer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private bool _confirmMessage(string message)
        {
            DialogResult result = MessageBox.Show(this, message, "Diet Organizer", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            return result == DialogResult.Yes;
        }

        public ItemGroup FoodMenu
        {
            get
            {
                return _menu;
            }
        }

        /// <summary>
        /// When editing, the original is removed and the edited clone is added in its place, so the
        /// document ends up holding the clone.
        /// </summary>
        private void _doneClicked(object sender, System.EventArgs e)
        {
            if (this._verifyMenuData())
            {
                if (this._addingMenu)
                {
                    DiaryDocumentManager.GetActiveDocument().GetItemGroups().AddItem(_menu);
                }
                else
                {
                    DiaryDocumentManager.GetActiveDocument().GetItemGroups().RemoveItem(_originalMenu);
                    DiaryDocumentManager.GetActiveDocument().GetItemGroups().AddItem(_menu);
                }
                DiaryDocumentManager.RaiseExporting();
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Deletes _originalMenu, which is the object held by the document, not the clone being
        /// edited.
        /// </summary>
        private void _deleteClicked(object sender, System.EventArgs e)
        {
            DialogResult result = MessageBox.Show(this, "Permanently Delete: " + _originalMenu.GetLabel(), "Diet Organizer", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                DiaryDocumentManager.GetActiveDocument().GetItemGroups().RemoveItem(_originalMenu);
                DiaryDocumentManager.RaiseExporting();
                DialogResult = DialogResult.OK;
            }
        }

        private void _firstActivated(object sender, System.EventArgs e)
        {
            if (this.firstActivated)
            {
                this.textBox1.Focus();
                this.textBox1.SelectAll();
                this.firstActivated = false;
            }
        }

        /// <summary>
        /// Returning true without calling the base marks Escape as handled, so the form's default
        /// Escape handling never runs.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {

            if (keyData == Keys.Escape)
            {
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
	}
}
