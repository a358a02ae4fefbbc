/*
 * Lists the exercise routines of the active diary document by name and lets the user add, edit or
 * delete them. Add and edit open an ExerciseRoutineDialog modally, passing a new MealPlan with
 * true or the selected routine with false. After every such dialog closes, the list is rebuilt
 * from the document, whatever the dialog's result was. Delete asks first, removes the routine from
 * the document's collection and calls RaiseImporting before rebuilding. The list holds only name
 * strings, so every action looks the selection up again through GetByName.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace DietDiary.Dialogs
{
	public class ExerciseRoutineMaintenance : HelpEnabledForm
	{
		private System.Windows.Forms.ListBox exrRoutines;
		private System.Windows.Forms.Button exrAdd;
		private System.Windows.Forms.Button exrEdit;
		private System.Windows.Forms.Button exrDelete;
		private System.ComponentModel.Container components = null;

		public ExerciseRoutineMaintenance()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Runs after InitializeComponent because it fills exrRoutines and hides the cancel
            // button, so those controls must already exist.
            InitializeDialog();
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
                {
					components.Dispose();
				}
            }
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(ExerciseRoutineMaintenance));
			this.exrRoutines = new System.Windows.Forms.ListBox();
			this.exrAdd = new System.Windows.Forms.Button();
			this.exrEdit = new System.Windows.Forms.Button();
			this.exrDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(132, 8);
            this.okButton.Name = "_exceptionDisplayer";
            // 
            // exrRoutines
            // 
            this.exrRoutines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.exrRoutines.Location = new System.Drawing.Point(8, 8);
            this.exrRoutines.Name = "exrRoutines";
            this.exrRoutines.Size = new System.Drawing.Size(272, 303);
            this.exrRoutines.TabIndex = 101;
            this.exrRoutines.DoubleClick += new System.EventHandler(this.exrRoutines_DoubleClick);
            // 
            // exrAdd
            // 
            this.exrAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.exrAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.exrAdd.Location = new System.Drawing.Point(288, 8);
            this.exrAdd.Name = "exrAdd";
            this.exrAdd.Size = new System.Drawing.Size(72, 24);
            this.exrAdd.TabIndex = 102;
            this.exrAdd.Text = "Add";
            this.exrAdd.Click += new System.EventHandler(this.exrAdd_Click);
            // 
            // exrEdit
            // 
            this.exrEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.exrEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.exrEdit.Location = new System.Drawing.Point(288, 40);
            this.exrEdit.Name = "exrEdit";
            this.exrEdit.Size = new System.Drawing.Size(72, 24);
            this.exrEdit.TabIndex = 103;
            this.exrEdit.Text = "Edit";
            this.exrEdit.Click += new System.EventHandler(this.exrEdit_Click);
            // 
            // exrDelete
            // 
            this.exrDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.exrDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.exrDelete.Location = new System.Drawing.Point(288, 72);
            this.exrDelete.Name = "exrDelete";
            this.exrDelete.Size = new System.Drawing.Size(72, 24);
            this.exrDelete.TabIndex = 104;
            this.exrDelete.Text = "Delete";
            this.exrDelete.Click += new System.EventHandler(this.exrDelete_Click);
            // 
            // ExerciseRoutineMaintenance
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(368, 351);
            this.Controls.Add(this.exrDelete);
            this.Controls.Add(this.exrEdit);
            this.Controls.Add(this.exrAdd);
            this.Controls.Add(this.exrRoutines);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExerciseRoutineMaintenance";
            this.Text = "Exercise Routine Maintenance";
            this.Controls.SetChildIndex(this.exrRoutines, 0);
            this.Controls.SetChildIndex(this.exrAdd, 0);
            this.Controls.SetChildIndex(this.exrEdit, 0);
            this.Controls.SetChildIndex(this.exrDelete, 0);
            this.ResumeLayout(false);

		}

        private void InitializeDialog()
        {
            this._fillExercises();
            this.GetCancelButton().Visible = false;
        }

        /// <summary>
        /// Clears the list before refilling it, so calling this after each dialog never duplicates
        /// names; the order follows the collection's enumeration order.
        /// </summary>
        private void _fillExercises()
        {
            RoutineCollection exerRoutines = DiaryDocumentManager.GetActiveDocument().GetRoutines();
            this.exrRoutines.Items.Clear();
            foreach (MealPlan exerRtn in exerRoutines)
            {
                this.exrRoutines.Items.Add(exerRtn.Name());
            }
        }

        private void exrEdit_Click(object sender, EventArgs e)
        {
            this._runExerciseRoutine();
        }

        /// <summary>
        /// Shared by the Edit button and a double-click. Nothing happens when no row is selected or
        /// when the name no longer resolves to a routine.
        /// </summary>
        private void _runExerciseRoutine()
        {
            string exRoutName = (string)this.exrRoutines.SelectedItem;
            if (exRoutName != null)
            {
                MealPlan editRoutine = DiaryDocumentManager.GetActiveDocument().GetRoutines().GetByName(exRoutName);
                if (editRoutine != null)
                {
                    ExerciseRoutineDialog erDialog = new ExerciseRoutineDialog();
                    erDialog.LoadRoutine(editRoutine, false);
                    Utils.CenterOnScreen(erDialog);
                    erDialog.ShowDialog(this);
                    erDialog.Dispose();
                    this._fillExercises();
                }
            }
        }

        private void exrAdd_Click(object sender, System.EventArgs e)
        {
            ExerciseRoutineDialog erDialog = new ExerciseRoutineDialog();
            MealPlan newRoutine = new MealPlan();
            erDialog.LoadRoutine(newRoutine, true);
            Utils.CenterOnScreen(erDialog);
            erDialog.ShowDialog(this);
            erDialog.Dispose();
            this._fillExercises();
        }

        private void exrDelete_Click(object sender, System.EventArgs e)
        {
            string routineName = (string)this.exrRoutines.SelectedItem;
            if (routineName != null)
            {
                // Button2 (No) is the default, so pressing Enter does not delete anything.
                DialogResult confirm = MessageBox.Show(this, "Delete exercise routine: " + routineName, "Diet Organizer", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (confirm == DialogResult.Yes)
                {
                    MealPlan remRoutine = DiaryDocumentManager.GetActiveDocument().GetRoutines().GetByName(routineName);
                    if (remRoutine != null)
                    {
                        DiaryDocumentManager.GetActiveDocument().GetRoutines().Remove(remRoutine);
                        DiaryDocumentManager.RaiseImporting();
                        this._fillExercises();
                    }
                }
            }
        }

        private void exrRoutines_DoubleClick(object sender, System.EventArgs e)
        {
            this._runExerciseRoutine();
        }
	}
}
