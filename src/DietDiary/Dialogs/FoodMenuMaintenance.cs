/*
 * Lists the active document's ItemGroups by label and lets the user add, edit or delete them. The
 * list holds only label strings. Edit and Delete map the selected label back to its ItemGroup
 * through GetByKey. Add and Edit both go through ShowMenuDialog, which rebuilds the list once the
 * FoodMenuDialog closes, whatever its result. Delete asks for confirmation, removes the group and
 * calls DiaryDocumentManager.RaiseExporting before refilling the list.
 */
using System;
using System.Windows.Forms;

namespace DietDiary.Dialogs
{
	/// <summary>
	/// The list of the diary's food menus (Food › Menus), with Add, Edit and Delete: the ItemGroup
	/// twin of ExerciseRoutineMaintenance. Add and Edit open FoodMenuDialog.
	/// </summary>
	public class FoodMenuMaintenance : HelpEnabledForm
	{
		private ListBox menuList;
		private Button addButton;
		private Button editButton;
		private Button deleteButton;

		public FoodMenuMaintenance()
		{
			menuList = new ListBox();
			addButton = new Button();
			editButton = new Button();
			deleteButton = new Button();
			SuspendLayout();
			// Moves OK within the inherited button panel.
			okButton.Location = new System.Drawing.Point(132, 8);
			menuList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			menuList.Location = new System.Drawing.Point(8, 8);
			menuList.Size = new System.Drawing.Size(272, 303);
			// The base button panel has TabIndex 100, so the list and the side buttons, numbered
			// 101 to 104, come after it in tab order.
			menuList.TabIndex = 101;
			// Double-clicking a label does the same as Edit.
			menuList.DoubleClick += new EventHandler(EditClick);
			SetUpButton(addButton, "Add", 8, 102, new EventHandler(AddClick));
			SetUpButton(editButton, "Edit", 40, 103, new EventHandler(EditClick));
			SetUpButton(deleteButton, "Delete", 72, 104, new EventHandler(DeleteClick));
			ClientSize = new System.Drawing.Size(368, 351);
			Controls.Add(deleteButton);
			Controls.Add(editButton);
			Controls.Add(addButton);
			Controls.Add(menuList);
			FormBorderStyle = FormBorderStyle.Sizable;
			Name = "FoodMenuMaintenance";
			Text = "Food Menu Maintenance";
			// Each call moves a control to index 0, so the final order starts with deleteButton,
			// editButton, addButton and menuList, followed by the inherited controls.
			Controls.SetChildIndex(menuList, 0);
			Controls.SetChildIndex(addButton, 0);
			Controls.SetChildIndex(editButton, 0);
			Controls.SetChildIndex(deleteButton, 0);
			ResumeLayout(false);
			// Only OK remains. With no OK handler added, it closes the dialog with OK.
			GetCancelButton().Visible = false;
			// The list is filled in the constructor, so an active document must exist when the
			// form is built.
			FillMenus();
		}

		private void SetUpButton(Button button, string text, int top, int tabIndex, EventHandler click)
		{
			button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			button.FlatStyle = FlatStyle.System;
			// All side buttons share x = 288 and are anchored to the right; the callers space them
			// 32 pixels apart.
			button.Location = new System.Drawing.Point(288, top);
			button.Size = new System.Drawing.Size(72, 24);
			button.TabIndex = tabIndex;
			button.Text = text;
			button.Click += click;
		}

		private void FillMenus()
		{
			menuList.Items.Clear();
			foreach (ItemGroup menu in DiaryDocumentManager.GetActiveDocument().GetItemGroups())
				menuList.Items.Add(menu.GetLabel());
		}

		private void ShowMenuDialog(ItemGroup menu, bool adding)
		{
			FoodMenuDialog dialog = new FoodMenuDialog();
			dialog.LoadMenu(menu, adding);
			// A dialog shown with ShowDialog is not disposed when it closes, hence the Dispose
			// after it returns.
			Utils.CenterOnScreen(dialog);
			dialog.ShowDialog(this);
			dialog.Dispose();
			// Refilled after every dialog, so a label that changed or a menu that was added shows
			// up.
			FillMenus();
		}

		private void AddClick(object sender, EventArgs e)
		{
			// A new, empty ItemGroup with adding set to true.
			ShowMenuDialog(new ItemGroup(), true);
		}

		private void EditClick(object sender, EventArgs e)
		{
			string name = (string)menuList.SelectedItem;
			// Does nothing when no label is selected.
			if (name == null) return;
			ItemGroup menu = DiaryDocumentManager.GetActiveDocument().GetItemGroups().GetByKey(name);
			if (menu != null) ShowMenuDialog(menu, false);
		}

		private void DeleteClick(object sender, EventArgs e)
		{
			string name = (string)menuList.SelectedItem;
			if (name == null) return;
			// No is the default button, so pressing Enter does not delete.
			if (MessageBox.Show(this, "Delete food menu: " + name, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return;
			ItemGroup menu = DiaryDocumentManager.GetActiveDocument().GetItemGroups().GetByKey(name);
			// If no group has that label, nothing is removed and no notice is raised.
			if (menu != null)
			{
				DiaryDocumentManager.GetActiveDocument().GetItemGroups().RemoveItem(menu);
				DiaryDocumentManager.RaiseExporting();
				FillMenus();
			}
		}
	}
}
