using System;
using System.Collections;
using System.IO;
using System.Xml;

/// <summary>
/// A diary: its persons with their days, the food and exercise catalogues with their usage
/// counts, the meal categories, food menus, exercise routines and chart definitions, and the
/// state of the file it is kept in. Read and written as one XML file.
/// </summary>
public sealed class DiaryDocument
{
	private AccountList accounts;
	private Account currentAccount;
	private DateTime currentDate;
	private NamedItemCollection foods;
	private ItemUsageCounter foodUsage;
	private ItemIndex exercises;
	private UsageTable exerciseUsage;
	private ArrayList categories;
	private KeyedItemList menus;
	private RoutineCollection routines;
	private NamedItemCollection2 objectives;
	private string filePath;
	private bool isNew;
	private bool isModified;
	private DateTime lastSaved;
	private IntervalOption autoSaveInterval;
	private int currentViewIndex;
	private string fileVersion;

	/// <summary>
	/// A new, unsaved diary with one person, the four meal categories and the built-in measurements
	/// only (the previous diary's own ones are dropped from the shared registry).
	/// </summary>
	public DiaryDocument()
	{
		accounts = new AccountList();
		currentDate = DateTime.Today;
		foods = new NamedItemCollection();
		foods.BuildIndex();
		foodUsage = new ItemUsageCounter();
		exercises = new ItemIndex();
		exercises.BuildSortedIndex();
		exerciseUsage = new UsageTable();
		categories = new ArrayList();
		categories.Add(new EntryCategory(Resources2.ResolveString(475946901), Resources2.ResolveString(475946901), 0));
		categories.Add(new EntryCategory(Resources2.ResolveString(475946885), Resources2.ResolveString(475946885), 1));
		categories.Add(new EntryCategory(Resources2.ResolveString(475946929), Resources2.ResolveString(475946929), 2));
		categories.Add(new EntryCategory(Resources2.ResolveString(475946940), Resources2.ResolveString(475946940), 3));
		menus = new KeyedItemList();
		routines = new RoutineCollection();
		objectives = new NamedItemCollection2();
		Definition.RemoveHidden();
		filePath = "Diary.dbx";
		isNew = true;
		isModified = false;
		lastSaved = DateTime.Now;
		autoSaveInterval = IntervalOption.Every10Minutes;
		currentViewIndex = 1;
		fileVersion = "(Document)";
		currentAccount = new Account();
		accounts.Add(currentAccount);
	}

	public AccountList GetAccounts() { return accounts; }
	public Account GetCurrentAccount() { return currentAccount; }
	public void SetCurrentAccount(Account value) { currentAccount = value; DiaryDocumentManager.RaiseOpened(); }
	public DateTime GetCurrentDate() { return currentDate; }
	public void SetDate(DateTime value) { currentDate = value; DiaryDocumentManager.RaiseClosing(); }
	public NamedItemCollection GetFoodItems() { return foods; }
	public ItemUsageCounter GetUsageCounter() { return foodUsage; }
	public ItemIndex GetExercises() { return exercises; }
	public UsageTable GetExerciseUsage() { return exerciseUsage; }
	public IList GetCategories() { return categories; }
	public KeyedItemList GetItemGroups() { return menus; }
	public RoutineCollection GetRoutines() { return routines; }
	public NamedItemCollection2 GetObjectives() { return objectives; }
	public string GetFilePath() { return filePath; }
	public void SetFilePath(string value) { filePath = value; }
	public bool IsNew() { return isNew; }
	public bool IsModified() { return isModified; }
	public void SetModified(bool value) { isModified = value; }
	public DateTime GetLastSaved() { return lastSaved; }
	public IntervalOption GetAutoSaveInterval() { return autoSaveInterval; }
	public void SetAutoSaveInterval(IntervalOption value) { autoSaveInterval = value; }
	public int GetCurrentViewIndex() { return currentViewIndex; }
	public void SetCurrentViewIndex(int value) { currentViewIndex = value; }

	/// <summary>
	/// "(Document)" for a diary in this program's format; any other value names the format the
	/// file was read in, and the save then keeps a named copy of it.
	/// </summary>
	public string GetFileVersion() { return fileVersion; }

	/// <summary>
	/// New foods and exercises are flagged as the user's own.
	/// </summary>
	public bool GetFoodSelected() { return true; }
	public bool GetServingSelected() { return true; }

	/// <summary>
	/// The next free food id: one above the highest in the catalogue.
	/// </summary>
	public int GetNewFoodId()
	{
		int id = DiaryDocumentManager.MinimumWidth;
		foreach (FoodItem food in foods)
			id = Math.Max(id, food.GetId());
		return id + 1;
	}

	public int GetNewExerciseId()
	{
		int id = DiaryDocumentManager.MinimumWidth;
		foreach (Serving serving in exercises)
			id = Math.Max(id, serving.Quantity);
		return id + 1;
	}

	/// <summary>
	/// Writes the whole diary to path. With markSaved the diary then counts as saved there.
	/// </summary>
	public void Save(string path, bool markSaved)
	{
		XmlTextWriter writer = new XmlTextWriter(path, System.Text.Encoding.UTF8);
		try
		{
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			writer.WriteStartElement("Diary");
			writer.WriteElementString("Date", currentDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteElementString("View", currentViewIndex.ToString());
			writer.WriteElementString("AutoSave", autoSaveInterval.GetKey());
			writer.WriteStartElement("Definitions");
			Definition.WriteXml(this, writer);
			writer.WriteEndElement();
			writer.WriteStartElement("Foods");
			foreach (FoodItem food in foods)
				food.WriteXml(this, writer);
			writer.WriteEndElement();
			writer.WriteStartElement("Exercises");
			foreach (Serving serving in exercises)
				serving.WriteXml(this, writer);
			writer.WriteEndElement();
			writer.WriteStartElement("Menus");
			foreach (ItemGroup menu in menus)
				menu.WriteXml(this, writer);
			writer.WriteEndElement();
			writer.WriteStartElement("Routines");
			foreach (MealPlan routine in routines)
				routine.WriteXml(this, writer);
			writer.WriteEndElement();
			writer.WriteStartElement("Objectives");
			foreach (RecordBase objective in objectives)
				objective.WriteXml(writer);
			writer.WriteEndElement();
			foreach (Account account in accounts)
				account.WriteXml(this, writer);
			if (currentAccount != null)
				writer.WriteElementString("CurrentAccount", currentAccount.Name());
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
		finally
		{
			writer.Close();
		}
		if (markSaved)
		{
			filePath = path;
			isNew = false;
			isModified = false;
			lastSaved = DateTime.Now;
		}
	}

	/// <summary>
	/// Replaces this diary's content with the file's. The catalogues are read before the persons,
	/// whose days refer to them; the diary should be the active one, as the entries look their
	/// foods up there.
	/// </summary>
	public void Load(string path)
	{
		accounts.Clear();
		objectives.Clear();
		currentAccount = null;
		string current = null;
		XmlTextReader reader = new XmlTextReader(path);
		try
		{
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
					continue;
				switch (reader.Name)
				{
					case "Date": currentDate = DateTime.ParseExact(reader.ReadString(), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture); break;
					case "View": currentViewIndex = int.Parse(reader.ReadString()); break;
					case "AutoSave": autoSaveInterval = IntervalOption.FindByName(reader.ReadString()); break;
					case "Definitions": Definition.ReadXml(this, reader); break;
					case "CurrentAccount": current = reader.ReadString(); break;
					case "Food":
						FoodItem food = new FoodItem();
						food.ReadXml(this, reader);
						foods.AddItem(food);
						break;
					case "Exercise":
						Serving serving = new Serving();
						serving.ReadXml(this, reader);
						exercises.AddItem(serving);
						break;
					case "AccountsSearch":
						ReportProfile table = new ReportProfile();
						table.ReadXml(reader);
						objectives.Add(table);
						break;
					case "IOPieChart":
					case "PieChart":
					case "MulRangeCmp":
						ProfileData chart = reader.Name == "IOPieChart" ? new AreaChartDefinition() : reader.Name == "PieChart" ? (ProfileData)new LineChartDefinition() : new BarChartDefinition();
						chart.ReadXml(reader);
						objectives.Add(chart);
						break;
					case "CompareRanges":
						ComparisonChartDefinition comparison = new ComparisonChartDefinition();
						comparison.ReadXml(reader);
						objectives.Add(comparison);
						break;
					case "Account":
						Account account = new Account();
						account.ReadXml(this, reader);
						accounts.Add(account);
						break;
					default:
						if (reader.Name == Resources2.ResolveString(475946469))
						{
							ItemGroup menu = new ItemGroup();
							menu.ReadXml(this, reader);
							menus.AddItem(menu);
						}
						else if (reader.Name == Resources2.ResolveString(475936341))
						{
							ReportSettings schedule = new ReportSettings();
							schedule.ReadXml(reader);
							objectives.Add(schedule);
						}
						else if (reader.Name == Resources2.ResolveString(475926397))
						{
							Profile timeline = new Profile();
							timeline.ReadXml(reader);
							objectives.Add(timeline);
						}
						else if (reader.Name == TextMessages.XmlFooterNf)
						{
							MealPlan routine = new MealPlan();
							routine.ReadXml(this, reader);
							routines.Add(routine);
						}
						break;
				}
			}
		}
		finally
		{
			reader.Close();
		}
		if (current != null)
			currentAccount = accounts.GetByName(current);
		if (currentAccount == null && accounts.Count() > 0)
			currentAccount = accounts.ItemAt(0);
		filePath = path;
		isNew = false;
		isModified = false;
		lastSaved = DateTime.Now;
	}
}
