// Temporary scaffold: stands for the main window of src/DietDiary/MainFrame.cs while that file
// is still left out of the build (issue 10), so that the document manager and the parts that
// reach the window through it can come into the build. It holds only the members those parts
// call, and is deleted when MainFrame.cs comes in.
namespace DietDiary
{
	public partial class MainFrame : System.Windows.Forms.Form, IActionHandler
	{
		public DiaryView CurrentView;
		public void printInBrowser(string html) { }
		public void printPreviewInBrowser(string html) { }
		public void DoAction(object sender, ActionId id, object tag) { }
		public void SetPanels(System.Windows.Forms.MainMenu mergeMenu, System.Windows.Forms.ToolBar mergeToolbar, System.Windows.Forms.Control header) { }
		private FoodPickerDialog _foodQtyDialog;
		public FoodPickerDialog FoodQtyDialog
		{
			get { if (_foodQtyDialog == null) _foodQtyDialog = new FoodPickerDialog(); return _foodQtyDialog; }
		}
		public bool IsActionEnabled(object sender, ActionId id, object tag) { return true; }
		public bool IsActionChecked(object sender, ActionId id, object tag) { return false; }
		private EntryEditorForm _exerciseDialog;
		private ReportForm _exerciseQtyDialog;
		public ReportForm ExerciseQtyDialog
		{
			get { if (_exerciseQtyDialog == null) _exerciseQtyDialog = new ReportForm(); return _exerciseQtyDialog; }
		}
		public EntryEditorForm ExerciseDialog
		{
			get { if (_exerciseDialog == null) _exerciseDialog = new EntryEditorForm(); return _exerciseDialog; }
		}
		private ReplaceDialog _findDialog;

		public ReplaceDialog FindDialog
		{
			get
			{
				if (_findDialog == null)
					_findDialog = new ReplaceDialog();
				return _findDialog;
			}
		}

		public void DoGotoFood(Account user, System.DateTime date, int pos)
		{
			DiaryDocumentManager.GetActiveDocument().SetCurrentAccount(user);
			DiaryDocumentManager.GetActiveDocument().SetDate(date);
		}

		public void DoReplaceFood(Account user, DayRecord entry, ActivityEntry fl, FoodItem food, string name)
		{
		}

		public void DoGotoExercise(Account user, System.DateTime date, int pos)
		{
			DiaryDocumentManager.GetActiveDocument().SetCurrentAccount(user);
			DiaryDocumentManager.GetActiveDocument().SetDate(date);
		}

		public void DoReplaceExercise(Account user, DayRecord entry, CellFormat fl, Serving exercise, string name)
		{
		}

		public void DoGotoText(Account user, System.DateTime date, int pos, int len)
		{
			DiaryDocumentManager.GetActiveDocument().SetCurrentAccount(user);
			DiaryDocumentManager.GetActiveDocument().SetDate(date);
		}

		public void DoReplaceText(Account user, DayRecord entry, int pos, int len, string s)
		{
		}
		private FormulaEditorForm _foodDialog;
		public FormulaEditorForm FoodDialog
		{
			get { if (_foodDialog == null) _foodDialog = new FormulaEditorForm(); return _foodDialog; }
		}
	}
}
