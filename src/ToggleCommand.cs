/*
 * Two commands whose Execute applies a change and whose Refresh reverses it, each raising a change
 * notification through DiaryDocumentManager afterwards. ToggleCommand calls CompactBranches or
 * CompactBranchesReversed on a day's transactions, depending on the adding flag, and then
 * recalculates the day. RelocateCommand copies new data over an account and keeps a clone taken
 * beforehand so it can restore it.
 */
using System;

public sealed class ToggleCommand:RecordBase2
{
#pragma warning disable 1591
  public ToggleCommand (Account account, DayRecord day, ActivityItem activity, bool adding, Object oldValue, Object newValue)
#pragma warning restore 1591
  {
    DataSource=account;
    DocumentInfo=day;
    this.activity=activity;
    this.adding=adding;
    TertiaryValue=oldValue;
    PrimaryValue=newValue;
  }

  public override string Description
  {
    get { return Resources2.ResolveString (475932241); }
  }

  public override void Execute ()
  {
    // Refresh takes the opposite branch and passes !adding, so the two calls undo each other.
    if (adding)
      DocumentInfo.GetTransactions ().CompactBranches (activity);

    else
      DocumentInfo.GetTransactions ().CompactBranchesReversed (activity);

    DocumentInfo.Recalculate ();

    DiaryDocumentManager.RaiseActivityChanged (DataSource, DocumentInfo, activity, adding);
  }

  public override void Refresh ()
  {
    if (!adding)
      DocumentInfo.GetTransactions ().CompactBranches (activity);

    else
      DocumentInfo.GetTransactions ().CompactBranchesReversed (activity);

    DocumentInfo.Recalculate ();

    DiaryDocumentManager.RaiseActivityChanged (DataSource, DocumentInfo, activity, !adding);
  }

  private ActivityItem activity;
  private bool adding;
}

public sealed class RelocateCommand:CommandBase
{
  public RelocateCommand(Account target, Account changes)
  {
    this.target=target;
    this.changes=changes;
    // Snapshot taken before any change, so Refresh can restore it.
    original=target.Clone ();
  }

  public override string Description
  {
    get { return Resources2.ResolveString (475931982); }
  }

  public override void Execute ()
  {
    DiaryDocument document=DiaryDocumentManager.GetActiveDocument ();

    // When the name changes, the account is removed before its data changes and added back
    // afterwards; with the same name it stays in the collection.
    if (original.Name ()!=changes.Name ())
      document.GetAccounts ().Remove (target);

    target.CopyFrom (changes);

    if (original.Name ()!=changes.Name ())
      document.GetAccounts ().Add (target);

    DiaryDocumentManager.RaiseSectionChanged (target);
  }

  /// <summary>
  /// Gives the person back the data it had when the command was made.
  /// </summary>
  public override void Refresh ()
  {
    DiaryDocument document=DiaryDocumentManager.GetActiveDocument ();

    // Compares original against changes as Execute does, so the account is removed and re-added
    // only when Execute changed its name.
    if (original.Name ()!=changes.Name ())
      document.GetAccounts ().Remove (target);

    target.CopyFrom (original);

    if (original.Name ()!=changes.Name ())
      document.GetAccounts ().Add (target);

    DiaryDocumentManager.RaiseSectionChanged (target);
  }

  private Account target;
  private Account original;
  private Account changes;
}
