/*
 * Lists the active document's routines by name and returns the chosen one through SelectedRoutine.
 * A double-click or OK resolves the selected name back to a MealPlan with GetByName. Names are
 * enough to do this because ExerciseRoutineDialog rejects a name already used by another routine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DietDiary.Dialogs
{
	public class ExerciseRoutineChooser : HelpEnabledForm
	{
		private System.Windows.Forms.ListBox routinesList;
	    private System.ComponentModel.IContainer components = null;
		private MealPlan selectedRoutine;		
		
		public ExerciseRoutineChooser()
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExerciseRoutineChooser));
            this.routinesList = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(46, 8);
            this.okButton.Name = "OKButton";
            // 
            // routinesList
            // 
            this.routinesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.routinesList.Location = new System.Drawing.Point(8, 8);
            this.routinesList.Name = "routinesList";
            this.routinesList.Size = new System.Drawing.Size(264, 316);
            this.routinesList.TabIndex = 0;
            this.routinesList.DoubleClick += new System.EventHandler(this.OnChooseRoutineDoubleClick);
            // 
            // ExerciseRoutineChooser
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(282, 367);
            this.Controls.Add(this.routinesList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExerciseRoutineChooser";
            this.Text = "Choose Exercise Routine";
            this.Controls.SetChildIndex(this.routinesList, 0);
            this.ResumeLayout(false);

		}
		#endregion
		
		private void PostInitialization()
		{
			RoutineCollection routines = DiaryDocumentManager.GetActiveDocument().GetRoutines();
			
			foreach (MealPlan r in routines)
				this.routinesList.Items.Add(r.Name());
				
			this.selectedRoutine = null;
		
			// The Delete and Help buttons from HelpEnabledForm are hidden in this chooser.
			this.GetDeleteButton().Visible = false;
			this.GetHelpButton().Visible = false;

			base.AddOkClickedHandler(new EventHandler(this.OnLoadDialog));

			this.routinesList.Focus();

			// Preselects the first routine so OK returns one without a click; with an empty list
			// nothing is selected.
			if (this.routinesList.Items.Count > 0)
				this.routinesList.SelectedIndex = 0;
		}
		
		public MealPlan SelectedRoutine
			{
			get
				{
				return this.selectedRoutine;
				}
			}

		#region Event Handlers
		private void OnChooseRoutineDoubleClick(object sender, System.EventArgs e)
		{
			string selRoutineName = (string) routinesList.SelectedItem;
			if (selRoutineName != null)
			{
				this.selectedRoutine = DiaryDocumentManager.GetActiveDocument().GetRoutines().GetByName(selRoutineName);
				// Closes only when the name resolves to a routine; otherwise the dialog stays
				// open.
				if (this.selectedRoutine != null)
					{
					this.DialogResult = DialogResult.OK;
					}
			}
		}
		private void OnLoadDialog(object sender, System.EventArgs e)
		{
			// Set initial selected routine to selected list item
			string iSelRoutineName = (string) this.routinesList.SelectedItem;
			// Unlike the double-click path, OK closes even when nothing is selected, so
			// SelectedRoutine can be null after an OK result, for example with an empty list.
			if (iSelRoutineName != null)
				this.selectedRoutine = DiaryDocumentManager.GetActiveDocument().GetRoutines().GetByName(iSelRoutineName);

			// Close dialog
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
