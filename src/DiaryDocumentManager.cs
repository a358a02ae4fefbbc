/*
 * Holds the diary application's shared state in static fields: the main frame, an active and an
 * optional secondary document, the profile, the recent-file list and the plugins. Each change
 * notification is a delegate field. Callers join or leave it through a paired Add/Remove method,
 * which updates the field with a compare-and-swap loop. Raise methods invoke the matching
 * delegate, and for most data changes they then mark the active document modified; some also fire
 * a follow-up summary or totals notification, or recompute meal amounts. Saving flows from
 * ConfirmSaveChanges into SaveToPath, which may write backup copies, saves under the invariant
 * culture, reopens the file and writes the profile to an XML file under local application data.
 * Most members use these static fields without null checks, so mainFrame, profile, plugins and the
 * active document must hold values before those members run.
 */
using System;
using DietDiary;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Resources;
using System.Globalization;
using System.Threading;

public sealed partial class DiaryDocumentManager
{
	public static float ScaleFactor    = 0.0f;
	public static int MinimumWidth     = 0;
	public static int MinimumHeight    = 0;

	/// <summary>
	/// Stream for the current file. CloseFile closes it, sets it to null and empties logFile_path,
	/// and SaveToPath calls CloseFile before it copies or saves anything.
	/// </summary>
	private static Stream logFile;
	private static string logFile_path;
	private static string currentFileName;
	private static ResourceManager resourceManager;
	/// <summary>
	/// Read and written only through GetLastSaved and SetLastSaved in this code.
	/// </summary>
	private static DateTime lastSaved;
	private static bool initialized;
	private static DietDiary.MainFrame mainFrame;
	private static DiaryProfile profile;
	private static NameValueSetting settings;
	private static RecentFileList fileHistory;
	private static CommandBus reminders;
	/// <summary>
	/// activeDocument is the primary document. GetActiveDocument returns secondaryDocument instead
	/// whenever useSecondaryDocument is true, but MarkModified, the save in SaveToPath and
	/// UpdateMealsForServing use activeDocument directly.
	/// </summary>
	private static DiaryDocument activeDocument;
	private static bool useSecondaryDocument;
	private static DiaryDocument secondaryDocument;
	private static WorkerThread workerThread;
	/// <summary>
	/// FindPluginValue casts every element to IActionSource, so any other element type throws
	/// InvalidCastException there.
	/// </summary>
	private static ArrayList plugins;
	private static HelpManager helpManager;
	/// <summary>
	/// Each delegate field below holds the combined invocation list of its subscribers. Null means
	/// no subscribers, which is why every Raise method checks for null before invoking.
	/// </summary>
	private static ActionHandler opened;
	private static ActionHandler closing;
	private static ActionHandler reset;
	private static ActionHandler refreshed;
	private static ValueChangedHandler valueChanged;
	private static ChangedHandler changed;
	private static EntryAddedHandler entryAdded;
	private static EntryRemovedHandler entryRemoved;
	private static EntryUpdatedHandler entryUpdated;
	private static PageAddedHandler pageAdded;
	/// <summary>
	/// Unlike its siblings, this field is typed NodeChangedHandler, and RaisePageRemoved invokes it
	/// with a Serving.
	/// </summary>
	private static NodeChangedHandler pageRemoved;
	private static PageChangedHandler pageChanged;
	private static SectionAddedHandler sectionAdded;
	private static SectionRemovedHandler sectionRemoved;
	private static SectionChangedHandler sectionChanged;
	private static ItemAddedHandler itemAdded;
	private static ItemRemovedHandler itemRemoved;
	private static ItemChangedHandler2 itemChanged;
	private static ActivityAddedHandler activityAdded;
	private static ActivityRemovedHandler activityRemoved;
	private static ActivityChangedHandler activityChanged;
	private static GoalAddedHandler goalAdded;
	/// <summary>
	/// summaryUpdated fires after every activity and goal notification, and totalsUpdated fires
	/// after every note and meal notification.
	/// </summary>
	private static DataChangedHandler summaryUpdated;
	private static NoteAddedHandler noteAdded;
	private static NoteRemovedHandler noteRemoved;
	private static NoteChangedHandler noteChanged;
	private static MealAddedHandler mealAdded;
	private static TotalsUpdatedHandler totalsUpdated;
	private static FoodLoggedHandler foodLogged;
	private static DayChangedHandler dayChanged;
	private static ActionHandler validating;
	private static ActionHandler validated;
	private static ActionHandler exporting;
	private static ActionHandler importing;
	private static ActionHandler printing;
	private static ActionHandler printed;

	/// <summary>
	/// Lock-free add: it reads the field, builds the combined delegate and stores it only if the
	/// field still holds the value that was read. If another thread changed the field in the
	/// meantime, CompareExchange returns the newer value and the loop retries with it. Delegates
	/// are immutable, so a failed attempt throws away only its own combined copy. T must be a
	/// delegate type; the class constraint only permits the casts.
	/// </summary>
	private static void CombineHandler<T>(ref T field, T handler) where T : class
	{
		T current = field;
		T previous;
		do
		{
			previous = current;
			T combined = (T)(object)Delegate.Combine((Delegate)(object)previous, (Delegate)(object)handler);
			current = Interlocked.CompareExchange(ref field, combined, previous);
		}
		while ((object)current != (object)previous);
	}

	/// <summary>
	/// Same retry loop using Delegate.Remove. Removing the last subscriber leaves the field null,
	/// and removing a handler that is not in the list leaves the field unchanged.
	/// </summary>
	private static void SubtractHandler<T>(ref T field, T handler) where T : class
	{
		T current = field;
		T previous;
		do
		{
			previous = current;
			T remaining = (T)(object)Delegate.Remove((Delegate)(object)previous, (Delegate)(object)handler);
			current = Interlocked.CompareExchange(ref field, remaining, previous);
		}
		while ((object)current != (object)previous);
	}

	/// <summary>
	/// Adding the same handler twice makes it run twice per raise, and one Remove call takes out
	/// one of those copies.
	/// </summary>
	public static void AddOpenedHandler(ActionHandler handler) { CombineHandler(ref opened, handler); }
	public static void RemoveOpenedHandler(ActionHandler handler) { SubtractHandler(ref opened, handler); }
	public static void AddClosingHandler(ActionHandler handler) { CombineHandler(ref closing, handler); }
	public static void RemoveClosingHandler(ActionHandler handler) { SubtractHandler(ref closing, handler); }
	public static void AddResetHandler(ActionHandler handler) { CombineHandler(ref reset, handler); }
	public static void RemoveResetHandler(ActionHandler handler) { SubtractHandler(ref reset, handler); }
	public static void AddRefreshedHandler(ActionHandler handler) { CombineHandler(ref refreshed, handler); }
	public static void RemoveRefreshedHandler(ActionHandler handler) { SubtractHandler(ref refreshed, handler); }
	public static void AddValueChangedHandler(ValueChangedHandler handler) { CombineHandler(ref valueChanged, handler); }
	public static void RemoveValueChangedHandler(ValueChangedHandler handler) { SubtractHandler(ref valueChanged, handler); }
	public static void AddChangedHandler(ChangedHandler handler) { CombineHandler(ref changed, handler); }
	public static void RemoveChangedHandler(ChangedHandler handler) { SubtractHandler(ref changed, handler); }
	public static void AddEntryAddedHandler(EntryAddedHandler handler) { CombineHandler(ref entryAdded, handler); }
	public static void RemoveEntryAddedHandler(EntryAddedHandler handler) { SubtractHandler(ref entryAdded, handler); }
	public static void AddEntryRemovedHandler(EntryRemovedHandler handler) { CombineHandler(ref entryRemoved, handler); }
	public static void RemoveEntryRemovedHandler(EntryRemovedHandler handler) { SubtractHandler(ref entryRemoved, handler); }
	public static void AddEntryUpdatedHandler(EntryUpdatedHandler handler) { CombineHandler(ref entryUpdated, handler); }
	public static void RemoveEntryUpdatedHandler(EntryUpdatedHandler handler) { SubtractHandler(ref entryUpdated, handler); }
	public static void AddPageAddedHandler(PageAddedHandler handler) { CombineHandler(ref pageAdded, handler); }
	public static void RemovePageAddedHandler(PageAddedHandler handler) { SubtractHandler(ref pageAdded, handler); }
	public static void AddPageRemovedHandler(NodeChangedHandler handler) { CombineHandler(ref pageRemoved, handler); }
	public static void RemovePageRemovedHandler(NodeChangedHandler handler) { SubtractHandler(ref pageRemoved, handler); }
	public static void AddPageChangedHandler(PageChangedHandler handler) { CombineHandler(ref pageChanged, handler); }
	public static void RemovePageChangedHandler(PageChangedHandler handler) { SubtractHandler(ref pageChanged, handler); }
	public static void AddSectionAddedHandler(SectionAddedHandler handler) { CombineHandler(ref sectionAdded, handler); }
	public static void RemoveSectionAddedHandler(SectionAddedHandler handler) { SubtractHandler(ref sectionAdded, handler); }
	public static void AddSectionRemovedHandler(SectionRemovedHandler handler) { CombineHandler(ref sectionRemoved, handler); }
	public static void RemoveSectionRemovedHandler(SectionRemovedHandler handler) { SubtractHandler(ref sectionRemoved, handler); }
	public static void AddSectionChangedHandler(SectionChangedHandler handler) { CombineHandler(ref sectionChanged, handler); }
	public static void RemoveSectionChangedHandler(SectionChangedHandler handler) { SubtractHandler(ref sectionChanged, handler); }
	public static void AddItemAddedHandler(ItemAddedHandler handler) { CombineHandler(ref itemAdded, handler); }
	public static void RemoveItemAddedHandler(ItemAddedHandler handler) { SubtractHandler(ref itemAdded, handler); }
	public static void AddItemRemovedHandler(ItemRemovedHandler handler) { CombineHandler(ref itemRemoved, handler); }
	public static void RemoveItemRemovedHandler(ItemRemovedHandler handler) { SubtractHandler(ref itemRemoved, handler); }
	public static void AddItemChangedHandler(ItemChangedHandler2 handler) { CombineHandler(ref itemChanged, handler); }
	public static void RemoveItemChangedHandler(ItemChangedHandler2 handler) { SubtractHandler(ref itemChanged, handler); }
	public static void AddActivityAddedHandler(ActivityAddedHandler handler) { CombineHandler(ref activityAdded, handler); }
	public static void RemoveActivityAddedHandler(ActivityAddedHandler handler) { SubtractHandler(ref activityAdded, handler); }
	public static void AddActivityRemovedHandler(ActivityRemovedHandler handler) { CombineHandler(ref activityRemoved, handler); }
	public static void RemoveActivityRemovedHandler(ActivityRemovedHandler handler) { SubtractHandler(ref activityRemoved, handler); }
	public static void AddActivityChangedHandler(ActivityChangedHandler handler) { CombineHandler(ref activityChanged, handler); }
	public static void RemoveActivityChangedHandler(ActivityChangedHandler handler) { SubtractHandler(ref activityChanged, handler); }
	public static void AddGoalAddedHandler(GoalAddedHandler handler) { CombineHandler(ref goalAdded, handler); }
	public static void RemoveGoalAddedHandler(GoalAddedHandler handler) { SubtractHandler(ref goalAdded, handler); }
	public static void AddSummaryUpdatedHandler(DataChangedHandler handler) { CombineHandler(ref summaryUpdated, handler); }
	public static void RemoveSummaryUpdatedHandler(DataChangedHandler handler) { SubtractHandler(ref summaryUpdated, handler); }
	public static void AddNoteAddedHandler(NoteAddedHandler handler) { CombineHandler(ref noteAdded, handler); }
	public static void RemoveNoteAddedHandler(NoteAddedHandler handler) { SubtractHandler(ref noteAdded, handler); }
	public static void AddNoteRemovedHandler(NoteRemovedHandler handler) { CombineHandler(ref noteRemoved, handler); }
	public static void RemoveNoteRemovedHandler(NoteRemovedHandler handler) { SubtractHandler(ref noteRemoved, handler); }
	public static void AddNoteChangedHandler(NoteChangedHandler handler) { CombineHandler(ref noteChanged, handler); }
	public static void RemoveNoteChangedHandler(NoteChangedHandler handler) { SubtractHandler(ref noteChanged, handler); }
	public static void AddMealAddedHandler(MealAddedHandler handler) { CombineHandler(ref mealAdded, handler); }
	public static void RemoveMealAddedHandler(MealAddedHandler handler) { SubtractHandler(ref mealAdded, handler); }
	public static void AddTotalsUpdatedHandler(TotalsUpdatedHandler handler) { CombineHandler(ref totalsUpdated, handler); }
	public static void RemoveTotalsUpdatedHandler(TotalsUpdatedHandler handler) { SubtractHandler(ref totalsUpdated, handler); }
	public static void AddFoodLoggedHandler(FoodLoggedHandler handler) { CombineHandler(ref foodLogged, handler); }
	public static void RemoveFoodLoggedHandler(FoodLoggedHandler handler) { SubtractHandler(ref foodLogged, handler); }
	public static void AddDayChangedHandler(DayChangedHandler handler) { CombineHandler(ref dayChanged, handler); }
	public static void RemoveDayChangedHandler(DayChangedHandler handler) { SubtractHandler(ref dayChanged, handler); }
	public static void AddValidatingHandler(ActionHandler handler) { CombineHandler(ref validating, handler); }
	public static void RemoveValidatingHandler(ActionHandler handler) { SubtractHandler(ref validating, handler); }
	public static void AddValidatedHandler(ActionHandler handler) { CombineHandler(ref validated, handler); }
	public static void RemoveValidatedHandler(ActionHandler handler) { SubtractHandler(ref validated, handler); }
	public static void AddExportingHandler(ActionHandler handler) { CombineHandler(ref exporting, handler); }
	public static void RemoveExportingHandler(ActionHandler handler) { SubtractHandler(ref exporting, handler); }
	public static void AddImportingHandler(ActionHandler handler) { CombineHandler(ref importing, handler); }
	public static void RemoveImportingHandler(ActionHandler handler) { SubtractHandler(ref importing, handler); }
	public static void AddPrintingHandler(ActionHandler handler) { CombineHandler(ref printing, handler); }
	public static void RemovePrintingHandler(ActionHandler handler) { SubtractHandler(ref printing, handler); }
	public static void AddPrintedHandler(ActionHandler handler) { CombineHandler(ref printed, handler); }
	public static void RemovePrintedHandler(ActionHandler handler) { SubtractHandler(ref printed, handler); }

	public static void IgnoreStringPair(string first, string second)
	{
	}

	/// <summary>
	/// A second call does nothing, because logFile is already null.
	/// </summary>
	public static void CloseFile()
	{
		if (logFile != null)
		{
			logFile.Close();
			logFile = null;
			logFile_path = "";
		}
	}

	public static string GetCurrentFileName()
	{
		return currentFileName;
	}

	public static ArrayList GetPlugins()
	{
		return plugins;
	}

	public static DietDiary.MainFrame GetMainFrame()
	{
		return mainFrame;
	}

	/// <summary>
	/// When useSecondaryDocument is true, it returns secondaryDocument even if that field is null.
	/// </summary>
	public static DiaryDocument GetActiveDocument()
	{
		if (useSecondaryDocument) return secondaryDocument;
		return activeDocument;
	}

	/// <summary>
	/// Setting the first document when none is active raises nothing. So does passing the document
	/// that is already active. Passing null while a document is open raises Closing and leaves no
	/// active document, after which any raiser that calls MarkModified throws
	/// NullReferenceException.
	/// </summary>
	public static void SetActiveDocument(DiaryDocument document)
	{
		// The subscribers hear of the close while the closing document is still the active one.
		if (activeDocument != null && document != activeDocument) RaiseClosing();
		activeDocument = document;
	}

	public static DiaryProfile GetProfile()
	{
		return profile;
	}

	public static NameValueSetting GetSettings()
	{
		return settings;
	}

	public static RecentFileList GetFileHistory()
	{
		return fileHistory;
	}

	public static DateTime GetLastSaved()
	{
		return lastSaved;
	}

	public static void SetLastSaved(DateTime date)
	{
		lastSaved = date;
	}

	public static bool IsAlwaysEnabled()
	{
		return true;
	}

	public static CommandBus GetReminders()
	{
		return reminders;
	}

	public static WorkerThread GetPreferences()
	{
		return workerThread;
	}

	/// <summary>
	/// Subscribers run synchronously on the calling thread, in the order they were added. An
	/// exception from one of them propagates, and the remaining subscribers and any later
	/// MarkModified in the same raiser are skipped.
	/// </summary>
	public static void RaiseOpened()
	{
		if (opened != null) opened();
	}

	public static void RaiseClosing()
	{
		if (closing != null) closing();
	}

	public static void RaiseChanged(object sender, object value)
	{
		if (changed != null) changed(sender, value);
	}

	public static void RaiseValueChanged(ChangeKind kind, object oldValue, object newValue)
	{
		if (valueChanged != null) valueChanged(kind, oldValue, newValue);
	}

	public static void RaiseReset()
	{
		if (reset != null) reset();
	}

	/// <summary>
	/// From here on, the data-change raisers call MarkModified after their subscribers, so they
	/// require activeDocument to be non-null.
	/// </summary>
	public static void RaiseEntryAdded(FoodItem item)
	{
		if (entryAdded != null) entryAdded(item);
		MarkModified();
	}

	public static void RaiseEntryRemoved(FoodItem item)
	{
		if (entryRemoved != null) entryRemoved(item);
		MarkModified();
	}

	public static void RaiseEntryUpdated(FoodItem item, Hashtable changes)
	{
		if (entryUpdated != null) entryUpdated(item);
		MarkModified();
	}

	public static void RaisePageAdded(Serving serving)
	{
		if (pageAdded != null) pageAdded(serving);
		MarkModified();
	}

	public static void RaisePageRemoved(Serving serving)
	{
		if (pageRemoved != null) pageRemoved(serving);
		MarkModified();
	}

	/// <summary>
	/// After the subscribers run, UpdateMealsForServing can raise many MealAdded and totals
	/// notifications before this method's own MarkModified.
	/// </summary>
	public static void RaisePageChanged(Serving serving)
	{
		if (pageChanged != null) pageChanged(serving);
		UpdateMealsForServing(serving);
		MarkModified();
	}

	public static void RaiseSectionAdded(Account account)
	{
		if (sectionAdded != null) sectionAdded(account);
		MarkModified();
	}

	public static void RaiseSectionRemoved(Account account)
	{
		if (sectionRemoved != null) sectionRemoved(account);
		MarkModified();
	}

	public static void RaiseSectionChanged(Account account)
	{
		if (sectionChanged != null) sectionChanged(account);
		MarkModified();
	}

	public static void RaiseValidating()
	{
		if (validating != null) validating();
	}

	public static void RaiseValidated()
	{
		if (validated != null) validated();
	}

	public static void RaiseItemAdded(Account account, DayRecord day)
	{
		if (itemAdded != null) itemAdded(account, day);
		MarkModified();
	}

	public static void RaiseItemRemoved(Account account, DayRecord day)
	{
		if (itemRemoved != null) itemRemoved(account, day);
		MarkModified();
	}

	public static void RaiseItemChanged(Account account, DayRecord day)
	{
		if (itemChanged != null) itemChanged(account, day);
		MarkModified();
	}

	public static void RaiseExporting()
	{
		if (exporting != null) exporting();
		MarkModified();
	}

	public static void RaiseImporting()
	{
		if (importing != null) importing();
		MarkModified();
	}

	public static void RaisePrinting()
	{
		if (printing != null) printing();
		MarkModified();
	}

	public static void RaisePrinted()
	{
		if (printed != null) printed();
		MarkModified();
	}

	/// <summary>
	/// The order is the item-level notification, then summaryUpdated with the same account and day,
	/// then MarkModified; the two methods that follow keep the same order.
	/// </summary>
	public static void RaiseActivityAdded(Account account, DayRecord day, ActivityItem activity)
	{
		if (activityAdded != null) activityAdded(account, day, activity);
		if (summaryUpdated != null) summaryUpdated(account, day);
		MarkModified();
	}

	public static void RaiseActivityRemoved(Account account, DayRecord day, ActivityItem activity)
	{
		if (activityRemoved != null) activityRemoved(account, day, activity);
		if (summaryUpdated != null) summaryUpdated(account, day);
		MarkModified();
	}

	public static void RaiseActivityChanged(Account account, DayRecord day, ActivityItem activity, bool flag)
	{
		if (activityChanged != null) activityChanged(account, day, activity, flag);
		if (summaryUpdated != null) summaryUpdated(account, day);
		MarkModified();
	}

	/// <summary>
	/// Same order as the activity raisers, with goalAdded as the item-level notification.
	/// </summary>
	public static void RaiseGoalAdded(Account account, DayRecord day, ActivityEntry goal)
	{
		if (goalAdded != null) goalAdded(account, day, goal);
		if (summaryUpdated != null) summaryUpdated(account, day);
		MarkModified();
	}

	/// <summary>
	/// The note raisers follow the same order but fire totalsUpdated in place of summaryUpdated.
	/// </summary>
	public static void RaiseNoteAdded(Account account, DayRecord day, ItemSequence note)
	{
		if (noteAdded != null) noteAdded(account, day, note);
		if (totalsUpdated != null) totalsUpdated(account, day);
		MarkModified();
	}

	public static void RaiseNoteRemoved(Account account, DayRecord day, ItemSequence note)
	{
		if (noteRemoved != null) noteRemoved(account, day, note);
		if (totalsUpdated != null) totalsUpdated(account, day);
		MarkModified();
	}

	public static void RaiseNoteChanged(Account account, DayRecord day, ItemSequence note, bool flag)
	{
		if (noteChanged != null) noteChanged(account, day, note, flag);
		if (totalsUpdated != null) totalsUpdated(account, day);
		MarkModified();
	}

	/// <summary>
	/// UpdateMealsForServing and RecalculateFrom also call this for meals they have just
	/// recomputed, so MealAdded subscribers see updated meals as well as new ones.
	/// </summary>
	public static void RaiseMealAdded(Account account, DayRecord day, CellFormat meal)
	{
		if (mealAdded != null) mealAdded(account, day, meal);
		if (totalsUpdated != null) totalsUpdated(account, day);
		MarkModified();
	}

	/// <summary>
	/// Days are recomputed only when definition is the very object Definition.Preset01; this is a
	/// reference comparison, not an equality test. For example, logging it on day D of an account
	/// holding D-1, D and D+1 recomputes D and D+1 and leaves D-1 alone.
	/// </summary>
	public static void RaiseFoodLogged(Account account, DayRecord day, Definition definition)
	{
		if (foodLogged != null) foodLogged(account, day, definition);
		if (object.ReferenceEquals(definition, Definition.Preset01)) RecalculateFrom(account, day.GetDate());
		MarkModified();
	}

	public static void RaiseDayChanged(Account account, DayRecord day)
	{
		if (dayChanged != null) dayChanged(account, day);
		MarkModified();
	}

	/// <summary>
	/// This flags activeDocument rather than GetActiveDocument(), so a change made while the
	/// secondary document is selected still marks the primary one.
	/// </summary>
	private static void MarkModified()
	{
		activeDocument.SetModified(true);
	}

	/// <summary>
	/// Scans every day of every account in activeDocument. A meal matches when GetStyleId() equals
	/// serving.Quantity, and each match has its amount updated for that account and date and is
	/// reraised as MealAdded. A day is recalculated once, after its meals are scanned, and only if
	/// at least one meal matched. For example, two matching meals on a day give two MealAdded
	/// raises and one Recalculate.
	/// </summary>
	private static void UpdateMealsForServing(Serving serving)
	{
		foreach (Account account in activeDocument.GetAccounts())
		{
			foreach (DayRecord day in account.Entries())
			{
				bool flag = false;
				foreach (CellFormat meal in day.GetTransfers())
				{
					if (meal.GetStyleId() == serving.Quantity)
					{
						meal.UpdateAmount(account, day.GetDate());
						RaiseMealAdded(account, day, meal);
						flag = true;
					}
				}
				if (flag)
				{
					day.Recalculate();
				}
			}
		}
	}

	/// <summary>
	/// Utils.CompareDates(...) &gt;= 0 selects the days on or after date. Each selected day gets
	/// every meal updated and reraised, then one Recalculate, even when the day has no meals.
	/// Whether a day is selected does not depend on the order Entries() returns.
	/// </summary>
	private static void RecalculateFrom(Account account, DateTime date)
	{
		foreach (DayRecord day in account.Entries())
		{
			if (Utils.CompareDates(day.GetDate(), date) >= 0)
			{
				foreach (CellFormat meal in day.GetTransfers())
				{
					meal.UpdateAmount(account, day.GetDate());
					RaiseMealAdded(account, day, meal);
				}
				day.Recalculate();
			}
		}
	}

	/// <summary>
	/// Returns whatever ResourceManager.GetString gives, which is null for a key that is not found.
	/// resourceManager must already be set.
	/// </summary>
	public static string GetResourceText(string key)
	{
		string result = resourceManager.GetString(key);
		return result;
	}

	/// <summary>
	/// Returns true when the whole save sequence completes. If any step throws, it shows a message
	/// box and returns false.
	/// </summary>
	public static bool SaveToPath(string fileName, bool makeBackup)
	{
		CloseFile();
		bool flag = !makeBackup;
		if (!flag)
		{
			try
			{
				// The first backup drops the extension and appends "(old)" in the same folder,
				// overwriting any earlier copy. For example, C:\d\week.dbx is copied to
				// C:\d\week(old). Any copy error, such as a missing source file, is swallowed by
				// the empty catch and the save still goes ahead.
				string path = Path.GetFileNameWithoutExtension(GetActiveDocument().GetFilePath()) + "(old)";
				string backupPath = Path.Combine(Path.GetDirectoryName(GetActiveDocument().GetFilePath()), path);
				File.Copy(GetActiveDocument().GetFilePath(), backupPath, true);
				// A second, named backup is made only when GetFileVersion() returns something other than
				// "(Document)". For example, with a value X it writes "week(old X)" beside the
				// first copy.
				flag = !(GetActiveDocument().GetFileVersion() != "(Document)");
				if (!flag)
				{
					path = Path.GetFileNameWithoutExtension(GetActiveDocument().GetFilePath()) + "(old " + GetActiveDocument().GetFileVersion() + ")";
					backupPath = Path.Combine(Path.GetDirectoryName(GetActiveDocument().GetFilePath()), path);
					File.Copy(GetActiveDocument().GetFilePath(), backupPath, true);
				}
			}
			catch (System.Exception)
			{
			}
		}
		// Save runs under InvariantCulture, so culture-sensitive formatting during the write uses
		// invariant rules whatever the user's locale is. The finally block restores both the
		// cursor and the previous culture on success and on failure.
		mainFrame.Cursor = Cursors.WaitCursor;
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			// Save writes activeDocument while the path is set through GetActiveDocument(); these
			// are the same object unless useSecondaryDocument is true.
			activeDocument.Save(fileName, true);
			GetActiveDocument().SetFilePath(fileName);
			GetMainFrame().Text = "DietFacade - " + Path.GetFileName(activeDocument.GetFilePath());
			// Reopening, recording the recent file and writing the profile all sit inside the same
			// try. A failure there returns false and shows the message even though the document
			// has already been written.
			OpenFile(fileName);
			GetProfile().SetValue(ChangeKind.RecentFile, fileName);
			Utils.AddToRecentDocs(fileName);
			fileHistory.AddRecentFile(fileName);
			SaveProfileXml();
		}
		catch (System.Exception ex)
		{
			MessageBox.Show(mainFrame, "Couldn't open file " + fileName + ":\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			bool result = false;
			return result;
		}
		finally
		{
			mainFrame.Cursor = Cursors.Default;
			Thread.CurrentThread.CurrentCulture = currentCulture;
		}
		return true;
	}

	/// <summary>
	/// Returns true when the caller may go on: no document is open, the document is unmodified, the
	/// user answered No, or the save succeeded. Returns false on Cancel, on a dismissed save dialog
	/// or on a failed save. Answering No leaves the changes unsaved.
	/// </summary>
	public static bool ConfirmSaveChanges()
	{
		// CurrentView.CommitPendingEdits() is called before the modified flag is read, and only when a document is
		// open.
		if (activeDocument != null) GetMainFrame().CurrentView.CommitPendingEdits();
		bool flag = activeDocument != null && activeDocument.IsModified();
		if (flag)
		{
			FileInfo fileInfo = new FileInfo(activeDocument.GetFilePath());
			DialogResult dialogResult = MessageBox.Show(mainFrame, "Save file before close the file " + fileInfo.Name, "Error", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
			flag = !(dialogResult == DialogResult.Cancel);
			bool result;
			if (!flag)
			{
				result = false;
				return result;
			}
			flag = !(dialogResult == DialogResult.Yes);
			if (!flag)
			{
				// When IsNew() is true the user picks a target and no backup is made. Otherwise the
				// document is saved over its own path, with backups.
				flag = !GetActiveDocument().IsNew();
				if (!flag)
				{
					// The dialog starts at the document's current path and requires the chosen
					// folder to exist. The chosen name is saved with makeBackup false.
					SaveFileDialog saveFileDialog = new SaveFileDialog();
					saveFileDialog.Filter = "Diet Documents (*.dbx)|*.dbx|All Files (*.*)|*.*";
					saveFileDialog.CheckPathExists = true;
					saveFileDialog.FileName = GetActiveDocument().GetFilePath();
					flag = !(saveFileDialog.ShowDialog() == DialogResult.OK);
					if (!flag)
					{
						result = SaveToPath(saveFileDialog.FileName, false);
						return result;
					}
					result = false;
					return result;
				}
				else
				{
					result = SaveToPath(activeDocument.GetFilePath(), true);
					return result;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// CreateDirectory does nothing if the folder already exists. FileMode.Create then replaces any
	/// earlier report with an XML declaration, a comment and whatever profile.WriteXml writes,
	/// indented one space per level. SaveToPath and ExitApplication both call this.
	/// </summary>
	public static void SaveProfileXml()
	{
		Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\tortetor_announcements");
		FileStream fileStream = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\tortetor_announcements\\tortetor_report.xml", FileMode.Create);
		XmlTextWriter xmlTextWriter = new XmlTextWriter(fileStream, System.Text.Encoding.UTF8);
		xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
		xmlTextWriter.Indentation = 1;
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteComment("Tortetor announcements");
		profile.WriteXml(xmlTextWriter);
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
		xmlTextWriter.Close();
		fileStream.Close();
	}

	/// <summary>
	/// Queries the plugins in list order and returns the first non-null GetSelectedItem(); plugins
	/// after that one are not asked. It returns null when the list is empty or every plugin returns
	/// null.
	/// </summary>
	public static object FindPluginValue()
	{
		object result = null;
		foreach (IActionSource plugin in plugins)
		{
			result = plugin.GetSelectedItem();
			if (result != null)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Created on the first call, and its templates are loaded only then. Later calls return the
	/// same instance.
	/// </summary>
	public static HelpManager GetHelpManager()
	{
		if (helpManager == null)
		{
			helpManager = new HelpManager();
			helpManager.LoadTemplates("org.tortetor.announcements");
		}
		return helpManager;
	}

	/// <summary>
	/// The profile is written before Application.Exit. If SaveProfileXml throws, Exit is never
	/// reached.
	/// </summary>
	public static void ExitApplication()
	{
		SaveProfileXml();
		Application.Exit();
	}
}
