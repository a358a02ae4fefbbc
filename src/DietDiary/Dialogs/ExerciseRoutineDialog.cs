/*
 * Adds or edits one exercise routine. LoadRoutine picks the working copy, fills the name box and
 * loads its items into the RoutineEditorPanel. The OK handler validates the name and panel data
 * before writing to the active document's routine collection. When editing, changes go to a clone,
 * and the stored routine is replaced, by removing it and adding the clone, only after OK passes
 * validation. Delete removes the original after confirmation, both write paths call
 * DiaryDocumentManager.RaiseImporting after changing the collection, and Escape is consumed before
 * the base form sees it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DietDiary.Dialogs
{
	public class ExerciseRoutineDialog : HelpEnabledForm
	{
		/// <summary>
		/// True for a new routine: workingRoutine is then the caller's object itself, and OK adds
		/// it. False means workingRoutine is a clone that replaces routine on OK.
		/// </summary>
		private bool adding;
		private MealPlan workingRoutine;
		/// <summary>
		/// The routine as passed to LoadRoutine; used for the duplicate-name check, for deletion
		/// and as the entry the clone replaces.
		/// </summary>
		private MealPlan routine;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox nameEntry;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private RoutineEditorPanel exListView;
		private bool beenActivated;

		public ExerciseRoutineDialog()
		{
			InitializeComponent();
			this.PostInitialization();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExerciseRoutineDialog));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.nameEntry = new System.Windows.Forms.TextBox();
            this.exListView = new RoutineEditorPanel();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(140, 8);
            this.okButton.Name = "OKButton";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(13, 11);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 16);
            this.label1.TabIndex = 43;
            this.label1.Text = "Name";
            // 
            // nameEntry
            // 
            this.nameEntry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.nameEntry.Location = new System.Drawing.Point(62, 10);
            this.nameEntry.Name = "nameEntry";
            this.nameEntry.Size = new System.Drawing.Size(304, 20);
            this.nameEntry.TabIndex = 0;
            this.nameEntry.Text = "";
            // 
            // exListView
            // 
            this.exListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.exListView.BackColor = System.Drawing.Color.White;
            this.exListView.SetBorder(null);
            this.exListView.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.exListView.Location = new System.Drawing.Point(8, 40);
            this.exListView.Name = "exListView";
            this.exListView.Size = new System.Drawing.Size(358, 283);
            this.exListView.TabIndex = 1;
            this.exListView.TabStop = false;
            this.exListView.Text = "exerciseRoutineListView1";
            // 
            // ExerciseRoutineDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(376, 373);
            this.Controls.Add(this.exListView);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nameEntry);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.helpProvider.SetHelpKeyword(this, "Exercise_Routine");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExerciseRoutineDialog";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Routine Description";
            this.Activated += new System.EventHandler(this.OnFoodDialogActivated);
            this.Controls.SetChildIndex(this.nameEntry, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.exListView, 0);
            this.ResumeLayout(false);

		}
		#endregion

		private void PostInitialization()
		{
			this.exListView.GetContainingForm().AddControl(this.okButton);
			this.exListView.GetContainingForm().AddTextControl(this.nameEntry);

			base.AddOkClickedHandler(new EventHandler(this.OnLoadDialog));
			base.AddDeleteClickedHandler(new EventHandler(this.OnDeleteButtonClick));
		}

		/// <summary>
		/// Must be called before the dialog is shown, since validation and both button handlers
		/// read routine and workingRoutine.
		/// </summary>
		public void LoadRoutine(MealPlan routine, bool adding)
		{
			this.routine = routine;			
			this.adding = adding;

			if (adding)
				{
				this.workingRoutine = routine;
				this.Text = "Add Exercise Routine";
				this.GetDeleteButton().Visible = false;
				}
			else
				{
				this.workingRoutine = (MealPlan) this.routine.Clone();
				this.Text = "Edit Exercise Routine";
				this.GetDeleteButton().Visible = true;
				this.GetDeleteButton().Enabled = true;
				}
			// Calls the parameterless overload, not the Activated handler, to load the panel and
			// arm the one-time focus on the name box.
			this.OnFoodDialogActivated();
		}

		private void OnFoodDialogActivated()
		{
			this.exListView.GetContainingForm().SetDefaultValues();
			this.nameEntry.Text = this.workingRoutine.Name();
			this.exListView.GetContainingForm().ClearDirty();
			this.exListView.GetContainingForm().LoadInListView(this.workingRoutine);
			this.exListView.GetContainingForm().SetCurrentItem(this.exListView.GetContainingForm().GetItemAccessor().GetAt(0), true);

			this.beenActivated = true;
		}

		private bool ValidateForm()
		{
			string newName = this.nameEntry.Text.Trim();

			// Length is checked after trimming: " ab " trims to "ab" (2) and is rejected, while "
			// abc " passes and is stored as "abc".
			if (newName.Length < 3)
				{
				ShowError("Name must be at least 3 characters");
				this.nameEntry.Focus();
				return false;
				}

			// The duplicate check runs only when the name changed, and the second comparison lets
			// the name belong to this same routine.
			if (newName != routine.Name())
				{
				if (	(DiaryDocumentManager.GetActiveDocument().GetRoutines().GetByName(newName) != null) &&
						(DiaryDocumentManager.GetActiveDocument().GetRoutines().GetByName(newName) != routine)	)
					{
					ShowError("'" + newName + "' is already in use");
					this.nameEntry.Focus();
					return false;
					}
				}

			// Panel edits are saved into the routine only when the panel is dirty and validates;
			// the name checks run first, so a bad name returns before any panel data is written.
			if (this.exListView.GetContainingForm().IsDirty())
				{
				if (this.exListView.GetContainingForm().ValidateData())
					this.exListView.GetContainingForm().SaveData();
				else
					{
					this.exListView.GetContainingForm().Focus();
					return false;
					}
				}

			// The name is set last, after every check has passed, so a failed validation leaves
			// workingRoutine's name unchanged.
			this.workingRoutine.SetName(newName);
			return true;
		}

		private void ShowError(string message)
		{
			MessageBox.Show(this, message, "Diet Diary", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		private bool ShowConfirmDelete(string message)
		{
			return MessageBox.Show(this, message, "Diet Diary", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes;
		}		

		#region Properties
		public MealPlan ExerciseRoutine
		{
			get
			{
				return this.workingRoutine;
			}
		}
		#endregion

		#region Event Handlers
		private void OnLoadDialog(object sender, System.EventArgs e)
		{
			if (this.ValidateForm())
			{
				if (this.adding)
					DiaryDocumentManager.GetActiveDocument().GetRoutines().Add(this.workingRoutine);
				else
					{
					// Editing replaces the stored routine with the clone by removing the original
					// and adding the working copy.
					DiaryDocumentManager.GetActiveDocument().GetRoutines().Remove(this.routine);
					DiaryDocumentManager.GetActiveDocument().GetRoutines().Add(this.workingRoutine);
					}
				DiaryDocumentManager.RaiseImporting();
				this.DialogResult = DialogResult.OK;
			}
		}
		private void OnDeleteButtonClick(object sender, System.EventArgs e)
		{
			// The Delete button is made visible only by LoadRoutine in edit mode, so this removes
			// the routine that was passed in.
			DialogResult r = MessageBox.Show(this, "Delete routine " + this.routine.Name(), "Diet Diary", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (r == DialogResult.Yes)
				{
				DiaryDocumentManager.GetActiveDocument().GetRoutines().Remove(this.routine);
				DiaryDocumentManager.RaiseImporting();
				this.DialogResult = DialogResult.OK;
				}
		}
		#endregion
		private void OnFoodDialogActivated(object sender, System.EventArgs e)
		{
			// One-shot: only the activation following LoadRoutine focuses and selects the name.
			if (this.beenActivated)
				{
				this.nameEntry.Focus();
				this.nameEntry.SelectAll();
				this.beenActivated = false;
				}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Returning true marks Escape as handled, so it never reaches base.ProcessDialogKey,
			// where a Form handles Escape for its CancelButton.
			if (keyData == Keys.Escape)
				return true;
			else
				return base.ProcessDialogKey(keyData);
		}
	}
}
