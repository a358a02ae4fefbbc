/// <summary>
/// The notices that DiaryDocumentManager sends to its subscribers.
/// </summary>
public delegate void ActionHandler();

/// <summary>
/// Both arguments arrive as object, so a subscriber must cast value to whatever type the sender
/// passes.
/// </summary>
public delegate void ChangedHandler(object sender, object value);

/// <summary>
/// Carries the ChangeKind key whose value went from oldValue to newValue. Both values are boxed,
/// and the key's ValueType() names the type that the key holds.
/// </summary>
public delegate void ValueChangedHandler(ChangeKind kind, object oldValue, object newValue);

/// <summary>
/// The three entry notices each receive only the FoodItem concerned.
/// </summary>
public delegate void EntryAddedHandler(FoodItem item);
public delegate void EntryRemovedHandler(FoodItem item);
public delegate void EntryUpdatedHandler(FoodItem item);

/// <summary>
/// The three serving notices each receive only the Serving concerned.
/// </summary>
public delegate void PageAddedHandler(Serving serving);
public delegate void NodeChangedHandler(Serving serving);
public delegate void PageChangedHandler(Serving serving);

public delegate void SectionAddedHandler(Account account);
public delegate void SectionRemovedHandler(Account account);
public delegate void SectionChangedHandler(Account account);

/// <summary>
/// These six share one shape: the Account and the DayRecord involved, so a subscriber can tell
/// which account's day to refresh.
/// </summary>
public delegate void ItemAddedHandler(Account account, DayRecord day);
public delegate void ItemRemovedHandler(Account account, DayRecord day);
public delegate void ItemChangedHandler2(Account account, DayRecord day);
public delegate void DataChangedHandler(Account account, DayRecord day);
public delegate void TotalsUpdatedHandler(Account account, DayRecord day);
public delegate void DayChangedHandler(Account account, DayRecord day);

/// <summary>
/// The activity, goal, note, meal and food notices add the affected object after the account and
/// day pair.
/// </summary>
public delegate void ActivityAddedHandler(Account account, DayRecord day, ActivityItem activity);
public delegate void ActivityRemovedHandler(Account account, DayRecord day, ActivityItem activity);
/// <summary>
/// Unlike ActivityAddedHandler and ActivityRemovedHandler, this notice also passes the adding flag.
/// </summary>
public delegate void ActivityChangedHandler(Account account, DayRecord day, ActivityItem activity, bool adding);

public delegate void GoalAddedHandler(Account account, DayRecord day, ActivityEntry goal);

public delegate void NoteAddedHandler(Account account, DayRecord day, ItemSequence note);
public delegate void NoteRemovedHandler(Account account, DayRecord day, ItemSequence note);
/// <summary>
/// Like ActivityChangedHandler, this notice passes one extra bool, flag.
/// </summary>
public delegate void NoteChangedHandler(Account account, DayRecord day, ItemSequence note, bool flag);

public delegate void MealAddedHandler(Account account, DayRecord day, CellFormat meal);

public delegate void FoodLoggedHandler(Account account, DayRecord day, Definition definition);
