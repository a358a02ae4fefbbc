/*
 * Lists foods in a scrollable list, filters it as the user types, and passes selected entries to
 * AddFood together with the current batch sink. The constructor stores the config panel and builds
 * the designer controls, and InitializeList then hosts the list in the scrollable panel and wires
 * its handlers. Text changes call ShowFoodMatches or ShowFoods. Return, double-click, the Add
 * button and the Add action all go through OnAddClick. Document refresh and entry removal events
 * from DiaryDocumentManager rebuild the list, and the option checkbox sets the config panel
 * read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

	public sealed partial class SearchBox : UserControl, IActionHandler, IActionSource
	{
		private ConfigTabPanel _configPanel;
		private FoodListControl clObjectsList;
		/// <summary>
		/// Stays null until SetSelection is called, and OnAddClick passes it to AddFood as it is.
		/// </summary>
		private BatchSink _batchSink;

		public SearchBox(ConfigTabPanel configPanel)
		{
      _configPanel = configPanel;

      // InitializeComponent must run first, because InitializeList uses paListPanel, teSearchText
      // and buAddButton, which it creates.
      InitializeComponent();
      InitializeList();
		}

		/// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
        DiaryDocumentManager.RemoveEntryRemovedHandler(new EntryRemovedHandler(OnEntryRemoved));
        DiaryDocumentManager.RemoveRefreshedHandler(new ActionHandler(OnDocumentRefreshed));
      }

      base.Dispose(disposing);
    }

    private void InitializeList()
    {
      clObjectsList = new FoodListControl();
      clObjectsList.SetMultiSelect(true);
      clObjectsList.TabStop = false;
      // Passing null strips sets the top strip's height and the left strip's width to zero, so the
      // list fills the panel.
      paListPanel.SetContent(clObjectsList, null, null);
      OutlineDecorator border = new OutlineDecorator();
      paListPanel.SetBorder(border);
      clObjectsList.SetScroller(paListPanel);
      clObjectsList.SetNewItemShown(true);
      clObjectsList.AddChanged(new EventHandler(OnListChanged));
      clObjectsList.DoubleClick += new EventHandler(OnListDoubleClick);
      clObjectsList.MouseUp += new MouseEventHandler(OnListMouseUp);
      teSearchText.KeyDown += new KeyEventHandler(OnSearchKeyDown);
      teSearchText.TextChanged += new EventHandler(OnSearchTextChanged);
      // The Add button starts disabled; OnListChanged and OnDocumentRefreshed enable it again.
      buAddButton.Enabled = false;
      // These handlers are registered with a static manager, and Dispose removes them.
      DiaryDocumentManager.AddEntryRemovedHandler(new EntryRemovedHandler(OnEntryRemoved));
      DiaryDocumentManager.AddRefreshedHandler(new ActionHandler(OnDocumentRefreshed));
    }

    private void OnDocumentRefreshed()
    {
      clObjectsList.ShowFoods(null, null);
      if (clObjectsList.GetItemAccessor().Count() > 0)
        buAddButton.Enabled = true;
      else
        buAddButton.Enabled = false;
      laSearchLabel.Text = Resources2.ResolveString(475924875);
    }

    private void OnEntryRemoved(FoodItem item)
    {
      // Reruns the current search text, so the list shows the same filter after an entry has been
      // removed.
      OnSearchTextChanged(this, EventArgs.Empty);
    }

    public BatchSink GetSelection()
    {
      return _batchSink;
    }

    public void SetSelection(BatchSink batchSink)
    {
      _batchSink = batchSink;
    }

    private void OnListChanged(object sender, EventArgs e)
    {
      // An empty rectangle at the origin scrolls to the top-left: if the view is at 120, rect.Top
      // 0 is less than 120, so the target becomes 0 and SetVScroll(0) is called.
      paListPanel.ScrollIntoView(new Rectangle(0, 0, 0, 0));
      buAddButton.Enabled = true;
    }

    private void OnListDoubleClick(object sender, EventArgs e)
    {
      OnAddClick(this, EventArgs.Empty);
    }

    private void OnListMouseUp(object sender, MouseEventArgs e)
    {
      // A right click opens a menu for the current item; any other button sends focus back to the
      // search text.
      if (e.Button == MouseButtons.Right)
      {
        ItemListControl.ListItem item = clObjectsList.GetCurrentItem();
        if (item != null)
        {
          ActionContextMenu menu = new ActionContextMenu();
          menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Add, this, null));
          // Add is always offered, but Edit and Find only for group 1 items whose id differs from
          // DiaryDocumentManager.MinimumWidth.
          if (item.GetGroup() == 1)
          {
            FoodItem food = (FoodItem)item.GetData();
            if (food.GetId() != DiaryDocumentManager.MinimumWidth)
            {
              menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Edit, this, null));
              menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Find, this, null));
            }
          }
          menu.Show(clObjectsList, new Point(e.X, e.Y));
        }
      }
      else
        teSearchText.Focus();
    }

    private void OnSearchTextChanged(object sender, EventArgs e)
    {
      // One character and longer text show the same matches and differ only in the prefix string
      // of the label.
      if (teSearchText.Text.Length == 1)
      {
        clObjectsList.ShowFoodMatches(teSearchText.Text, this);
        laSearchLabel.Text = Resources2.ResolveString(475923882) + teSearchText.Text + Resources2.ResolveString(475924599);
      }
      else if (teSearchText.Text.Length > 0)
      {
        clObjectsList.ShowFoodMatches(teSearchText.Text, this);
        laSearchLabel.Text = Resources2.ResolveString(475923523) + teSearchText.Text + Resources2.ResolveString(475924599);
      }
      else
      {
        clObjectsList.ShowFoods(null, null);
        laSearchLabel.Text = Resources2.ResolveString(475924875);
      }
    }

    private void OnSearchKeyDown(object sender, KeyEventArgs e)
    {
      // The key goes to the list first, so arrows move the list selection while focus stays in the
      // text box; marking Up and Down handled keeps the text box from acting on them.
      clObjectsList.HandleNavigationKey(e.KeyCode, e.Shift, e.Control);
      switch (e.KeyCode)
      {
        case Keys.Return:
          OnAddClick(this, EventArgs.Empty);
          break;
        case Keys.Up:
        case Keys.Down:
          e.Handled = true;
          break;
      }
    }

    private void OnAddClick(object sender, EventArgs e)
    {
      // Selected group 1 items are gathered before any AddFood call, so no adding happens while
      // the accessor's enumerator is open.
      ArrayList foods = new ArrayList();
      IEnumerator items = clObjectsList.GetItemAccessor().GetEnumerator();
      while (items.MoveNext())
      {
        ItemListControl.ListItem item = (ItemListControl.ListItem)items.Current;
        if (item.IsSelected() && item.GetGroup() == 1)
          foods.Add((FoodItem)item.GetData());
      }

      foreach (FoodItem food in foods)
      {
        string name = food.GetName();
        // The new-item entry takes its name from the search text.
        if (food == FoodItem.NewItem)
          name = teSearchText.Text;
        // Stops at the first AddFood that returns false, so later selections are not added.
        if (!clObjectsList.AddFood(name, food, _batchSink, chOptionCheck.Checked, teSearchText.Text))
          break;
      }
    }

    public void SetOptionChecked(bool value)
    {
      chOptionCheck.Checked = value;
    }

    private void OnOptionCheckedChanged(object sender, EventArgs e)
    {
      _configPanel.SetReadOnly(chOptionCheck.Checked);
    }

    public void DoAction(object sender, ActionId action, object context)
    {
      switch (action)
      {
        case ActionId.Add:
          OnAddClick(this, EventArgs.Empty);
          return;
        case ActionId.Edit:
          clObjectsList.EditSelected();
          return;
        case ActionId.Find:
          clObjectsList.FindSelected();
          return;
      }
    }

    public bool IsActionEnabled(object sender, ActionId action, object context)
    {
      return true;
    }

    public bool IsActionChecked(object sender, ActionId action, object context)
    {
      return false;
    }

    public object GetSelectedItem()
    {
      object result = null;
      // Returns the current item's data only while focus is inside this control and that item is
      // in group 1; otherwise it returns null.
      if (this.ContainsFocus && clObjectsList.GetCurrentItem() != null)
      {
        if (clObjectsList.GetCurrentItem().GetGroup() == 1)
          result = clObjectsList.GetCurrentItem().GetData();
      }
      return result;
    }
	}
