/*
 * Grid editor for a FoodItem's ingredient list, built on a column panel. BuildColumnHeaders sets
 * up the columns and header rows from the profile's project column list. AttachModel binds the
 * FoodItem, and RebuildRows turns its entries into list rows. The insert, remove and replace
 * overrides change the ingredients, apply the item to the active document, notify the grid and
 * then raise the status-changed event. Tab at the grid's last cell and Shift+Tab at its first move
 * focus to outside controls.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections;

public sealed class ItemsEditor : ColumnPanelBase
{
  /// <summary>
  /// Multicast handler list behind the status-changed event, changed only through the
  /// compare-and-swap loops below.
  /// </summary>
  private ChangeHandler _dele = null;
  

	private FoodItem _Main = null;

  // control to bring focus to when moving forward/backward
	private Control _ForwardCtrl = null;
	private Control _BackwardCtrl = null;


	public ItemsEditor() : base()
	{
    lookupBox.GetLookupList().SetOtherItemShown( false );
  }

  /// <summary>
  /// Combines the handler into a snapshot of _dele and stores the result only if _dele still holds
  /// that snapshot. If another thread changed it in between, the loop retries with the new value,
  /// so no addition is lost.
  /// </summary>
  public void AddStatusChanged( ChangeHandler funct ) {
		ChangeHandler oldHandler;
		ChangeHandler newHandler;
		do {
			oldHandler = _dele;
			ChangeHandler result = System.Delegate.Combine( oldHandler, funct ) as ChangeHandler;
			newHandler = System.Threading.Interlocked.CompareExchange<ChangeHandler>( ref _dele, result, oldHandler );
		} while( newHandler != oldHandler );
	}

	/// <summary>
	/// Same retry loop with Delegate.Remove. Removing a handler that was never added leaves the
	/// list unchanged.
	/// </summary>
	public void RemoveStatusChanged( ChangeHandler funct ) {
		ChangeHandler oldHandler;
		ChangeHandler newHandler;
		do {
			oldHandler = _dele;
			ChangeHandler result = System.Delegate.Remove( oldHandler, funct ) as ChangeHandler;
			newHandler = System.Threading.Interlocked.CompareExchange<ChangeHandler>( ref _dele, result, oldHandler );
		} while( newHandler != oldHandler );
	}

  /// <summary>
  /// Calls every subscribed handler in the order they were added.
  /// </summary>
  private void RaiseStatusChanged() {
    if( _dele != null )
      _dele();
  }

  // focus jump between header and tabular area
	public override void HandleNavigationKey( Keys key, bool shift, bool ctrl ) { 
		// Tab on the last sub-item of the last item moves focus to _ForwardCtrl (set by
		// SetFirstControl). Shift+Tab on the first sub-item of the first item moves it to
		// _BackwardCtrl (set by SetLastControl). Both fields start null and must be set before
		// these keys reach the grid's edges. If the drop-down is open, OpenDropDown is called
		// before focus moves.
		if( GetCurrentItem() != null && GetCurrentItem().GetIndex() == GetItemAccessor().Count() - 1 &&
          GetActiveSubItem() != null && GetActiveSubItem().GetIndex() == GetSubItemCount( GetCurrentItem().GetGroup() ) - 1 &&
          key == Keys.Tab && !shift ) {
      // jump to next control
      if( dropped && IsDropDownOpen() ) 
        OpenDropDown();
			_ForwardCtrl.Focus();
		} else {
			if( GetCurrentItem() != null && GetCurrentItem().GetIndex() == 0 &&
				  GetActiveSubItem() != null && GetActiveSubItem().GetIndex() == 0 &&
				  key == Keys.Tab && shift ) {
				// back to previous control
				if( dropped && IsDropDownOpen() ) 
					OpenDropDown();
				_BackwardCtrl.Focus();
			}	else {
        base.HandleNavigationKey( key, shift, ctrl );
			}
		}
	}

  public Control GetFirstControl() {
    return( _ForwardCtrl );
  }

  public void SetFirstControl( Control val ) {
    _ForwardCtrl = val;
  }

	public Control GetLastControl() {
    return( _BackwardCtrl );
  }

  public void SetLastControl( Control val ) {
    _BackwardCtrl = val;
  }

  // create columns according to the project column list
  public void BuildColumnHeaders() {
    // Only entries from index 3 on are looked up as metrics. The grid always gets three fixed
    // columns: an 18-pixel blank, a caption column filling the remaining width, and an 80-pixel
    // column, then one 80-pixel column per metric.
    DietDiary.Data.ConfigColumnList cfl = DiaryDocumentManager.GetProfile().GetColumnList( ChangeKind.ProjectColumns );
    ArrayList cl = new ArrayList();
    int ndx = 3;
    while( ndx < cfl.Count ) {
      Metric2 cc = (Metric2)Metric2.Metrics.FindByKey( cfl.GetId( ndx ) );
      cl.Add( cc );
      ndx++;
    }
    timeScale.GetColumns().Clear();
    // The usable width is the scroller's width minus its VerticalInset padding and one pixel, and
    // the second column takes what the fixed 18 and 80 leave. A width of 400 with 4 of inset gives
    // 395, and the second column gets 297.
    int tlt = scroller.Width - ( (BorderedControl)scroller ).GetPadding().VerticalInset() - 1;
    timeScale.GetColumns().AddColumn( 
      new ColumnModel.ColumnSpec( string.Empty, 18, false ) );
    ChartTitle bt = new ChartTitle( Resources2.ResolveString( 475923633 ) ); 
    bt.HorizontalAlign = ( Alignment.Near );
    timeScale.GetColumns().AddColumn( new ColumnModel.ColumnSpec( bt, 
      tlt - 18 - 80, true ) );

    timeScale.GetColumns().AddColumn( 
      new ColumnModel.ColumnSpec( 
      Resources2.ResolveString( 475923646 ), 80, true ) );

    foreach( Metric2 cc in cl ) {
      ColumnModel.ColumnSpec cm = new ColumnModel.ColumnSpec( 
        cc.GetDisplayName(), 80, true );
      cm.SetTag( cc );
      timeScale.GetColumns().AddColumn( cm );
    }

    // Row 0 holds one caption cell spanning all 3 + metric-count columns. Row 1 has a blank cell,
    // then sub-items 0 and 1 for the second and third columns, then sub-items 2 upward for the
    // metric headers. Rows 2 (115 pixels high) and 3 each have a three-column blank span and one
    // value cell per metric. Every metric cell is tagged with its Metric2.
    GetRows().Clear();
    TimelineGrid.Row rim = new TimelineGrid.Row( 0, 20 );
    rim.AddCell( 3 + cl.Count, 
      ChangeKind.Caption, (DropDownListControl.SubItem)null );
    GetRows().Add( rim );
    rim = new TimelineGrid.Row( 1, 20 );
    rim.AddCell( 1, ChangeKind.Plain, (DropDownListControl.SubItem)null );
    rim.AddCell( 1, ChangeKind.Plain, new DropDownListControl.SubItem(0) );
    rim.AddCell( 1, ChangeKind.Summary, new DropDownListControl.SubItem(1) );
    int adc = 3;
    foreach( Metric2 cc in cl ) {
      TimelineGrid.Cell rid = rim.AddCell( 1, 
        ChangeKind.ColumnHeader, new DropDownListControl.SubItem(adc-1));
      rid.SetTag( cc );
      adc++;
    }
    GetRows().Add( rim );
    rim = new TimelineGrid.Row( 2, 115 );
    rim.AddCell( 3, ChangeKind.Plain, (DropDownListControl.SubItem)null );
    foreach( Metric2 cc in cl ) {
      TimelineGrid.Cell rid = rim.AddCell( 1, 
        ChangeKind.ColumnValue, (DropDownListControl.SubItem)null );
      rid.SetTag( cc );
    }
    GetRows().Add( rim );
    rim = new TimelineGrid.Row( 3, 20 );
    rim.AddCell( 3, ChangeKind.Plain, (DropDownListControl.SubItem)null );
    foreach( Metric2 cc in cl ) {
      TimelineGrid.Cell rid = rim.AddCell( 1, 
        ChangeKind.ColumnValue, (DropDownListControl.SubItem)null );
      rid.SetTag( cc );
    }
    GetRows().Add( rim );
    ( (BorderedControl)this ).RefreshLayout();
  }

	public void AttachModel( FoodItem val ) {
    // Must be called before RebuildRows or any edit, because those dereference _Main.
    _Main = val;
		RebuildRows();
	}


  protected override void InsertItems( ActivityItem asp ) {
    // Walks the selected rows from last to first. If they are in ascending index order, changing a
    // later index first keeps the earlier indices valid.
    for( int ndx = asp.GetSelectedCount() - 1; ndx >= 0; ndx-- ) {
			SelectedRow op = asp.GetSelectedRow( ndx );
      _Main.GetIngredients().InsertItem( op.GetIndex(), op.GetEntry() );
    }
    // The changed item is applied to the active document before the grid and the subscribers are
    // told.
    _Main.Apply( DiaryDocumentManager.GetActiveDocument() );
    NotifyChanged( asp );
    RaiseStatusChanged();
  }

  protected override void RemoveItems( ActivityItem asp ) {
    // Removes in the same reverse order, so removing index 5 before index 2 keeps index 2 pointing
    // at the same entry.
    for( int ndx = asp.GetSelectedCount() - 1; ndx >= 0; ndx-- ) {
			SelectedRow op = asp.GetSelectedRow( ndx );
      _Main.GetIngredients().RemoveItemAt( op.GetIndex() );
    }
    _Main.Apply( DiaryDocumentManager.GetActiveDocument() );
    NotifyRemoved( asp );
    RaiseStatusChanged();
  }

	protected override void ApplyItemState( ActivityItem asp, bool val ) {
		// Compacts branches forward when val is true and reversed otherwise. Unlike the other
		// edits, it does not apply the item to the document or raise the status-changed event.
		if( val )
      _Main.GetIngredients().CompactBranches( asp );
    else
      _Main.GetIngredients().CompactBranchesReversed( asp );
    NotifyChanged( asp, val );
	}

  public override void ReplaceItem( ActivityEntry val, ActivityEntry op ) {
    // Copies op into the existing entry instead of swapping objects, so rows that already hold val
    // show the new contents.
    val.CopyFrom( op );
    _Main.Apply( DiaryDocumentManager.GetActiveDocument() );
    NotifyChanged( val );
    RaiseStatusChanged();
  }

  // load the model's entries into the list
	public override void RebuildRows() {
    ArrayList data = new ArrayList();
    // An item without an ingredient list gets an empty one, so the trailing blank entry can always
    // be added.
    if( _Main.GetIngredients() == null )
      _Main.SetIngredients( new ElementList() );
		ElementList elements = _Main.GetIngredients();
		// The model keeps one blank entry at its end, so the grid always has a row to type the next
		// ingredient into and to tab through; the food dialog saves without it.
		if( elements.Count() == 0 || !elements.GetItem( elements.Count() - 1 ).IsEmpty() )
      elements.AddItem( new ActivityEntry() );
    IEnumerator bg = elements.GetEnumerator();
    // Each entry becomes one list item wrapping an EntryRow built from the entry and its category.
    // The whole list then replaces the accessor's items in a single call.
    while( bg.MoveNext() ) {
      ActivityEntry vk = (ActivityEntry)bg.Current;
      ItemListControl.ListItem pci = new ItemListControl.ListItem (
        new ColumnPanelBase.EntryRow( vk,
        vk.GetCategory(), null, vk ), 1);
      data.Add( pci );
    }
    GetItemAccessor().SetItems( data );
	}
}
