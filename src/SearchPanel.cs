/*
 * A user control that searches a product tree and adds the chosen servings. Typing in the search
 * box either filters the tree through FindAndSelect or, when the box is empty, refills it with
 * frequent items. The add button, the Enter key, a double-click and the context-menu Add action
 * all end in OnAddClick. OnAddClick gathers the selected group-1 servings and prompts for each one
 * in turn. The constructor builds the controls, then wires the tree and subscribes to
 * DiaryDocumentManager events, and Dispose removes those subscriptions.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class SearchPanel : UserControl, IActionHandler, IActionSource
{
	/// <summary>
	/// The state of the skip-non-matching checkbox is saved here each time it changes.
	/// </summary>
	private ConfigHost config;
    private Label searchLabel;
    private TextBox searchTextBox;
    private ScrollablePanel productsPanel;
    private ItemTreeView productTree;
    private FolderItem currentFolder;
    private Button addButton;
    private CheckBox skipNonMatchingCheckBox;
    private ToolTip toolTip;
    private Label filterLabel;
    private IContainer components;

	/// <summary>
	/// InitializeTree must run after InitializeComponent, because it uses productsPanel and
	/// searchTextBox, which are created there.
	/// </summary>
	public SearchPanel( ConfigHost f )
	{
		config = f;
		InitializeComponent();
		InitializeTree();
	}

    protected override void Dispose( bool disposing )
	{
        if( disposing )
        {
            if( components != null )
                components.Dispose();
            // These remove the handlers added in InitializeTree, so the manager stops calling into
            // this control once it is disposed.
            DiaryDocumentManager.RemovePageRemovedHandler(new NodeChangedHandler(OnPageRemoved));
            DiaryDocumentManager.RemoveRefreshedHandler(new ActionHandler(ResetFilter));
        }
        base.Dispose( disposing );
    }

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.searchLabel = new System.Windows.Forms.Label();
		this.searchTextBox = new System.Windows.Forms.TextBox();
		this.productsPanel = new ScrollablePanel();
		this.addButton = new System.Windows.Forms.Button();
		this.skipNonMatchingCheckBox = new System.Windows.Forms.CheckBox();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.filterLabel = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// searchLabel
		// 
		this.searchLabel.AutoSize = true;
		this.searchLabel.Location = new System.Drawing.Point(0, 5);
		this.searchLabel.Name = "bis";
		this.searchLabel.Size = new System.Drawing.Size(48, 16);
		this.searchLabel.TabIndex = 0;
		this.searchLabel.Text = "Szukaj:";
        // 
        // searchTextBox
        // 
        this.searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
        this.searchTextBox.BackColor = System.Drawing.Color.White;
        this.searchTextBox.Location = new System.Drawing.Point(0, 20);
        this.searchTextBox.Name = "bit";
        this.searchTextBox.Size = new System.Drawing.Size(264, 20);
        this.searchTextBox.TabIndex = 1;
        this.searchTextBox.Text = "";
		// 
		// productsPanel
		// 
        this.productsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.productsPanel.BackColor = System.Drawing.Color.White;
        this.productsPanel.SetBorder(null);
		this.productsPanel.Location = new System.Drawing.Point(0, 64);
		this.productsPanel.Name = "biu";
		this.productsPanel.Size = new System.Drawing.Size(264, 384);
		this.productsPanel.TabIndex = 3;
		this.productsPanel.TabStop = false;
		this.productsPanel.Text = "Produkty";
        // 
        // addButton
        // 
        this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.addButton.Location = new System.Drawing.Point(223, 450);
        this.addButton.Name = "bix";
        this.addButton.Size = new System.Drawing.Size(41, 24);
        this.addButton.TabIndex = 4;
        this.addButton.TabStop = false;
        this.addButton.Text = "Dalej";
        this.toolTip.SetToolTip(this.addButton, "Dalej");
        this.addButton.Click += new System.EventHandler(OnAddClick);
        // 
        // skipNonMatchingCheckBox
        // 
        this.skipNonMatchingCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.skipNonMatchingCheckBox.BackColor = System.Drawing.Color.White;
        this.skipNonMatchingCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.skipNonMatchingCheckBox.Location = new System.Drawing.Point(0, 454);
        this.skipNonMatchingCheckBox.Name = "biy";
        this.skipNonMatchingCheckBox.Size = new System.Drawing.Size(143, 16);
        this.skipNonMatchingCheckBox.TabIndex = 9;
        this.skipNonMatchingCheckBox.TabStop = false;
        this.skipNonMatchingCheckBox.Text = "Pomiń niepasujące";
        this.toolTip.SetToolTip(this.skipNonMatchingCheckBox, "Pomiń produkty, które nie pasują do określonego kryterium wyszukania");
        this.skipNonMatchingCheckBox.CheckedChanged += new System.EventHandler(OnSkipNonMatchingChanged);
        // 
        // filterLabel
        // 
        this.filterLabel.AutoSize = true;
        this.filterLabel.Location = new System.Drawing.Point(0, 46);
        this.filterLabel.Name = "bja";
        this.filterLabel.Size = new System.Drawing.Size(54, 16);
        this.filterLabel.TabIndex = 11;
        this.filterLabel.Text = "Wszystkie";
        // 
        // SearchPanel
        // 
        this.Controls.Add(this.filterLabel);
        this.Controls.Add(this.addButton);
        this.Controls.Add(this.productsPanel);
        this.Controls.Add(this.searchTextBox);
        this.Controls.Add(this.searchLabel);
        this.Controls.Add(this.skipNonMatchingCheckBox);
        this.Name = "fw";
        this.Size = new System.Drawing.Size(264, 476);
		this.ResumeLayout(false);

	}

	private void InitializeTree()
	{
        productTree = new ItemTreeView();
        productTree.SetMultiSelect(true);
        productTree.TabStop = false;
        // The panel holds the tree and also acts as its scroller, so the two are linked both ways.
        productsPanel.SetContent(productTree,null,null);
        productTree.SetScroller(productsPanel);
        productTree.IncludeTopItem(true);
        productTree.BackColor = System.Drawing.Color.White;

		OutlineDecorator produktDietyObszarSortNazwa = new OutlineDecorator();
		productsPanel.SetBorder(produktDietyObszarSortNazwa);
        productTree.AddSelectionChanged2(new EventHandler(OnTreeSelectionChanged));
		productTree.DoubleClick += new EventHandler(OnTreeDoubleClick);
		productTree.MouseUp += new MouseEventHandler(OnTreeMouseUp);
		searchTextBox.KeyDown += new KeyEventHandler(OnSearchKeyDown);
        searchTextBox.TextChanged += new EventHandler(OnSearchTextChanged);

        DiaryDocumentManager.AddPageRemovedHandler(new NodeChangedHandler(OnPageRemoved));
        DiaryDocumentManager.AddRefreshedHandler(new ActionHandler(ResetFilter));
	}

	private void ResetFilter()
	{
        // After the tree is refilled, the add button is enabled only if at least one item is
        // listed.
        productTree.PopulateFrequent( null, null );
        if (productTree.GetItemAccessor().Count() > 0)
            addButton.Enabled = true;
        else 
            addButton.Enabled = false;
		filterLabel.Text = "Wszystkie";
	}

	private void OnPageRemoved( Serving e )
	{
        // This reruns the current search, so the tree reflects the removed page while the search
        // text stays the same.
        OnSearchTextChanged( this, EventArgs.Empty );
	}

	public void Confirm()
	{
	}

	// Accessors

    public FolderItem GetCurrentFolder()
    {
        return currentFolder;
    }

    /// <summary>
    /// The folder set here is passed to every PromptNewItem call. It stays null until this is
    /// called.
    /// </summary>
    public void SetCurrentFolder( FolderItem g )
	{
        currentFolder = g;
	}

	// Event Handlers

	// Produkty

	private void OnTreeSelectionChanged( object s, EventArgs e )
	{
		productsPanel.ScrollIntoView( new Rectangle( 0, 0, 0, 0 ) );
        addButton.Enabled = true;
	}

	
	private void OnTreeDoubleClick( object s, EventArgs e )
	{
		OnAddClick( this, EventArgs.Empty );
	}

	private void OnTreeMouseUp( object s, MouseEventArgs e)
	{
        if (e.Button == MouseButtons.Right)
        {
			ItemListControl.ListItem t = productTree.GetCurrentItem();
			if( t != null )
			{
				ActionContextMenu u = new ActionContextMenu();
				u.MenuItems.Add( MenuFactory.CreateMenuItem( ActionId.Add, this, null ) );

				// Only group-1 items carry a Serving. Edit and Delete are offered only when that
				// serving's Quantity differs from DiaryDocumentManager.MinimumWidth.
				if( t.GetGroup() == 1 )
				{
					Serving serving = (Serving)t.GetData();
					if( serving.Quantity != DiaryDocumentManager.MinimumWidth )
					{
						u.MenuItems.Add( MenuFactory.CreateMenuItem( ActionId.Edit, this, null ) );
						u.MenuItems.Add( MenuFactory.CreateMenuItem( ActionId.Delete, this, null ) );
					}
				}

				u.Show( productTree, new Point( e.X, e.Y ) );
			}
        }
        else
        {
            // Any button other than the right one sends focus back to the search box, so typing
            // goes on refining the search.
            searchTextBox.Focus();
        }
    }

	// Nazwa Filter

	private void OnSearchTextChanged( object s, EventArgs e )
	{
        if (searchTextBox.Text.Length > 0)
        {
            productTree.FindAndSelect(searchTextBox.Text, this);
            filterLabel.Text = "Zawierający wyrazy „" + searchTextBox.Text + "”";
        }
        else
        {
            productTree.PopulateFrequent(null, null);
            filterLabel.Text = "Wszystkie";
        }
    }

    private void OnSearchKeyDown( object s, KeyEventArgs e )
    {
		// Every key first goes to the tree for navigation. Up and Down are then marked handled, so
		// the text box does not act on them as well.
		productTree.HandleNavigationKey( e.KeyCode, e.Shift, e.Control );
		switch( e.KeyCode )
        {
            case Keys.Enter:
                OnAddClick(this, EventArgs.Empty);
                break;
            case Keys.Down:
            case Keys.Up:
                e.Handled = true;
                break;
            case Keys.Right:
                break;
        }
    }

    private void OnAddClick( object s, EventArgs e )
    {
        // Selections are collected first, so that all walking of the tree is finished before any
        // prompt runs.
        ArrayList dm = new ArrayList();
        
        foreach( ItemListControl.ListItem dr in productTree.GetItemAccessor() )
        {
			if( dr.IsSelected() && dr.GetGroup() == 1 )
			{
				Serving dx = (Serving)dr.GetData();
				dm.Add( dx );
			}
		}

		foreach( Serving at in dm )
        {
			String a = at.Label;
			// The Unspecified serving takes the typed text as its label. For example, with "oats"
			// typed, the prompt shows "oats".
			if (at == Serving.Unspecified)
				a = searchTextBox.Text;
			// A false result stops the loop. With three items selected and a false answer on the
			// second, the third is never prompted.
			bool b = productTree.PromptNewItem( a, at, currentFolder, skipNonMatchingCheckBox.Checked, searchTextBox.Text );
            if( !b )
                break;
        }
    }

	public void SetIncludeChecked( bool g )
	{
		// CheckedChanged fires only when the value actually changes, so the config is written only
		// on a real change.
		skipNonMatchingCheckBox.Checked = g;
	}

    private void OnSkipNonMatchingChanged( object s, EventArgs e )
    {
        config.SetAddToExistingMeal( skipNonMatchingCheckBox.Checked );
    }

	/// <summary>
	/// Context-menu items are created with this panel as their handler, so their actions arrive
	/// here.
	/// </summary>
	public void DoAction( object s, ActionId a, object b )
	{
		switch( a )
		{
			case ActionId.Add:
				OnAddClick( this, EventArgs.Empty );
				break;
			case ActionId.Edit:
				productTree.EditSelectedItem();
				break;
			case ActionId.Delete:
				productTree.FindSelectedItem();
				break;
		}
	}

	/// <summary>
	/// Every action is reported as enabled, whatever the current selection.
	/// </summary>
	public bool IsActionEnabled( object s, ActionId a, object b )
	{
		return true;
	}

	public bool IsActionChecked( object s, ActionId a, object b )
	{
		return false;
	}

	public Object GetSelectedItem()
	{
		Serving gba = null;
		// The result is null unless this control holds focus and the current item is a group-1
		// serving.
		if( this.ContainsFocus && ( productTree.GetCurrentItem() != null ) )
		{
			if( productTree.GetCurrentItem().GetGroup() == 1 )
				gba = (Serving)productTree.GetCurrentItem().GetData();
		}
		return gba;
	}
}
