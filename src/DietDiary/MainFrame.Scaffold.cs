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
	}
}
