/*
 * Runs the application's single main window: it builds the toolbar strip, shortcut bar, header and
 * status bar, hosts one diary view at a time and routes menu and toolbar actions to the code that
 * performs them. Main sets up trace logging, shows the splash screen, calls Init on the frame
 * obtained from DiaryDocumentManager and then runs it, and MainFrame_Load restores the window and
 * opens a startup, recent or new document. Menus and toolbar depend on whether a document is
 * active, so they are rebuilt on create, open and close, and SetPanels merges a view's own menu
 * and toolbar into fresh copies of them. The Application.Idle handler keeps toolbar states, status
 * text and autosave current, and _lastActiveControl records which view is shown.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;
using System.Resources;
using System.Security.Principal;
using System.IO;
using DietDiary.Dialogs;

namespace DietDiary
{
	/// <summary>
	/// Acts as the IActionHandler for the menu items and toolbar buttons built here: DoAction
	/// performs an action, IsActionEnabled and IsActionChecked drive the enabled and checked states
	/// that OnIdle and the menus read.
	/// </summary>
	public class MainFrame : System.Windows.Forms.Form, IActionHandler
	{
		/// <summary>
		/// Centre panel holding the view panel, header and shortcut bar; Init and DoClose hide it,
		/// and DoCreate and DoOpen show it once a document is open.
		/// </summary>
		private System.Windows.Forms.Panel pnl_MainPanel;

		private System.Windows.Forms.StatusBar sbr_StatusBar;
		private HeaderBar hpnl_HeaderPanel;
		private ShortCutBar spnl_ShortcutPanel;
		/// <summary>
		/// Holds only the shown view's control; ShowView removes the outgoing control before adding
		/// the incoming one.
		/// </summary>
		private System.Windows.Forms.Panel _viewPanel;
		private System.Windows.Forms.StatusBarPanel _statusBarPanel;
		private System.Windows.Forms.ImageList iml_ImageList;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Views in registration order; AddView gives each its position as its index, the document
		/// saves that index and DoOpen restores the view through it, so reordering the AddView
		/// calls changes which view reopens.
		/// </summary>
		private ArrayList _views;
		private SummaryView _summaryView;
		private MainView2 _foodView;
		private MainView _exerciseView;
		private DiaryModule _profileView;
		private TextView _textView;
		private NotesView _notesView;
		private GoalsView _goalsView;
		private System.Windows.Forms.ToolBar _toolBar;
		private System.Windows.Forms.ToolTip _toolTip;
		/// <summary>
		/// The dialogs below are created on first use by their properties, reused for the rest of
		/// the run and disposed with the frame.
		/// </summary>
		private ReplaceDialog _findDialog;
		private FormulaEditorForm _foodDialog;
		private EntryEditorForm _exerciseDialog;
		private FoodPickerDialog _foodQtyDialog;
		private ReportForm _exerciseQtyDialog;
		private OptionsForm _optionsDialog;
		/// <summary>
		/// Date drop-down and its calendar are built once, on the first SelectDate action, and
		/// reused afterwards.
		/// </summary>
		private DropDownForm _dateDropDown;
		private CalendarControl _dateCalendar;
		private WebBrowser browser1;
		/// <summary>
		/// Report renderer shared by print, preview and mail; created on first use by
		/// GetDailyReport.
		/// </summary>
		private DiaryReportRenderer _dailyReport;
		/// <summary>
		/// The view now shown, or null before any document is opened and after DoClose; CurrentView
		/// returns it.
		/// </summary>
		private DiaryView _lastActiveControl;
		/// <summary>
		/// The item the status bar text was last built from, so OnIdle rebuilds the text only when
		/// a different object (compared by reference) comes back.
		/// </summary>
		private object _lastStatusItem;
		private System.Windows.Forms.HelpProvider _helpProvider;
		private SplashScreen _splashScreen;
		/// <summary>
		/// Static because Main sets it before the frame is loaded; holds the first command-line
		/// argument, read in MainFrame_Load.
		/// </summary>
		private static string _startupFileName;
		/// <summary>
		/// Hosts the toolbar; its visibility is what the SHOW_TOOLBAR action toggles and what is
		/// stored in the profile.
		/// </summary>
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Three-pixel strip on the left edge; ShowView and DoClose give it focus so focus leaves a
		/// view before that view's control is removed.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Baseline for the autosave interval; set when the frame loads and again after each
		/// autosave.
		/// </summary>
		private DateTime _currentTime;


		/// <summary>
		/// Platform call to user32's ShowWindow, taking a window handle and a show command.
		/// </summary>
		[DllImport("User32.dll")]
		public static extern int ShowWindow(IntPtr hWnd, int swCommand);

		/// <summary>
		/// Builds only the designer layout; Init must run before the frame is shown, which Main
		/// does.
		/// </summary>
		public MainFrame()
		{
			InitializeComponent();

			
		}

		#region Component Designer generated code
		/// <summary>
		/// Dispose
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The dialogs kept for the run go with the frame, so none is left to the finalizer
				// still owning the message boxes it showed (Mono keeps a closed box owned).
				foreach (Form dialog in new Form[] { _findDialog, _foodDialog, _exerciseDialog, _foodQtyDialog, _exerciseQtyDialog, _optionsDialog })
					if (dialog != null)
						dialog.Dispose();
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainFrame));
			this.iml_ImageList = new System.Windows.Forms.ImageList(this.components);
			this.sbr_StatusBar = new System.Windows.Forms.StatusBar();
			this._statusBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.pnl_MainPanel = new System.Windows.Forms.Panel();
			this._viewPanel = new System.Windows.Forms.Panel();
			this.hpnl_HeaderPanel = new HeaderBar();
			this.spnl_ShortcutPanel = new ShortCutBar();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._helpProvider = new System.Windows.Forms.HelpProvider();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._statusBarPanel)).BeginInit();
			this.pnl_MainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// iml_ImageList
			// 
			this.iml_ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.iml_ImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.iml_ImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// sbr_StatusBar
			// 
			this.sbr_StatusBar.Location = new System.Drawing.Point(0, 553);
			this.sbr_StatusBar.Name = "sbr_StatusBar";
			this.sbr_StatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this._statusBarPanel});
			this.sbr_StatusBar.ShowPanels = true;
			this.sbr_StatusBar.Size = new System.Drawing.Size(792, 20);
			this.sbr_StatusBar.TabIndex = 1;
			// 
			// _statusBarPanel
			// 
			this._statusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this._statusBarPanel.Width = 776;
			// 
			// pnl_MainPanel
			// 
			this.pnl_MainPanel.Controls.Add(this._viewPanel);
			this.pnl_MainPanel.Controls.Add(this.hpnl_HeaderPanel);
			this.pnl_MainPanel.Controls.Add(this.spnl_ShortcutPanel);
			this.pnl_MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnl_MainPanel.DockPadding.Right = 3;
			this.pnl_MainPanel.Location = new System.Drawing.Point(3, 33);
			this.pnl_MainPanel.Name = "pnl_MainPanel";
			this.pnl_MainPanel.Size = new System.Drawing.Size(789, 520);
			this.pnl_MainPanel.TabIndex = 7;
			// 
			// _viewPanel
			// 
			this._viewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._viewPanel.DockPadding.Top = 5;
			this._viewPanel.Location = new System.Drawing.Point(80, 8);
			this._viewPanel.Name = "_viewPanel";
			this._viewPanel.Size = new System.Drawing.Size(706, 512);
			this._viewPanel.TabIndex = 8;
			// 
			// hpnl_HeaderPanel
			// 
			this.hpnl_HeaderPanel.BackColor = System.Drawing.Color.Transparent;
			this.hpnl_HeaderPanel.SetBorder(null);
			this.hpnl_HeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.hpnl_HeaderPanel.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.hpnl_HeaderPanel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.hpnl_HeaderPanel.Location = new System.Drawing.Point(80, 0);
			this.hpnl_HeaderPanel.Name = "hpnl_HeaderPanel";
			this.hpnl_HeaderPanel.Size = new System.Drawing.Size(706, 8);
			this.hpnl_HeaderPanel.TabIndex = 9;
			this.hpnl_HeaderPanel.TabStop = false;
			this.hpnl_HeaderPanel.Text = "Main";
			// 
			// spnl_ShortcutPanel
			// 
			this.spnl_ShortcutPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.spnl_ShortcutPanel.DockPadding.Bottom = 3;
			this.spnl_ShortcutPanel.DockPadding.Left = 3;
			this.spnl_ShortcutPanel.DockPadding.Right = 5;
			this.spnl_ShortcutPanel.Location = new System.Drawing.Point(0, 0);
			this.spnl_ShortcutPanel.Name = "spnl_ShortcutPanel";
			this.spnl_ShortcutPanel.Size = new System.Drawing.Size(80, 520);
			this.spnl_ShortcutPanel.TabIndex = 10;
			// 
			// panel2
			// 
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.DockPadding.Bottom = 6;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(792, 33);
			this.panel2.AutoSize = true;
			this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel2.TabIndex = 11;
			this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.Panel_ToolBar_Paint);
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 33);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(3, 520);
			this.panel1.TabIndex = 0;
			// 
			// MainFrame
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 573);
			this.Controls.Add(this.pnl_MainPanel);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.sbr_StatusBar);
			this.Controls.Add(this.panel2);
			this._helpProvider.SetHelpKeyword(this, "main.html");
			this._helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this._helpProvider.SetHelpString(this, "");
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainFrame";
			this._helpProvider.SetShowHelp(this, true);
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.FormClosing += new FormClosingEventHandler(this.MainFrame_Closing);
			this.Load += new System.EventHandler(this.MainFrame_Load);
			((System.ComponentModel.ISupportInitialize)(this._statusBarPanel)).EndInit();
			this.pnl_MainPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Main()

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Visual styles are enabled before any window is created so that all controls pick
			// them up.
			Application.EnableVisualStyles();

			// Trace files go to Diet\trace<n>.log under the user's local application data folder.
			string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Diet\\trace";
			// Tries trace1.log, then trace2.log and so on: the first file whose listener is
			// created is kept; if creating the listener throws for all five, the loop stops and no
			// file listener is added.
			for (int i = 1;; ++i)
			{
				try
				{
					string traceFile = path + i + ".log";
					Trace.Listeners.Add(new FileTraceListener(traceFile));
					break;
				}
				catch (Exception)
				{
					if (i >= 5) break; else continue;
				}
			}
			// AutoFlush writes each trace line to the file at once instead of buffering it.
			Trace.AutoFlush = true;

			// Only the first argument is used, as the document to open when the frame loads.
			if (args.Length > 0)
				_startupFileName = args[0];

			// The splash is shown and painted before Init loads the images and builds the views;
			// DoEvents lets it draw while that work runs on the same thread.
			SplashScreen splashScreen = new SplashScreen();
			Utils.CenterOnScreen(splashScreen);
			splashScreen.Owner = DiaryDocumentManager.GetMainFrame();
			splashScreen.Show();
			splashScreen.Update();
			System.Windows.Forms.Application.DoEvents();

			// The splash is stored on the frame so MainFrame_Load can hide it; both steps must
			// happen before Application.Run raises Load.
			DiaryDocumentManager.GetMainFrame().Init();
			DiaryDocumentManager.GetMainFrame().SplashScreen = splashScreen;

			// if any uncaught exceptions are generated, the event below will be fired.
			System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

			System.Windows.Forms.Application.Run(DiaryDocumentManager.GetMainFrame());
		}

		/// <summary>
		/// Logs the exception and shows it in a box: Abort exits the application, while Retry and
		/// Ignore both return to the message loop. If showing the box throws, a plain fatal-error
		/// box is tried and the application exits regardless.
		/// </summary>
		public static void Application_ThreadException (object sender, System.Threading.ThreadExceptionEventArgs t)
		{
			DialogResult result = DialogResult.Cancel;
			try
			{
				Trace.WriteLine(t.Exception);
				result = DefaultShowThreadExceptionDialog(t.Exception);
			}
			catch
			{
				try
				{
					System.Windows.Forms.MessageBox.Show(
						"Fatal Windows Forms Error",
						"Diet Organizer",System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Stop);
				}

				finally
				{
					System.Windows.Forms.Application.Exit();
				}
			}

			if(result == DialogResult.Abort)
				System.Windows.Forms.Application.Exit();
		}

		/// <summary>
		/// Builds the message from the exception's text followed by its stack trace and returns the
		/// button the user pressed.
		/// </summary>
		private static DialogResult DefaultShowThreadExceptionDialog(Exception e)
		{
			string errorMsg = "An error occurred. The message contained is:\n";
			errorMsg = errorMsg + e.Message + "\nStacktrace:\n" + e.StackTrace;
			return System.Windows.Forms.MessageBox.Show(errorMsg, "Diet Organizer", System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Stop);
		}
		#endregion

        /// <summary>
        /// Holds the splash screen handed over by Main; MainFrame_Load hides it when loading ends.
        /// </summary>
        public SplashScreen SplashScreen
        {
            get { return _splashScreen; }
            set { _splashScreen = value; }
        }
		/// <summary>
		/// Builds the image list, the hidden print browser, the views, the menus and the toolbar,
		/// then restores the bars' visibility from the profile. Toolbar buttons pick their images by
		/// index, so the order of the icons here matters.
		/// </summary>
		public void Init()
		{
			iml_ImageList.TransparentColor = System.Drawing.Color.Transparent;
			// Images take indices in the order added: new.ico is 0, open.ico 1, save.ico 2;
			// doctor_weight.ico is added twice, at 19 and 21, so both indices show the same image.
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\new.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\open.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\save.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\profile.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\goal.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\find.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\find_prev.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\diet.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\food.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\meal.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\exercise.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\window_list.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\pref.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\is_shortcut.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\is_not_shortcut.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\fres_meal_summed.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\remove_empty.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\replace_exercise.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\exercise_summed.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\doctor_weight.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\fitness.ico"));
			iml_ImageList.Images.Add ((Image)DiaryDocumentManager.LoadImage(@"resources\doctor_weight.ico"));

			// A hidden browser control renders report HTML for the print, print preview and page
			// setup dialogs.
			this.browser1 = new System.Windows.Forms.WebBrowser();
			this.browser1.Visible = false;
			this.Controls.Add(this.browser1);
			// The help file is found relative to the executable's folder; F1 and the HELP action
			// both use it.
			_helpProvider.HelpNamespace = Application.StartupPath + @"\help\diet.chm";
			
			Text = "Diet Organizer";
			// Registration order fixes the view indices: summary 0, food 1, exercise 2, profile 3,
			// text 4, notes 5, goals 6; DoCreate opens index 1 directly.
			_summaryView = new SummaryView();
			_foodView = new MainView2();
			_exerciseView = new MainView();
			_profileView = new DiaryModule();
			_textView = new TextView();
			_notesView = new NotesView();
			_goalsView = new GoalsView();
			_views = new ArrayList();
			AddView(_summaryView);
			AddView(_foodView);
			AddView(_exerciseView);
			AddView(_profileView);
			AddView(_textView);
			AddView(_notesView);
			AddView(_goalsView);
			
			// The shortcut bar shows the same list, so its buttons and the view menu items refer
			// to the same view objects.
			spnl_ShortcutPanel.SetViews(_views);
			
			// The centre panel stays hidden until a document is opened; menu and toolbar are built
			// here in their no-document form.
			pnl_MainPanel.Hide();
			ToolBar = CreateToolBar();
			Menu = CreateMenu();
			hpnl_HeaderPanel.GetHeaderLabel().MouseUp += new MouseEventHandler(this.Header_MouseUp);
			hpnl_HeaderPanel.GetSubHeaderLabel().MouseUp += new MouseEventHandler(this.HeaderUserName_MouseUp);

			// Bar visibility is restored from the profile before the VisibleChanged handlers are
			// attached, so restoring it does not write the same values back.
			panel2.Visible = DiaryDocumentManager.GetProfile().GetBool(ChangeKind.IsToolbarVisible);
			spnl_ShortcutPanel.Visible = DiaryDocumentManager.GetProfile().GetBool(ChangeKind.IsShortcutbarVisible);
			sbr_StatusBar.Visible = DiaryDocumentManager.GetProfile().GetBool(ChangeKind.IsStatusbarVisible);
			panel2.VisibleChanged += new EventHandler(Panel_ToolBar_VisibleChanged);
			spnl_ShortcutPanel.VisibleChanged += new EventHandler(Panel_ShortCut_VisibleChanged);
			sbr_StatusBar.VisibleChanged += new EventHandler(Panel_StatusBar_VisibleChanged);

			// Document events from DiaryDocumentManager update the header's user name and refresh
			// the current view.
			DiaryDocumentManager.AddRefreshedHandler(new ActionHandler(DatabaseLoadedHandler));
			DiaryDocumentManager.AddOpenedHandler(new ActionHandler(CurrentUserChangedHandler));
			DiaryDocumentManager.AddSectionChangedHandler(new SectionChangedHandler(UserUpdateHandler));
			DiaryDocumentManager.AddFoodLoggedHandler(new FoodLoggedHandler(MeasurementChangeHandler));

			// Hookup Idle processing for toolbar status updates 
			System.Windows.Forms.Application.Idle += new EventHandler(OnIdle); 
		}

		/// <summary>
		/// Ignores the account passed in and shows the active document's current account in the
		/// sub-header.
		/// </summary>
		public void UserUpdateHandler(Account user) 
		{ 
            HeaderPanel.GetSubHeaderLabel().Text = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name();
		}
		/// <summary>
		/// Receives food-logged events; the frame itself takes no action on them.
		/// </summary>
		public void MeasurementChangeHandler(Account user, DayRecord entry, Definition measurement) { }
		/// <summary>
		/// Called when a document is opened: the shown view, if any, reloads its data, then the
		/// sub-header shows the current account's name.
		/// </summary>
		public void CurrentUserChangedHandler() 
		{ 
			if (_lastActiveControl != null)
				_lastActiveControl.RefreshView();
            HeaderPanel.GetSubHeaderLabel().Text = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name();
		}
		/// <summary>
		/// A refreshed database is treated like a newly opened one.
		/// </summary>
		public void DatabaseLoadedHandler() 
		{ 
			CurrentUserChangedHandler();
		}

		public WebBrowser GetBrowser()
		{
			return browser1;
		}
		/// <summary>
		/// Setting DocumentText loads the page asynchronously, so the print dialog is opened only
		/// from DocumentCompleted; the handler removes itself so a later load does not open it
		/// again.
		/// </summary>
		public void printInBrowser(string html)
		{
			browser1.DocumentText = html;
			browser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(OnPrintCompleted);
		}
		private void OnPrintCompleted(Object sender, WebBrowserDocumentCompletedEventArgs webBrowserDocumentCompletedEventArgs)
		{
			browser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(OnPrintCompleted);
			browser1.ShowPrintDialog();
		}

		/// <summary>
		/// Same two-step flow as printInBrowser, ending in the print preview dialog.
		/// </summary>
		public void printPreviewInBrowser(string html)
		{
			browser1.DocumentText = html;
			browser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(OnPrintPreviewCompleted);
		}
		private void OnPrintPreviewCompleted(Object sender, WebBrowserDocumentCompletedEventArgs webBrowserDocumentCompletedEventArgs)
		{
			browser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(OnPrintPreviewCompleted);
			browser1.ShowPrintPreviewDialog();
		}

		/// <summary>
		/// One renderer is built on first use and kept; its options are created with the report
		/// type LookupItem.Breakfast.
		/// </summary>
		public DiaryReportRenderer GetDailyReport()
		{
			if (_dailyReport == null)
			{
				ReportOptions param = new ReportOptions();
				param.SetReportType(LookupItem.Breakfast);
				_dailyReport = new DiaryReportRenderer(param);
			}
			return _dailyReport;
		}

		/// <summary>
		/// The index a view receives is its position in _views, so the first view added gets 0.
		/// </summary>
		private void AddView(DiaryView view)
		{
			_views.Add (view);
			view.SetIndex(_views.Count - 1);
		}
		
		/// <summary>
		/// Items are added in rising MergeOrder (File 0, the &amp;Edit popup 5, &amp;View 10,
		/// &amp;Profile 20, F&amp;ood 30, E&amp;xercise 40, &amp;Help 900), which MergeMenuItems
		/// needs since it walks both menus in step. Without an active document only File, &amp;View
		/// and Help appear.
		/// </summary>
		private MainMenu CreateMenu()
		{
			MainMenu menu = new MainMenu();
			menu.MenuItems.Add(CreateFileMenu());
			if (DiaryDocumentManager.GetActiveDocument() != null)
				menu.MenuItems.Add(CreateViewMenu());
			menu.MenuItems.Add(CreateProfileMenu());
			if (DiaryDocumentManager.GetActiveDocument() != null)
			{
				menu.MenuItems.Add(CreateUserMenu());
				menu.MenuItems.Add(CreateEditMenu());
				menu.MenuItems.Add(CreateReportMenu());
			}
			menu.MenuItems.Add(CreateHelpMenu());

			return menu;
		}
		/// <summary>
		/// Close, save, export, backup and import appear only while a document is active; new,
		/// open, recent files and exit are always present.
		/// </summary>
		private MenuItem CreateFileMenu()
		{
			MenuItem m = new PopupMenuItem("&File");
			m.MergeOrder = 0;
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.NEW, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.OPEN, this));
			if(DiaryDocumentManager.GetActiveDocument() != null)
			{
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.CLOSE, this));
				m.MenuItems.Add(new MenuItem("-"));
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SAVE, this));
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SAVEAS, this));
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EXPORT, this));
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.BACKUP, this));
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.IMPORT_OLD_DB, this));
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EXPORT_OPTIONS, this));
			}
			// This separator carries MergeOrder 99, apart from the menu's other items.
			MenuItem miAdv = new MenuItem("-");
			miAdv.MergeOrder = 99;
			m.MenuItems.Add(miAdv);
			// The recent-files submenu is filled when it opens, through DoAction's RECENT_FILES
			// case with the submenu as sender.
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.RECENT_FILES, this));
			m.MenuItems.Add(new MenuItem("-"));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EXIT, this));
			return m;
		}

		/// <summary>
		/// Adds one radio item per view, tagged with the view itself; VIEWS actions show the tagged
		/// view and IsActionChecked marks the item of the view now shown.
		/// </summary>
		private void CreateMenuItems(System.Windows.Forms.Menu m)
		{
			ActionMenuItem mi = null;
			foreach (DiaryView view in _views)
			{
				mi = new ActionMenuItem (ActionId.VIEWS, this, view);
				mi.Text = view.GetLabel();
				if(view.GetShortcut() != Shortcut.None)
					mi.Shortcut = view.GetShortcut();
				mi.RadioCheck = true;
				m.MenuItems.Add (mi);				
			}
		}


		/// <summary>
		/// Context menu for a click on the header label: one entry per view, a separator, then the
		/// shortcut-bar toggle.
		/// </summary>
		private ContextMenu CreateViewContextMenu()
		{
			ActionContextMenu contextMenu = new ActionContextMenu();
			CreateMenuItems(contextMenu);
			contextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));
			contextMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SHOW_SHORTCUTBAR, this, _foodView));
			return contextMenu;
		}
		
		/// <summary>
		/// Context menu for a click on the user name, with one entry per account of the active
		/// document; choosing one makes it the current account.
		/// </summary>
		private ContextMenu CreateUsers()
		{
			ActionContextMenu popup = new ActionContextMenu();
			ActionMenuItem userItem = null;
			foreach (Account account in DiaryDocumentManager.GetActiveDocument().GetAccounts())
			{
				userItem = new ActionMenuItem(ActionId.SELECT_USER, this, account);
				userItem.Text = account.Name();
				popup.MenuItems.Add(userItem);
			}
			return popup;
		}

		/// <summary>
		/// Fills the given menu with one item per account of the active document; cmd decides what
		/// picking an item does, SELECT_USER or EDIT_USER.
		/// </summary>
		private void InsertUsers(System.Windows.Forms.Menu m, ActionId cmd)
		{
			Account account;
			ActionMenuItem userMenuItem;
			foreach (System.Object o in DiaryDocumentManager.GetActiveDocument().GetAccounts())
			{
				account = (Account)o;
				userMenuItem = new ActionMenuItem(cmd, this, account);
				userMenuItem.Text = account.Name();
				m.MenuItems.Add(userMenuItem);
			}
		}

		/// <summary>
		/// Each item's text is the file name without folder or extension, while its tag keeps the
		/// full path for OPEN_RECENT; a path ending in Diary.dbx shows as "Diary".
		/// </summary>
		private void InsertRecentFiles(System.Windows.Forms.Menu m, ActionId cmd)
		{
			RecentFileList recentFiles = DiaryDocumentManager.GetFileHistory();
			foreach (string file in recentFiles.GetRecentFiles())
			{
				string fileName = Path.GetFileNameWithoutExtension(file);
				ActionMenuItem menuItem = new ActionMenuItem(cmd, this, file);
				menuItem.Text = fileName;
				m.MenuItems.Add(menuItem);
			}
		}

		/// <summary>
		/// Builds the menu labelled &amp;View: the view list and user switching appear only with a
		/// document, the toolbar and status bar toggles always, the shortcut-bar toggle again only
		/// with a document.
		/// </summary>
		private MenuItem CreateProfileMenu()
		{
			MenuItem m = new PopupMenuItem("&View");
			m.MergeOrder = 10;
			if(DiaryDocumentManager.GetActiveDocument() != null)
			{
				CreateMenuItems(m);
				m.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.VIEW_USER, this));
				m.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));
			}
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SHOW_TOOLBAR, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SHOW_STATUSBAR, this));
			if(DiaryDocumentManager.GetActiveDocument() != null)
				m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SHOW_SHORTCUTBAR, this));
			return m;
		}

		/// <summary>
		/// Builds the menu labelled &amp;Edit: Undo and Redo are handled by the object from
		/// GetReminders rather than by this frame, and find and options by the frame returned from
		/// GetMainFrame.
		/// </summary>
		private MenuItem CreateViewMenu()
		{
			MenuItem m = new PopupMenuItem("&Edit");
			m.MergeOrder = 5;
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Undo, DiaryDocumentManager.GetReminders(), 10));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Redo, DiaryDocumentManager.GetReminders(), 20));
			MenuItem miAdv = new MenuItem("-");
			m.MenuItems.Add(miAdv);
			miAdv.MergeOrder = 100;
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Find, DiaryDocumentManager.GetMainFrame(), 110));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.FIND_NEXT, DiaryDocumentManager.GetMainFrame(), 120));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.FIND_PREV, DiaryDocumentManager.GetMainFrame(), 130));
			miAdv = new MenuItem("-");
			miAdv.MergeOrder = 200;
			m.MenuItems.Add(miAdv);
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Options, DiaryDocumentManager.GetMainFrame(), 210));
			return m;
		}

		/// <summary>
		/// Builds the menu labelled &amp;Profile with new user, edit users and switch user; the
		/// last two are submenus filled when opened.
		/// </summary>
		private MenuItem CreateUserMenu()
		{
			MenuItem m = new PopupMenuItem("&Profile");
			m.MergeOrder = 20;
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.NEW_USER, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EDIT_USERS, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SWITCH_USER, this));
			return m;
		}

		/// <summary>
		/// Builds the menu labelled E&amp;xercise with new, edit and routine maintenance.
		/// </summary>
		private MenuItem CreateReportMenu()
		{
			MenuItem m = new PopupMenuItem("E&xercise");
			m.MergeOrder = 40;
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.NEW_EXERCISE, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EDIT_EXERCISE, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MANAGE_EXERCISE_ROUTINE, this));
			return m;
		}

		/// <summary>
		/// Builds the menu labelled F&amp;ood with new, edit and menu maintenance.
		/// </summary>
		private MenuItem CreateEditMenu()
		{
			MenuItem m = new PopupMenuItem("F&ood");
			m.MergeOrder = 30;
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.NEW_FOOD, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EDIT_FOOD, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MANAGE_FOOD_MENU, this));
			return m;
		}

		/// <summary>
		/// Creates the help menu.
		/// </summary>
		private MenuItem CreateHelpMenu()
		{
			// MergeOrder 900 keeps Help last after merging.
			MenuItem m = new PopupMenuItem("&Help");
			m.MergeOrder = 900;

			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.HELP, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.CHART_DEMO, this));
			m.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ABOUT, this));
			return m;
		}

		// Creates a ToolBar Object with the appropriate buttons.
		private AppToolBar CreateToolBar()
		{
			// The base toolbar uses the shared image list; SAVE is added only with an active
			// document, and SetPanels appends the shown view's buttons after these.
			AppToolBar bar = new AppToolBar();
			bar.ImageList = iml_ImageList;
			bar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			bar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.NEW, this));
			bar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.OPEN, this));

			if(DiaryDocumentManager.GetActiveDocument() != null)
				bar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.SAVE, this));
			return bar;
		}

		public Panel CenterPanel
		{
			get 
			{
				return pnl_MainPanel;
			}
		}

		public Panel ViewPanel
		{
			get
			{
				return _viewPanel;
			}
		}
		public HeaderBar HeaderPanel
		{
			get 
			{
				return hpnl_HeaderPanel;
			}
		}
		/// <summary>
		/// Created on first use, centred and owned by the frame, so it stays above the frame;
		/// FIND_NEXT and FIND_PREV use the same instance.
		/// </summary>
		public ReplaceDialog FindDialog
		{
			get
			{
				if(_findDialog == null)
				{
					_findDialog = new ReplaceDialog();
					Utils.CenterOnScreen(_findDialog);
					_findDialog.Owner = this;
				}
				return _findDialog;
			}
		}
		/// <summary>
		/// Gets the FoodDialog.
		/// </summary>
		public FormulaEditorForm FoodDialog
		{
			get
			{
				if(_foodDialog == null)
				{
					_foodDialog = new FormulaEditorForm();
					Utils.CenterOnScreen(_foodDialog);
				}
				return _foodDialog;
			}
		}
		/// <summary>
		/// Created on first use and centred; unlike the find dialog it is not given an owner.
		/// </summary>
		public FoodPickerDialog FoodQtyDialog
		{
			get
			{
				if(_foodQtyDialog == null)
				{
					_foodQtyDialog = new FoodPickerDialog();
					Utils.CenterOnScreen(_foodQtyDialog);
				}
				return _foodQtyDialog;
			}
		}
		/// <summary>
		/// Created on first use and centred; NEW_EXERCISE and EDIT_EXERCISE load an item into it
		/// before showing it.
		/// </summary>
		public EntryEditorForm ExerciseDialog
		{
			get
			{
				if(_exerciseDialog == null)
				{
					_exerciseDialog = new EntryEditorForm();
					Utils.CenterOnScreen(_exerciseDialog);
				}
				return _exerciseDialog;
			}
		}
		/// <summary>
		/// Created on first use and centred, then kept for the run.
		/// </summary>
		public ReportForm ExerciseQtyDialog
		{
			get
			{
				if(_exerciseQtyDialog == null)
				{
					_exerciseQtyDialog = new ReportForm();
					Utils.CenterOnScreen(_exerciseQtyDialog);
				}
				return _exerciseQtyDialog;
			}
		}
		/// <summary>
		/// Created on first use; the Options action reloads its settings before each showing.
		/// </summary>
		public OptionsForm OptionsDialog
		{
			get
			{
				if(_optionsDialog == null)
				{
					_optionsDialog = new OptionsForm();
					Utils.CenterOnScreen(_optionsDialog);
				}
				return _optionsDialog;
			}
		}
		public ShortCutBar ShortCutPanel
		{
			get 
			{
				return spnl_ShortcutPanel;
			}
		}
		/// <summary>
		/// Setting a bar clears panel2 first, so only one toolbar is hosted at a time; the previous
		/// bar is not disposed here, which SetPanels does itself.
		/// </summary>
		public ToolBar ToolBar
		{
			get
			{
				return _toolBar;
			}
			set
			{
				_toolBar = value;

				// Delete the previous Toolbar
				panel2.SuspendLayout();
				panel2.Controls.Clear();
				// Docked to the top of panel2, which auto-sizes to the bar's height.
				value.Dock = DockStyle.Top;
				panel2.Controls.Add(value);
				panel2.ResumeLayout();
			}
		}

		public StatusBar StatusBar
		{
			get 
			{
				return sbr_StatusBar;
			}
		}

		/// <summary>
		/// Replaces whatever the header's user area holds with the given control; null leaves that
		/// area empty.
		/// </summary>
		public System.Windows.Forms.Control HeaderSection
		{
			set
			{
				hpnl_HeaderPanel.SuspendLayout();
				hpnl_HeaderPanel.GetUserHeader().Controls.Clear();
				if (value != null)
				{
					value.Dock = DockStyle.Fill; 
					hpnl_HeaderPanel.GetUserHeader().Controls.Add(value);
				}
				hpnl_HeaderPanel.ResumeLayout();
				// RefreshLayout runs after ResumeLayout so the header measures its new content.
				hpnl_HeaderPanel.RefreshLayout();
			}
		}

		/// <summary>
		/// Gives the frame a view's own menu and toolbar: the base menu is rebuilt for the current
		/// document state and merged with mergeMenu, and mergeToolbar's buttons are appended to a
		/// new base toolbar.
		/// </summary>
		public void SetPanels(System.Windows.Forms.MainMenu mergeMenu, ToolBar mergeToolbar, System.Windows.Forms.Control header)
		{
			SuspendLayout();

			MainMenu oldMenu = CreateMenu();
			MainMenu newMenu = new MainMenu();
			MergeMenuItems(newMenu, oldMenu, mergeMenu);

			ToolBar newBar = CreateToolBar();
			// The loop walks a copy of the button collection, so changes to mergeToolbar.Buttons
			// while each button is added cannot break the enumeration.
			foreach(ToolBarButton buttonR in new ArrayList(mergeToolbar.Buttons))
			{
				newBar.Buttons.Add(buttonR);
			}

			MainMenu tmpMenu = Menu;
			ToolBar tmpBar = ToolBar;
			// Mono sets the form back to the client size last set in code on each menu swap (here
			// and in DoClose), so the one the window has is set first; any resize there would move a
			// window with a title bar down by the bar's height. The old menu is disposed before the
			// swap: under Mono it draws itself on the frame's menu bar as each item goes, and with
			// no resize after the swap nothing would draw the new bar over it.
			ClientSize = ClientSize;
			tmpMenu.Dispose();
			Menu = newMenu;
			ToolBar = newBar;
			HeaderSection = header;
			// The old toolbar is disposed only after the new one has taken its place in panel2.
			tmpBar.Dispose();
			ResumeLayout();
		}

		public ArrayList Views
		{
			get { return _views; }
		}
		
		public DiaryView CurrentView
		{
			get { return _lastActiveControl; }
		}

		/// <summary>
		/// Does nothing when the view is already shown. Otherwise the old view leaves the panel and
		/// is deactivated, the new one is docked, shown and activated, and its index is saved in
		/// the active document.
		/// </summary>
		public void ShowView(DiaryView view)
		{
			if (view != _lastActiveControl)
			{
				SuspendLayout();
				if (_lastActiveControl != null)
				{
					// Focus moves to panel1 before the outgoing control is removed, so focus does
					// not stay on a control that is leaving the form.
					this.panel1.Focus();
					_viewPanel.Controls.Remove( _lastActiveControl.GetControl() );
					// Hidden, so that the view neither refreshes nor paints while it is not shown
					// (under Mono a control out of its panel still counts as visible and paints).
					_lastActiveControl.GetControl().Hide();
					_lastActiveControl.Deactivate();
				}

				// The shortcut bar and the header label follow the new view before its control is
				// added.
				_lastActiveControl = view;
				spnl_ShortcutPanel.SetSelectedView(view);
				HeaderPanel.GetHeaderLabel().Text = view.GetLabel();
				((BorderedControl)HeaderPanel).RefreshLayout();
				if (view != null)
				{
					view.GetControl().Dock = System.Windows.Forms.DockStyle.Fill;
					_viewPanel.Controls.Add( view.GetControl() );
					view.GetControl().Show(); 
					view.Activate();
					view.GetControl().Focus();
					// When the view's control takes no focus of its own, the sub-header label gets
					// it so keyboard input stays in the frame.
					if(!view.GetControl().ContainsFocus)
						this.hpnl_HeaderPanel.GetSubHeaderLabel().Focus();
				}
				ResumeLayout();
				// The help keyword follows the shown view; IndexOf gives the position used when
				// the document is reopened.
				_helpProvider.SetHelpKeyword(this, view.GetHelpKeyword());
				/* Save new Current View index */
				DiaryDocumentManager.GetActiveDocument().SetCurrentViewIndex(_views.IndexOf(_lastActiveControl));
			}
		}


		private void Panel_ToolBar_Paint ( System.Object sender, System.Windows.Forms.PaintEventArgs e )
		{
			System.Drawing.Rectangle bounds = panel2.ClientRectangle; 

			e.Graphics.DrawLine (SystemPens.ControlDark, 
				bounds.Left, bounds.Bottom - 5, bounds.Right, bounds.Bottom - 5);
			e.Graphics.DrawLine (SystemPens.ControlLightLight, 
				bounds.Left, bounds.Bottom - 4, bounds.Right,  bounds.Bottom - 4);
		}
	
		/// <summary>
		/// OpenDocument with no path starts a new document; only when it succeeds does the frame
		/// show the food view (index 1) and open the editor for the new current account.
		/// </summary>
		private void DoCreate()
		{
			if (DiaryDocumentManager.OpenDocument(null))
			{
				CenterPanel.Show();
				ShowView(((DiaryView)DiaryDocumentManager.GetMainFrame().Views[1]));
				HeaderPanel.GetSubHeaderLabel().Text = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name(); 
				DoAction(this, ActionId.EDIT_USER, DiaryDocumentManager.GetActiveDocument().GetCurrentAccount());
			}
		}

		/// <summary>
		/// Opens a Diet Document chosen by the user.
		/// </summary>
		private void DoOpen()
		{
			// CheckFileExists and CheckPathExists make the dialog refuse names that do not exist,
			// so DoOpen(string) gets an existing path.
			OpenFileDialog open = new OpenFileDialog();
			open.Filter = "Diet Documents (*.dbx)|*.dbx|All Files (*.*)|*.*";
			open.CheckFileExists = true;
			open.CheckPathExists = true;
			if (open.ShowDialog() == DialogResult.OK)
			{
				DoOpen(open.FileName);
			}
		}

		/// <summary>
		/// Expects a view to be shown. The active document is cleared before CreateMenu and
		/// CreateToolBar run, so both are built in their no-document form, and the status text is
		/// emptied.
		/// </summary>
		private void DoClose()
		{
			DiaryDocumentManager.CloseFile();
			DiaryDocumentManager.SetActiveDocument(null);

			panel1.Focus(); 
			pnl_MainPanel.Hide();
			ClientSize = ClientSize;
			Menu = CreateMenu();
			ToolBar = CreateToolBar();
			sbr_StatusBar.Panels[0].Text = "";
			_viewPanel.Controls.Remove( _lastActiveControl.GetControl() );
			_lastActiveControl.GetControl().Hide();
			_lastActiveControl.Deactivate();
			_lastActiveControl = null;
			DiaryDocumentManager.GetMainFrame().Text = "Diet Organizer";
		}

		/// <summary>
		/// Opens a new document.
		/// </summary>
		/// <param name="name">The name of the file to be opened.</param>
		/// <returns> true -> File opened; false -> Not opened</returns>
		private bool DoOpen(string name)
		{
			// After a successful open, the sub-header shows the current account and the view saved
			// in the document is shown again by its index.
			bool opened = DiaryDocumentManager.OpenDocument(name);
			if (opened)
			{
                HeaderPanel.GetSubHeaderLabel().Text = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name();
				CenterPanel.Show();
				
				ShowView(((DiaryView)_views[DiaryDocumentManager.GetActiveDocument().GetCurrentViewIndex()]));
			}
			return opened;
		}

		/// <summary>
		/// Saves the current document. If the current docuement has not yet
		/// been saved the user is asked for a document name (see <see cref="DoSaveAs">DoSaveAs</see>).
		/// </summary>
		/// <seealso cref="DoSaveAs">DoSaveAs</seealso>
		private void DoSave()
		{
			// A document never saved goes through Save As; otherwise it is saved back to its own
			// path.
			if (DiaryDocumentManager.GetActiveDocument().IsNew())
				DoSaveAs();
			else
				DiaryDocumentManager.SaveToPath(DiaryDocumentManager.GetActiveDocument().GetFilePath(), true);
		}

		/// <summary>
		/// The export form runs modally and is centred on the screen first.
		/// </summary>
		private void DoExport()
		{
            ExportForm exportForm = new ExportForm();
            Utils.CenterOnScreen(exportForm);
			exportForm.ShowDialog();
		}

		/// <summary>
		/// Warns and stops when the document's file is not on disk; otherwise proposes the default
		/// backup name. An exception from the dialog or from Backup is shown as an "Operation
		/// cancelled" warning.
		/// </summary>
		private void DoBackup()
		{
			if (!File.Exists(DiaryDocumentManager.GetActiveDocument().GetFilePath()))
			{
				MessageBox.Show(this,
					"Please select a valid database first!", 
					"Diet Organizer",
					MessageBoxButtons.OK, 
					MessageBoxIcon.Warning);
				return;
			}
			try
			{
				SaveFileDialog saveDlg = new SaveFileDialog();
				saveDlg.Title = "Select database backup file";
				saveDlg.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				saveDlg.Filter = "Database Backup (*.bak)|*.bak";
				saveDlg.CheckPathExists = true;
				saveDlg.FileName = GetBackupPath();
				if (saveDlg.ShowDialog() == DialogResult.OK)
				{
					if (Backup(saveDlg.FileName))
						MessageBox.Show(this, "The database has been backed up to: " + saveDlg.FileName, "Diet Organizer", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (Exception ex)
			{
			    MessageBox.Show(this, "Operation cancelled:\n" + ex.Message, "Diet Organizer", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
			}
		}

		public bool Backup (string backupFilePath)
		{	
			// The document is saved without the flag SaveToPath uses elsewhere, then the file is
			// closed before copying so the copy is complete, and then reopened, also when the copy
			// fails. If the save fails, no backup is written and false is returned.
			bool isSaved = DiaryDocumentManager.SaveToPath(DiaryDocumentManager.GetActiveDocument().GetFilePath(), false);
			if (isSaved)
			{
				DiaryDocumentManager.CloseFile();
				try
				{
					// The copy overwrites an existing file at the backup path.
					File.Copy(DiaryDocumentManager.GetActiveDocument().GetFilePath(), backupFilePath, true);
				}
				finally
				{
					DiaryDocumentManager.OpenFile(DiaryDocumentManager.GetActiveDocument().GetFilePath());	
				}
			}
			return isSaved;
		}

		public string GetBackupPath()
		{
			string backupFileName = Path.GetFileNameWithoutExtension(DiaryDocumentManager.GetActiveDocument().GetFilePath());
			backupFileName = backupFileName + " " + string.Format("{0:MMddyyyy}", DateTime.Now) + ".bak";
			string backupFilePath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), backupFileName);
			return backupFilePath;
			
		}
		/// <summary>
		/// Replaces the open database with the bytes of a chosen .bak file: the current database is
		/// first backed up under the default name, then closed, overwritten, reopened and shown
		/// again. Any exception ends in a warning box.
		/// </summary>
		private void DoImportOldDB()
		{
			if (!File.Exists(DiaryDocumentManager.GetActiveDocument().GetFilePath()))
			{
				MessageBox.Show(this, "Please select a valid database first!", "Diet Organizer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			try
			{
				OpenFileDialog open = new OpenFileDialog();
				open.Title = "Open old database";
				open.Filter = "Database Backup (*.bak)|*.bak";
				open.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				open.CheckFileExists = true;
				open.CheckPathExists = true;				

				if (open.ShowDialog() == DialogResult.OK)
				{
					// The chosen file is read before the current database is backed up, as the
					// backup may be that very file (made today under the default name).
					byte[] imported = File.ReadAllBytes(open.FileName);
					// If the current document cannot be saved, no backup is made and nothing is
					// imported.
					if (!Backup(GetBackupPath())) return;

					DiaryDocumentManager.CloseFile();
					File.WriteAllBytes(DiaryDocumentManager.GetActiveDocument().GetFilePath(), imported);
					DiaryDocumentManager.OpenFile(DiaryDocumentManager.GetActiveDocument().GetFilePath());
					// DoOpen reloads the document from the overwritten file so the header and
					// views show the imported data.
					DoOpen(DiaryDocumentManager.GetActiveDocument().GetFilePath());
					MessageBox.Show(this, "Import of the old database:\n" + open.FileName, "Diet Organizer", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (Exception ex)
			{
			    MessageBox.Show(this, "Import of the old database failed:\n" + ex.Message, "Diet Organizer", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
			}
		}
		/// <summary>
		/// The export options form runs modally and is centred on the screen first.
		/// </summary>
		private void DoExportOptions()
		{
			ExportOptionsForm options = new ExportOptionsForm();
			Utils.CenterOnScreen(options);
			options.ShowDialog();
		}

		/// <summary>
		/// Saves the current document with a new name (Save As).
		/// After calling this message the current document is
		/// the old document with a new name.
		/// </summary>
		/// <seealso cref="DoSave">DoSave</seealso>
		private void DoSaveAs()
		{
			SaveFileDialog saveDlg = new SaveFileDialog();
			saveDlg.Filter = "Diet Documents (*.dbx)|*.dbx|All Files (*.*)|*.*";
			saveDlg.CheckPathExists = true;
			// The dialog starts with the document's current path, and the chosen name is passed to
			// SaveToPath with the same flag DoSave uses.
			saveDlg.FileName = DiaryDocumentManager.GetActiveDocument().GetFilePath();
			if (saveDlg.ShowDialog() == DialogResult.OK)
			{
				bool retValue = DiaryDocumentManager.SaveToPath(saveDlg.FileName, true);
			}
		}

		/// <summary>
		/// The view menu is rebuilt on each click, so its checked item matches the view shown at
		/// that moment.
		/// </summary>
		private void Header_MouseUp(object sender, MouseEventArgs e)
		{
			ContextMenu m = CreateViewContextMenu();
			m.Show(hpnl_HeaderPanel.GetHeaderLabel(), new Point(e.X, e.Y));
		}

		/// <summary>
		/// The account menu is rebuilt on each click, so accounts added since the last click appear
		/// in it.
		/// </summary>
		private void HeaderUserName_MouseUp(object sender, MouseEventArgs e)
		{
			ContextMenu m = CreateUsers();
			m.Show(hpnl_HeaderPanel.GetSubHeaderLabel(), new Point(e.X, e.Y));
		}

		private void OnIdle(object sender, EventArgs e)
		{
			// While the frame is minimised, toolbar states and status text are left alone; the
			// autosave check below runs in either state.
			if (((Form)this.TopLevelControl).WindowState != FormWindowState.Minimized)
			{
				// Each action button's state comes from its own handler; an inverted button
				// appears pushed while its action is not checked.
				foreach (ToolBarButton button in _toolBar.Buttons)
				{
					ActionToolBarButton actionButton = button as ActionToolBarButton;
					if (actionButton != null)
					{
						actionButton.Enabled = actionButton.GetHandler().IsActionEnabled(actionButton, actionButton.GetActionId(), actionButton.Tag);
						if (actionButton.IsInverted())
							actionButton.Pushed = !actionButton.GetHandler().IsActionChecked(actionButton, actionButton.GetActionId(), actionButton.Tag);
						else
							actionButton.Pushed = actionButton.GetHandler().IsActionChecked(actionButton, actionButton.GetActionId(), actionButton.Tag);
					}
				}

				// The status text depends on the type of the item returned: FoodItem,
				// ActivityEntry, Serving, CellFormat and Amount each have a format, anything else
				// uses ToString, and null clears the panel.
				object item = DiaryDocumentManager.FindPluginValue();
				if (item != _lastStatusItem)
				{
					if (item == null)
					{
						_statusBarPanel.Text = "";
					}
					else if (item is FoodItem)
					{
						FoodItem food = (FoodItem)item;
						if (food.GetComments() != null)
							_statusBarPanel.Text = food.GetName() + " (" + food.GetComments() + ")";
						else
							_statusBarPanel.Text = food.GetName();
					}
					else if (item is ActivityEntry)
					{
						ActivityEntry entry = (ActivityEntry)item;
						string text = "";
						// Comments in brackets are added only when GetDay gives a real item; for
						// notes "Run", amount 2 and unit "km", with no comments, the text is "Run
						// - 2 km".
						FoodItem food = entry.GetDay();
						if (food != FoodItem.Empty && food.GetComments() != null)
							text = entry.GetNotes() + " (" + food.GetComments() + ")";
						else
							text = entry.GetNotes();
						// The amount and unit are appended only when there is a unit and the
						// amount differs from DiaryDocumentManager.ScaleFactor.
						if (entry.GetUnit() != null && entry.GetAmount() != DiaryDocumentManager.ScaleFactor)
							text += string.Format(" - {0} {1}", entry.GetAmount(), entry.GetUnit());
						_statusBarPanel.Text = text;
					}
					else if (item is Serving)
					{
						Serving serving = (Serving)item;
						if (serving.Description != null)
							_statusBarPanel.Text = serving.Label + " (" + serving.Description + ")";
						else
							_statusBarPanel.Text = serving.Label;
					}
					else if (item is CellFormat)
					{
						CellFormat format = (CellFormat)item;
						string text = "";
						// Same pattern as for ActivityEntry: the prefix, the serving's description
						// when there is one, and the amount only when it differs from ScaleFactor.
						Serving serving = format.GetStyleDefinition();
						if (serving != Serving.Empty && serving.Description != null)
							text = format.GetPrefix() + " (" + serving.Description + ")";
						else
							text = format.GetPrefix();
						if (format.GetAmount() != DiaryDocumentManager.ScaleFactor)
							text += string.Format(" - {0}", format.GetAmount());
						_statusBarPanel.Text = text;
					}
					else if (item is Amount)
					{
						_statusBarPanel.Text = ((Amount)item).GetDisplayName();
					}
					else
					{
						_statusBarPanel.Text = item.ToString();
					}
				}
				// The item is remembered even when unchanged, so the text is rebuilt only on the
				// pass after a different item appears.
				_lastStatusItem = item;
			}

			DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
			// Autosave fires only while this form is the active form and can take the focus, so a
			// modal dialog being open holds it off (Mono may still call this form the active one).
			if (document != null && document.IsModified() && document.GetAutoSaveInterval() != IntervalOption.Off && Form.ActiveForm == this && CanFocus)
			{
				DateTime now = DateTime.Now;
				TimeSpan sinceLastCheck = now - _currentTime;
				TimeSpan sinceLastSave = now - document.GetLastSaved();
				// Both conditions must hold: the autosave interval in minutes has passed since
				// _currentTime and the last save was at least 30 seconds ago. With a 5-minute
				// interval, a check 6 minutes on saves only if the last save was 30 or more
				// seconds earlier; Math.Abs counts a clock set back as elapsed time.
				if (Math.Abs(sinceLastCheck.TotalMinutes) >= document.GetAutoSaveInterval().Minutes() && Math.Abs(sinceLastSave.TotalSeconds) >= 30d)
				{
					DoSave();
					// The baseline moves only when an autosave runs, so the interval is measured
					// from the last autosave or from loading.
					_currentTime = now;
				}
			}
		}

		/// <summary>
		/// The day picked in the date drop-down (or its Today) becomes the shown day.
		/// </summary>
		private void OnDateCalendarChanged(object sender, EventArgs e)
		{
			_dateDropDown.Hide();
			// Only the day part of the picked date is used, so any time of day is dropped.
			DiaryDocumentManager.GetActiveDocument().SetDate(_dateCalendar.GetDisplayedDate().Date);
		}

		/// <summary>
		/// Dispatches an action by id. New, open, close, recent and exit ask about unsaved changes
		/// first and stop if the user cancels. Actions that fill a submenu expect sender to be that
		/// submenu and tag carries the item an action acts on.
		/// </summary>
		public void DoAction(object sender, ActionId id, object tag)
		{
			System.Windows.Forms.Menu menu = null;
			UserEditDialog userDialog = null;
			Account user = null;
			switch(id)
			{
				case ActionId.NEW:
					if (DiaryDocumentManager.ConfirmSaveChanges())
						DoCreate();
					break;
				case ActionId.OPEN:
					if (DiaryDocumentManager.ConfirmSaveChanges())
						DoOpen();
					break;
				case ActionId.CLOSE:
					if (DiaryDocumentManager.ConfirmSaveChanges())
						DoClose();
					break;
				case ActionId.SAVE:
					DoSave();
					break;
				case ActionId.SAVEAS:
					DoSaveAs();
					break;
				case ActionId.EXPORT:
					DoExport();
					break;
				case ActionId.BACKUP:
					DoBackup();
					break;
				case ActionId.IMPORT_OLD_DB:
					DoImportOldDB();
					break;
				case ActionId.EXPORT_OPTIONS:
					DoExportOptions(); 
					break;
				case ActionId.Print:
				case ActionId.PrintPreview:
				case ActionId.SendByMail:
				{                            
					DiaryReportRenderer report = GetDailyReport();
					string html = "";
					// The report content depends on the shown view; for any view other than food,
					// exercise, profile or text the HTML stays empty. The food report passes four
					// Metric2 values to leave out.
					if (CurrentView == _foodView)
					{
						ArrayList nutrTypesToExlude = new ArrayList();
						nutrTypesToExlude.Add (Metric2.Metric208);
						nutrTypesToExlude.Add (Metric2.Metric204);
						nutrTypesToExlude.Add (Metric2.Metric205);
						nutrTypesToExlude.Add (Metric2.Metric203);
						html = report.BuildReportHtml(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate (), DiaryDocumentManager.GetActiveDocument().GetCurrentDate (), 
							true, nutrTypesToExlude, true, true, false, false, false, true);
					}
					else if (CurrentView == _exerciseView)
					{
						html = report.BuildReportHtml(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate (), 
							DiaryDocumentManager.GetActiveDocument().GetCurrentDate (), false, null, false, false, true, false, false, true);
					}
					else if (CurrentView == _profileView)
					{
						html = report.BuildReportHtml(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate (), 
							DiaryDocumentManager.GetActiveDocument().GetCurrentDate (), false, null, false, false, false, true, false, true);
					}
					else if (CurrentView == _textView)
					{
						html = report.BuildReportHtml(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate (), 
							DiaryDocumentManager.GetActiveDocument().GetCurrentDate (), false, null, false, false, false, false, true, true);
					}
					// The same HTML then goes to printing, to print preview, or to an ExportJob
					// that mails it titled "Daily Nutritional Report".
					if (id == ActionId.Print)
					{
						printInBrowser(html);
					}
					else if (id == ActionId.PrintPreview)
					{
						printPreviewInBrowser(html);
					}
					else if (id == ActionId.SendByMail)
					{
						ExportJob form = new ExportJob("Daily Nutritional Report", "");
						form.SetHtml(html);
						form.Send();
					}
					break;
				}
				case ActionId.PageSetup:
					browser1.ShowPageSetupDialog();
					break;
				case ActionId.SelectDate:
					// The calendar is reset to the document's date each time, and the drop-down is
					// sized to the calendar and placed against the header's user area.
					if (_dateDropDown == null)
					{
						_dateCalendar = new CalendarControl();
						_dateCalendar.Dock = DockStyle.Fill;
						_dateCalendar.AddDateChanged(new EventHandler(OnDateCalendarChanged));
						_dateDropDown = new DropDownForm();
						_dateDropDown.Controls.Add(_dateCalendar);
					}
					_dateCalendar.SetDisplayedDate(DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
					_dateDropDown.Size = _dateCalendar.GetPreferredSize();
					_dateDropDown.ShowAt(this, hpnl_HeaderPanel.GetUserHeader());
					break;
				case ActionId.RECENT_FILES:
					// The submenu is cleared and refilled each time it opens, so it lists the
					// current recent files.
					menu = (System.Windows.Forms.Menu)sender;
					menu.MenuItems.Clear();
					InsertRecentFiles(menu, ActionId.OPEN_RECENT);
					break;
				case ActionId.OPEN_RECENT:
					if (DiaryDocumentManager.ConfirmSaveChanges())
						DoOpen((string)tag);
					break;
				case ActionId.EXIT:
					if (DiaryDocumentManager.ConfirmSaveChanges())
						DiaryDocumentManager.ExitApplication();
					break;
				// tag is the view attached to the menu item by CreateMenuItems.
				case ActionId.VIEWS:
					ShowView((DiaryView)tag);
					break;
				case ActionId.SELECT_USER:
					DiaryDocumentManager.GetActiveDocument().SetCurrentAccount((Account)tag);
					break;
				// The toggle changes panel2, and its VisibleChanged handler stores the new state
				// in the profile.
				case ActionId.SHOW_TOOLBAR:
					panel2.Visible = !panel2.Visible;
					break;
				case ActionId.SHOW_STATUSBAR:
					StatusBar.Visible = !StatusBar.Visible;
					break;
				case ActionId.SHOW_SHORTCUTBAR:
					ShortCutPanel.Visible = !ShortCutPanel.Visible;
					break;
				// Find goes to the shown view: the food, exercise and text views run their own
				// search actions, and the other views open the shared find dialog.
				case ActionId.Find:
					if (CurrentView == _foodView)
						_foodView.RunRefreshAction();
					else if (CurrentView == _exerciseView)
						_exerciseView.RunDefaultAction();
					else if (CurrentView == _textView)
						_textView.ShowFind();
					else
						FindDialog.Show();
					break;
				case ActionId.FIND_NEXT:
					// Next and previous differ only in the direction passed, 1 forward and -1
					// back.
					FindDialog.SearchWithDirection(true, 1);
					break;
				case ActionId.FIND_PREV:
					FindDialog.SearchWithDirection(true, -1);
					break;
				// Both fill the opening submenu with the accounts, and picking one makes it the
				// current account.
				case ActionId.SWITCH_USER:
				case ActionId.VIEW_USER:
					menu = (System.Windows.Forms.Menu)sender;
					menu.MenuItems.Clear();
					InsertUsers(menu, ActionId.SELECT_USER);
					break;
				// A new account becomes current only when the dialog ends with OK.
				case ActionId.NEW_USER:
					userDialog = new UserEditDialog();
					user = new Account();
					userDialog.SetAccount(user, true);
					Utils.CenterOnScreen(userDialog);
					if (userDialog.ShowDialog() == DialogResult.OK)
						DiaryDocumentManager.GetActiveDocument().SetCurrentAccount(user);
					userDialog.Close();
					break;
				case ActionId.EDIT_USERS:
					menu = (System.Windows.Forms.Menu)sender;
					menu.MenuItems.Clear();
					InsertUsers(menu, ActionId.EDIT_USER);
					break;
				case ActionId.EDIT_USER:
					userDialog = new UserEditDialog();
					user = (Account)tag;
					userDialog.SetAccount(user, false);
					Utils.CenterOnScreen(userDialog);
					userDialog.ShowDialog();
					userDialog.Close();
					break;
				case ActionId.EDIT_CURRENT_USER:
					userDialog = new UserEditDialog();
					user = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
					userDialog.SetAccount(user, false);
					Utils.CenterOnScreen(userDialog);
					userDialog.ShowDialog();
					userDialog.Close();
					break;
				case ActionId.Options:
					OptionsDialog.LoadSettings();
					OptionsDialog.ShowDialog();
					break;
				case ActionId.NEW_FOOD:
					FoodDialog.LoadFormula(new FoodItem(), true);
					FoodDialog.ShowDialog();
					break;
				// The picker's result decides the path: FoodItem.Empty means nothing to edit,
				// FoodItem.Default means start a new food, anything else is edited in place.
				case ActionId.EDIT_FOOD:
					FolderPickerDialog fqDlg = new FolderPickerDialog();
					Utils.CenterOnScreen(fqDlg);
					if (fqDlg.ShowDialog() == DialogResult.OK)
					{
						FoodItem food = fqDlg.GetPathValue();
						if (food != FoodItem.Empty)
						{
							if (food == FoodItem.Default)
								FoodDialog.LoadFormula(new FoodItem(), true);
							else
								FoodDialog.LoadFormula(food, false);
							FoodDialog.ShowDialog();	
						}
					}
					fqDlg.Dispose();

					break;
				case ActionId.MANAGE_FOOD_MENU:
                    FoodMenuMaintenance fmenu = new FoodMenuMaintenance();
                    Utils.CenterOnScreen(fmenu);
					fmenu.ShowDialog(this);
					fmenu.Dispose();
					break;
				case ActionId.MANAGE_EXERCISE_ROUTINE:
					ExerciseRoutineMaintenance eroutine = new ExerciseRoutineMaintenance();
					Utils.CenterOnScreen(eroutine);
					eroutine.ShowDialog(this);
					eroutine.Dispose();
					break;
				case ActionId.NEW_EXERCISE:
					ExerciseDialog.LoadItem (new Serving(), true);
					ExerciseDialog.ShowDialog();
					break;
				// Same flow as EDIT_FOOD, with Serving.Empty meaning nothing chosen and
				// Serving.Default meaning a new exercise.
				case ActionId.EDIT_EXERCISE:
					ExerciseSelectDialog exerciseQtyDialog = new ExerciseSelectDialog();
					Utils.CenterOnScreen(exerciseQtyDialog);
					if (exerciseQtyDialog.ShowDialog() == DialogResult.OK)
					{
						Serving exercise = exerciseQtyDialog.GetSelectedServing();						
						if (exercise != Serving.Empty)
						{
							if (exercise == Serving.Default)
								ExerciseDialog.LoadItem (new Serving(), true);
							else
								ExerciseDialog.LoadItem (exercise, false);
							ExerciseDialog.ShowDialog();	
						}					
					}
					exerciseQtyDialog.Dispose();
					break;
				case ActionId.ABOUT:
					AboutDialog about = new AboutDialog();
					Utils.CenterOnScreen(about);
					about.ShowDialog();
					break;
				case ActionId.CHART_DEMO:
					ChartDemoForm chart = new ChartDemoForm();
					chart.ShowDialog();
					chart.Close();
					break;
				case ActionId.HELP:
					Help.ShowHelp(this, _helpProvider.HelpNamespace, HelpNavigator.TableOfContents, null);
					break;

			}
		}
		
		/// <summary>
		/// Anything not listed is enabled. SAVE needs a document that is new or modified; Save As,
		/// editing the current user and export need any document; view switching and the
		/// shortcut-bar toggle need a shown view.
		/// </summary>
		public bool IsActionEnabled(object sender, ActionId id, object tag)
		{
			switch (id)
			{
				case ActionId.SAVE:
					if (DiaryDocumentManager.GetActiveDocument() == null)
						return false;
					if (DiaryDocumentManager.GetActiveDocument().IsNew() || DiaryDocumentManager.GetActiveDocument().IsModified())
						return true;
					return false;

				case ActionId.SAVEAS:
				case ActionId.EDIT_CURRENT_USER:
				case ActionId.EXPORT:
					if (DiaryDocumentManager.GetActiveDocument() == null)
						return false;
					return true;

				case ActionId.VIEWS:
				case ActionId.SHOW_SHORTCUTBAR:
					if (_lastActiveControl == null)
						return false;
					break;

				case ActionId.REGISTER:
					return !DiaryDocumentManager.IsAlwaysEnabled();
			}
			return true;
		}
		
		/// <summary>
		/// Only the three bar toggles and the view items can be checked. A child control reports
		/// Visible false while its parent is hidden, so ToolBar.Visible follows panel2, which
		/// SHOW_TOOLBAR toggles.
		/// </summary>
		public bool IsActionChecked(object sender, ActionId id, object tag)
		{
			switch (id)
			{
				case ActionId.SHOW_TOOLBAR:
					return ToolBar.Visible;

				case ActionId.SHOW_STATUSBAR:
					return sbr_StatusBar.Visible;

				case ActionId.SHOW_SHORTCUTBAR:
					return spnl_ShortcutPanel.Visible;

				// A view item is checked only when its tag is the shown view object itself.
				case ActionId.VIEWS:
					if (tag == _lastActiveControl)
						return true;
					else
						break;
			}
			return false;
		}
		
		/// <summary>
		/// Fills m from two menus that are both in ascending MergeOrder: from is the base menu and
		/// to is the view's menu.
		/// </summary>
		private void MergeMenuItems(System.Windows.Forms.Menu m, System.Windows.Forms.Menu from, System.Windows.Forms.Menu to)
		{
			int iFrom=0, iTo=0;
			System.Windows.Forms.MenuItem fromItem=null, toItem=null;
			while (iFrom < from.MenuItems.Count && iTo < to.MenuItems.Count)
			{
				fromItem = from.MenuItems[iFrom];
				toItem = to.MenuItems[iTo];
				if (toItem.MergeOrder > fromItem.MergeOrder)
				{
					m.MenuItems.Add (fromItem);					
					continue;
				}
				else if (toItem.MergeOrder == fromItem.MergeOrder)
				{
					// On equal MergeOrder the view item's MergeType decides: Add keeps both,
					// MergeItems builds a new popup with the base item's text and merges both
					// submenus into it recursively, Remove drops both, and Replace keeps only the
					// view's item.
					switch (toItem.MergeType)
					{
						case MenuMerge.Add:
							m.MenuItems.Add (fromItem);
							m.MenuItems.Add (toItem);
							break;
						case MenuMerge.MergeItems:
							System.Windows.Forms.MenuItem popupItem = new PopupMenuItem(fromItem.Text);
							MergeMenuItems(popupItem, fromItem, toItem);
							m.MenuItems.Add (popupItem);
							++iFrom;
							++iTo;
							break;
						case MenuMerge.Remove:
							++iFrom;
							++iTo;
							break;
						case MenuMerge.Replace:
							++iFrom;
							m.MenuItems.Add (toItem);
							break;
					}
				}
				else
				{
					m.MenuItems.Add (toItem);
				}
			}
			while (iFrom < from.MenuItems.Count)
			{
				fromItem = from.MenuItems[iFrom];
				m.MenuItems.Add (fromItem);
			}
			while (iTo < to.MenuItems.Count)
			{
				toItem  = to.MenuItems[iTo];
				m.MenuItems.Add (toItem);
			}			
		}

		/// <summary>
		/// Handles the shutdown of the application. If the current document has not
		/// been saved, the user is presented a last chance to do so.
		/// </summary>
		private void MainFrame_Closing(object sender, FormClosingEventArgs e)
		{
			// A close started by Application.Exit goes through without a second prompt.
			if (e.CloseReason == CloseReason.ApplicationExitCall) return;

			// Otherwise the user is asked about unsaved changes, and declining cancels the close.
			if (DiaryDocumentManager.ConfirmSaveChanges())
				DiaryDocumentManager.ExitApplication();
			else
				e.Cancel = true;
			
		}

		/// <summary>
		/// Shows the food view first, then sets the account and date, then passes the row position
		/// to the view's RunCommand.
		/// </summary>
		public void DoGotoFood(Account user, System.DateTime date, int pos)
		{
			ShowView(_foodView);
			DiaryDocumentManager.GetActiveDocument().SetCurrentAccount(user);
			DiaryDocumentManager.GetActiveDocument().SetDate(date);
			_foodView.RunCommand(pos);
		}

		/// <summary>
		/// Hands the replacement straight to the food view without switching to it.
		/// </summary>
		public void DoReplaceFood(Account user, DayRecord entry, ActivityEntry fl, FoodItem food, string name)
		{
			_foodView.RunCommand(user, entry, fl, food, name);
		}

		/// <summary>
		/// Shows the exercise view, sets account and date, then selects the row at pos.
		/// </summary>
		public void DoGotoExercise(Account user, System.DateTime date, int pos)
		{
			ShowView(_exerciseView);
			DiaryDocumentManager.GetActiveDocument().SetCurrentAccount(user);
			DiaryDocumentManager.GetActiveDocument().SetDate(date);
			_exerciseView.SelectRow(pos);
		}

		/// <summary>
		/// Hands the replacement straight to the exercise view without switching to it.
		/// </summary>
		public void DoReplaceExercise (Account user, DayRecord entry, CellFormat fl, Serving exercise, string name)
		{
			_exerciseView.ShowSeries (user, entry, fl, exercise, name);
		}

		/// <summary>
		/// Shows the text view, sets account and date, then selects len characters from pos.
		/// </summary>
		public void DoGotoText(Account user, System.DateTime date, int pos, int len)
		{
			ShowView(_textView);
			DiaryDocumentManager.GetActiveDocument().SetCurrentAccount(user);
			DiaryDocumentManager.GetActiveDocument().SetDate(date);
			_textView.SelectText(pos, len);
		}

		/// <summary>
		/// Goes to the entry's date first so the replaced range is selected in the text view when
		/// the replacement is made.
		/// </summary>
		public void DoReplaceText(Account user, DayRecord entry, int pos, int len, string s)
		{
			DoGotoText(user, entry.GetDate(), pos, len);
			_textView.ReplaceText(user, entry, pos, len, s);
		}

		/// <summary>
		/// The header's view label is visible only while the shortcut bar is hidden; the new state
		/// is saved to the profile.
		/// </summary>
		private void Panel_ShortCut_VisibleChanged(object sender, EventArgs e)
		{
			hpnl_HeaderPanel.GetHeaderLabel().Visible = !spnl_ShortcutPanel.Visible;
			DiaryDocumentManager.GetProfile().SetValue(ChangeKind.IsShortcutbarVisible, spnl_ShortcutPanel.Visible);
		}

		/// <summary>
		/// Stores the status bar's new visibility in the profile.
		/// </summary>
		private void Panel_StatusBar_VisibleChanged(object sender, EventArgs e)
		{
			DiaryDocumentManager.GetProfile().SetValue(ChangeKind.IsStatusbarVisible, sbr_StatusBar.Visible);
		}

		/// <summary>
		/// Stores the toolbar panel's new visibility in the profile.
		/// </summary>
		private void Panel_ToolBar_VisibleChanged(object sender, EventArgs e)
		{
			DiaryDocumentManager.GetProfile().SetValue(ChangeKind.IsToolbarVisible, panel2.Visible);
		}

		/// <summary>
		/// Runs on both resize and move. The rectangle is stored only in the normal state, so a
		/// maximised or minimised window keeps the last normal bounds for the next start.
		/// </summary>
		private void MainFrame_SizeChanged(object sender, EventArgs e)
		{
			if (this.WindowState == FormWindowState.Normal)
				DiaryDocumentManager.GetProfile().SetValue(ChangeKind.FramePosition, this.Bounds);
			DiaryDocumentManager.GetProfile().SetValue(ChangeKind.IsWindowMaximized, (this.WindowState == FormWindowState.Maximized));
		}

		/// <summary>
		/// This event handler is executed when this main window is shown.
		/// It first restores the window's place and size from the profile.
		/// If the (command-line) program parameter startupFileName is not empty, it is
		/// interpreted as a file name and and an attempt 
		/// is made to open that file.
		/// </summary>
		private void MainFrame_Load(object sender, EventArgs e)
		{
			// A saved frame rectangle is restored only if it is not empty, here after Mono has scaled
			// the form to its font at load. If it lies entirely off the primary screen, it is moved
			// to the origin so the window stays visible.
			if (DiaryDocumentManager.GetProfile().GetRectangle(ChangeKind.FramePosition) != Rectangle.Empty)
			{
				Rectangle rct = DiaryDocumentManager.GetProfile().GetRectangle(ChangeKind.FramePosition);
				Rectangle rct2 = Screen.PrimaryScreen.Bounds;
				rct2.Intersect(rct);
				if (rct2 == Rectangle.Empty)
				{
					rct.X = 0;
					rct.Y = 0;
				}
				this.Bounds = rct;
			}
			// Maximising is applied after the bounds, so the stored rectangle becomes the size the
			// window returns to from maximised.
			if (DiaryDocumentManager.GetProfile().GetBool(ChangeKind.IsWindowMaximized))
				this.WindowState = FormWindowState.Maximized;
			// The handlers are attached only now, so restoring the bounds does not write them back
			// to the profile.
			SizeChanged += new EventHandler(MainFrame_SizeChanged);
			LocationChanged +=new EventHandler(MainFrame_SizeChanged);
			// Autosave intervals are measured from load time until the first autosave.
			_currentTime = DateTime.Now;
			string fullPath;

			// A file named on the command line wins over the profile's recent file.
			if (_startupFileName != null) // if set by main()
			{
				DoOpen(_startupFileName);
			}
			else
			{
				fullPath = DiaryDocumentManager.GetProfile().GetString(ChangeKind.RecentFile);
				bool isAutoLogin = DiaryDocumentManager.GetProfile().GetBool(ChangeKind.IsAutoLogin);
						
				// Without auto-login nothing is opened and the frame stays empty until the user
				// acts; with it the last file is opened, or a new document is started when none is
				// recorded.
				if (isAutoLogin)
				{
					if (fullPath != String.Empty)
					{
						DoOpen(fullPath);
					} 
					else
					{
						DoAction(this, ActionId.NEW, null);
					}
				}
			}
		
			// The splash is hidden once the startup document handling returns, whether or not a
			// document was opened.
			SplashScreen.HideSplashScreen();
		}
	}
}
