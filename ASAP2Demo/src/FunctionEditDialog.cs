/*
 * Lets the user create or edit an A2L function: its name, description and version, plus six
 * reference lists for defined and referenced characteristics, sub-functions, and input, local and
 * output measurements. The constructor builds the controls, loads them from the node through
 * FillControls and subscribes to application settings. The add buttons go through OnAddClick to
 * the shared SelectReferences. The context-menu delete removes the selected entries from whichever
 * list it was opened on. OK writes the fields and lists back into the node and saves it, while
 * Copy swaps in a node made from another function and reloads the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using bravelia.ASAP2;
using ASAP2Demo;
using ASAP2Demo.CreateAndEdit;
using ASAP2Demo.Properties;

internal sealed partial class FunctionEditDialog : CreateAndEditBaseDlg
{
	/// <summary>
	/// The node being edited. Copy replaces it, so a later OK writes into the node made from the
	/// copied function rather than the one passed to the constructor.
	/// </summary>
	private A2LFUNCTION function;
	private IContainer components;
	private AppBase.ExTextBox nameTextBox;
	private AppBase.ExTextBox descriptionTextBox;
	private SelectReferenceDlg.ItemListBox defCharacteristicListBox;
	private TableLayoutPanel tableLayoutPanel;
	private SelectReferenceDlg.ItemListBox refCharacteristicListBox;
	private SelectReferenceDlg.ItemListBox subFunctionListBox;
	private AppBase.ExTextBox versionTextBox;
	private Button addDefCharacteristicButton;
	private Button addRefCharacteristicButton;
	private Button addSubFunctionButton;
	private SelectReferenceDlg.ItemListBox outMeasurementListBox;
	private SelectReferenceDlg.ItemListBox locMeasurementListBox;
	private Button addInMeasurementButton;
	private Button addLocMeasurementButton;
	private Button addOutMeasurementButton;
	private SelectReferenceDlg.ItemListBox inMeasurementListBox;
	private CheckBox useDescriptionCheckBox;

	public FunctionEditDialog(A2LView view, A2LFUNCTION function)
		: base(view, function, (HashSet<string>)null)
	{
		InitializeComponent();
		// All six list boxes share this one context menu, so the delete handler has to find its
		// target list through the menu's SourceControl.
		contextMenu.Opening += CancelIfNoSelection;
		deleteMenuItem.Click += OnDeleteClick;
		// The name can be edited only for a new function; an existing one keeps the name it is
		// already stored under.
		nameTextBox.Enabled = isNewNode;
		this.function = function;
		Icon = Icon.FromHandle(Resources.FunctionFolder.GetHicon());
		// Must run after InitializeComponent has created the controls and after the field is
		// assigned, because it reads from the field.
		FillControls();
		Settings.Default.PropertyChanged += OnSettingsChanged;
	}

	private void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
	{
		// This is the same setting the description checkbox is bound to; repaint the lists so
		// items redraw under the new setting.
		if (e.PropertyName == StringTable.Get(-1570926536))
		{
			// All six reference lists are children of this panel, so this loop reaches each of
			// them; the other children are not list boxes and are skipped.
			foreach (object control in tableLayoutPanel.Controls)
			{
				ListBox listBox = control as ListBox;
				if (listBox != null)
					listBox.Refresh();
			}
		}
	}

	private void FillControls()
	{
		nameTextBox.Text = function.Name;
		descriptionTextBox.Text = function.Description;
		versionTextBox.Text = function.Version;
		FillReferenceList<A2LDEF_CHARACTERISTIC>(defCharacteristicListBox, function);
		FillReferenceList<A2LREF_CHARACTERISTIC>(refCharacteristicListBox, function);
		FillReferenceList<A2LSUB_FUNCTION>(subFunctionListBox, function);
		FillReferenceList<A2LIN_MEASUREMENT>(inMeasurementListBox, function);
		FillReferenceList<A2LLOC_MEASUREMENT>(locMeasurementListBox, function);
		FillReferenceList<A2LOUT_MEASUREMENT>(outMeasurementListBox, function);
		// Validate after loading so the error state matches the loaded name.
		TextBox_Name_TextChanged(nameTextBox);
	}

	private void OnButtonClicked(object sender, EventArgs e)
	{
		// The base dialog's buttons carry their ButtonsType in Tag. Any type other than OK or Copy
		// falls through and does nothing here.
		AppBase.DialogForm.ButtonsType buttonType = (AppBase.DialogForm.ButtonsType)((Button)sender).Tag;
		if (buttonType == AppBase.DialogForm.ButtonsType.OK)
		{
			// If commit fails, return before the function is modified.
			if (!CommitChanges())
				return;
			// Each field is compared before it is overwritten, so `changed` is true if any field
			// or reference list differs.
			bool changed = function.Name != nameTextBox.Text;
			// Every field and list is written into the node before SaveNode runs, so a failed save
			// still leaves the edited values on the node.
			function.Name = nameTextBox.Text;
			changed |= function.Description != descriptionTextBox.Text;
			function.Description = descriptionTextBox.Text;
			changed |= function.Version != versionTextBox.Text;
			function.Version = versionTextBox.Text;
			// Each list box is paired with the node of the matching kind. For example, the
			// sub-function list is compared against and written to the A2LSUB_FUNCTION node only.
			changed |= UpdateReferences(function, defCharacteristicListBox, function.getNode<A2LDEF_CHARACTERISTIC>(false));
			changed |= UpdateReferences(function, refCharacteristicListBox, function.getNode<A2LREF_CHARACTERISTIC>(false));
			changed |= UpdateReferences(function, subFunctionListBox, function.getNode<A2LSUB_FUNCTION>(false));
			changed |= UpdateReferences(function, inMeasurementListBox, function.getNode<A2LIN_MEASUREMENT>(false));
			changed |= UpdateReferences(function, locMeasurementListBox, function.getNode<A2LLOC_MEASUREMENT>(false));
			changed |= UpdateReferences(function, outMeasurementListBox, function.getNode<A2LOUT_MEASUREMENT>(false));
			// If saving fails, the project dictionary and change flag are left as they were.
			if (!SaveNode(function, isNewNode))
				return;
			// A new function is added to the project's dictionary under its final name and never
			// gets ChangedType set.
			if (isNewNode)
			{
				// Assigning through the indexer replaces any entry already stored under the same
				// name rather than throwing.
				GetProject().FuncDict[function.Name] = function;
				return;
			}
			if (changed)
				function.ChangedType = A2LChangedType.Changed;
		}
		else if (buttonType == AppBase.DialogForm.ButtonsType.Copy)
		{
			using (SelectReferenceDlg dlg = new SelectReferenceDlg(GetProject(), A2LType.FUNCTION, null))
			{
				// Cancelling the selection leaves both the node and the controls unchanged.
				if (DialogResult.OK != dlg.ShowDialog(this))
					return;
				// Copying replaces the edited node with one created from the selected function,
				// then reloads every control from it.
				function = CreateNodeFrom<A2LFUNCTION>(dlg.GetSelectedNode());
				FillControls();
			}
		}
	}

	private void OnNameTextChanged(object sender, EventArgs e)
	{
		TextBox_Name_TextChanged(nameTextBox);
	}

	/// <summary>
	/// Both characteristic lists pick from CHARACTERISTIC, all three measurement lists pick from
	/// MEASUREMENT, and the sub-function list picks from FUNCTION. An add button without a branch
	/// here throws ArgumentException.
	/// </summary>
	private void OnAddClick(object sender, EventArgs e)
	{
		A2LType type;
		ListBox listBox;
		if (sender == addDefCharacteristicButton)
		{
			type = A2LType.CHARACTERISTIC;
			listBox = defCharacteristicListBox;
		}
		else if (sender == addRefCharacteristicButton)
		{
			type = A2LType.CHARACTERISTIC;
			listBox = refCharacteristicListBox;
		}
		else if (sender == addSubFunctionButton)
		{
			type = A2LType.FUNCTION;
			listBox = subFunctionListBox;
		}
		else if (sender == addInMeasurementButton)
		{
			type = A2LType.MEASUREMENT;
			listBox = inMeasurementListBox;
		}
		else if (sender == addLocMeasurementButton)
		{
			type = A2LType.MEASUREMENT;
			listBox = locMeasurementListBox;
		}
		else if (sender == addOutMeasurementButton)
		{
			type = A2LType.MEASUREMENT;
			listBox = outMeasurementListBox;
		}
		else
			throw new ArgumentException();
		SelectReferences(type, listBox);
	}

	private void OnDeleteClick(object sender, EventArgs e)
	{
		ListBox listBox = (ListBox)((ContextMenuStrip)((ToolStripItem)sender).Owner).SourceControl;
		// Copy the selection first, because removing items changes SelectedItems while it is being
		// enumerated.
		object[] items = new object[listBox.SelectedItems.Count];
		listBox.SelectedItems.CopyTo(items, 0);
		// BeginUpdate and EndUpdate wrap the removals, so several deletions cause one repaint
		// instead of one per item.
		listBox.BeginUpdate();
		listBox.SelectedItem = null;
		foreach (object item in items)
			listBox.Items.Remove(item);
		listBox.EndUpdate();
	}

	protected override void Dispose(bool disposing)
	{
		// The static settings event would otherwise keep this dialog reachable and call back into
		// disposed list boxes, so unsubscribe on every Dispose call.
		Settings.Default.PropertyChanged -= OnSettingsChanged;
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	/// <summary>
	/// The layout has four columns: labels in an auto-sized column 0 and three equal percentage
	/// columns. Rows 4 and 7, which hold the lists, split the spare height 50/50. GrowStyle
	/// FixedSize means adding a control outside the 9-by-4 grid throws. The checkbox is bound to
	/// Settings with OnPropertyChanged, so toggling it updates the setting at once and raises the
	/// event that OnSettingsChanged handles.
	/// </summary>
	private void InitializeComponent()
	{
		addRefCharacteristicButton = new Button();
		addDefCharacteristicButton = new Button();
		addSubFunctionButton = new Button();
		descriptionTextBox = new AppBase.ExTextBox();
		nameTextBox = new AppBase.ExTextBox();
		defCharacteristicListBox = new SelectReferenceDlg.ItemListBox();
		refCharacteristicListBox = new SelectReferenceDlg.ItemListBox();
		tableLayoutPanel = new TableLayoutPanel();
		useDescriptionCheckBox = new CheckBox();
		inMeasurementListBox = new SelectReferenceDlg.ItemListBox();
		addInMeasurementButton = new Button();
		locMeasurementListBox = new SelectReferenceDlg.ItemListBox();
		subFunctionListBox = new SelectReferenceDlg.ItemListBox();
		addLocMeasurementButton = new Button();
		addOutMeasurementButton = new Button();
		outMeasurementListBox = new SelectReferenceDlg.ItemListBox();
		versionTextBox = new AppBase.ExTextBox();
		Label nameLabel = new Label();
		Label descriptionLabel = new Label();
		Label defCharacteristicLabel = new Label();
		Label refCharacteristicLabel = new Label();
		Label subFunctionLabel = new Label();
		Label versionLabel = new Label();
		Label inMeasurementLabel = new Label();
		Label locMeasurementLabel = new Label();
		Label outMeasurementLabel = new Label();
		((ISupportInitialize)errorProvider).BeginInit();
		tableLayoutPanel.SuspendLayout();
		SuspendLayout();
		nameLabel.AutoSize = true;
		nameLabel.Location = new Point(13, 10);
		nameLabel.Name = StringTable.Get(-1570957391);
		nameLabel.Padding = new Padding(0, 6, 0, 0);
		nameLabel.Size = new Size(39, 19);
		nameLabel.TabIndex = 0;
		nameLabel.Text = StringTable.Get(-1570924492);
		descriptionLabel.AutoSize = true;
		descriptionLabel.Location = new Point(13, 66);
		descriptionLabel.Name = StringTable.Get(-1570957356);
		descriptionLabel.Padding = new Padding(0, 6, 0, 0);
		descriptionLabel.Size = new Size(69, 19);
		descriptionLabel.TabIndex = 5;
		descriptionLabel.Text = StringTable.Get(-1570924505);
		defCharacteristicLabel.AutoSize = true;
		defCharacteristicLabel.Location = new Point(88, 108);
		defCharacteristicLabel.Name = StringTable.Get(-1570957322);
		defCharacteristicLabel.Padding = new Padding(0, 6, 0, 0);
		defCharacteristicLabel.Size = new Size(104, 19);
		defCharacteristicLabel.TabIndex = 7;
		defCharacteristicLabel.Text = StringTable.Get(-1570926509);
		refCharacteristicLabel.AutoSize = true;
		refCharacteristicLabel.Location = new Point(308, 108);
		refCharacteristicLabel.Name = StringTable.Get(-1570957330);
		refCharacteristicLabel.Padding = new Padding(0, 6, 0, 0);
		refCharacteristicLabel.Size = new Size(103, 19);
		refCharacteristicLabel.TabIndex = 8;
		refCharacteristicLabel.Text = StringTable.Get(-1570926519);
		subFunctionLabel.AutoSize = true;
		subFunctionLabel.Location = new Point(528, 108);
		subFunctionLabel.Name = StringTable.Get(-1570957568);
		subFunctionLabel.Padding = new Padding(0, 6, 0, 0);
		subFunctionLabel.Size = new Size(81, 19);
		subFunctionLabel.TabIndex = 9;
		subFunctionLabel.Text = StringTable.Get(-1570926481);
		versionLabel.AutoSize = true;
		versionLabel.Location = new Point(13, 38);
		versionLabel.Name = StringTable.Get(-1570935831);
		versionLabel.Padding = new Padding(0, 6, 0, 0);
		versionLabel.Size = new Size(48, 19);
		versionLabel.TabIndex = 3;
		versionLabel.Text = StringTable.Get(-1570924645);
		inMeasurementLabel.AutoSize = true;
		inMeasurementLabel.Location = new Point(88, 250);
		inMeasurementLabel.Name = StringTable.Get(-1570936262);
		inMeasurementLabel.Padding = new Padding(0, 6, 0, 0);
		inMeasurementLabel.Size = new Size(96, 19);
		inMeasurementLabel.TabIndex = 16;
		inMeasurementLabel.Text = StringTable.Get(-1570924661);
		locMeasurementLabel.AutoSize = true;
		locMeasurementLabel.Location = new Point(308, 250);
		locMeasurementLabel.Name = StringTable.Get(-1570935818);
		locMeasurementLabel.Padding = new Padding(0, 6, 0, 0);
		locMeasurementLabel.Size = new Size(118, 19);
		locMeasurementLabel.TabIndex = 17;
		locMeasurementLabel.Text = StringTable.Get(-1570924635);
		outMeasurementLabel.AutoSize = true;
		outMeasurementLabel.Location = new Point(528, 250);
		outMeasurementLabel.Name = StringTable.Get(-1570936352);
		outMeasurementLabel.Padding = new Padding(0, 6, 0, 0);
		outMeasurementLabel.Size = new Size(108, 19);
		outMeasurementLabel.TabIndex = 18;
		outMeasurementLabel.Text = StringTable.Get(-1570924580);
		addRefCharacteristicButton.AutoSize = true;
		addRefCharacteristicButton.Location = new Point(308, 224);
		addRefCharacteristicButton.Name = StringTable.Get(-1570924555);
		addRefCharacteristicButton.Size = new Size(47, 23);
		addRefCharacteristicButton.TabIndex = 14;
		addRefCharacteristicButton.Text = StringTable.Get(-1570924572);
		addRefCharacteristicButton.UseVisualStyleBackColor = true;
		addRefCharacteristicButton.Click += OnAddClick;
		addDefCharacteristicButton.AutoSize = true;
		addDefCharacteristicButton.Location = new Point(88, 224);
		addDefCharacteristicButton.Name = StringTable.Get(-1570924777);
		addDefCharacteristicButton.Size = new Size(47, 23);
		addDefCharacteristicButton.TabIndex = 13;
		addDefCharacteristicButton.Text = StringTable.Get(-1570924572);
		addDefCharacteristicButton.UseVisualStyleBackColor = true;
		addDefCharacteristicButton.Click += OnAddClick;
		addSubFunctionButton.AutoSize = true;
		addSubFunctionButton.Location = new Point(528, 224);
		addSubFunctionButton.Name = StringTable.Get(-1570924794);
		addSubFunctionButton.Size = new Size(47, 23);
		addSubFunctionButton.TabIndex = 15;
		addSubFunctionButton.Text = StringTable.Get(-1570924572);
		addSubFunctionButton.UseVisualStyleBackColor = true;
		addSubFunctionButton.Click += OnAddClick;
		descriptionTextBox.AcceptsReturn = true;
		tableLayoutPanel.SetColumnSpan(descriptionTextBox, 3);
		descriptionTextBox.Dock = DockStyle.Top;
		descriptionTextBox.Location = new Point(88, 69);
		descriptionTextBox.Multiline = true;
		descriptionTextBox.Name = StringTable.Get(-1570961271);
		descriptionTextBox.PromptText = StringTable.Get(-1570922727);
		descriptionTextBox.Size = new Size(654, 36);
		descriptionTextBox.TabIndex = 6;
		tableLayoutPanel.SetColumnSpan(nameTextBox, 2);
		nameTextBox.Dock = DockStyle.Top;
		nameTextBox.Location = new Point(88, 13);
		nameTextBox.MaxLength = 1024;
		nameTextBox.Name = StringTable.Get(-1570920621);
		nameTextBox.PromptText = StringTable.Get(-1570922694);
		nameTextBox.Size = new Size(434, 22);
		nameTextBox.TabIndex = 1;
		nameTextBox.TextChanged += OnNameTextChanged;
		defCharacteristicListBox.ContextMenuStrip = contextMenu;
		defCharacteristicListBox.Dock = DockStyle.Fill;
		defCharacteristicListBox.FormattingEnabled = true;
		defCharacteristicListBox.HideSelection = true;
		defCharacteristicListBox.IntegralHeight = false;
		defCharacteristicListBox.Location = new Point(88, 130);
		defCharacteristicListBox.Name = StringTable.Get(-1570924792);
		defCharacteristicListBox.SelectionMode = SelectionMode.MultiExtended;
		defCharacteristicListBox.Size = new Size(214, 88);
		defCharacteristicListBox.Sorted = true;
		defCharacteristicListBox.TabIndex = 10;
		refCharacteristicListBox.ContextMenuStrip = contextMenu;
		refCharacteristicListBox.Dock = DockStyle.Fill;
		refCharacteristicListBox.FormattingEnabled = true;
		refCharacteristicListBox.HideSelection = true;
		refCharacteristicListBox.IntegralHeight = false;
		refCharacteristicListBox.Location = new Point(308, 130);
		refCharacteristicListBox.Name = StringTable.Get(-1570924744);
		refCharacteristicListBox.SelectionMode = SelectionMode.MultiExtended;
		refCharacteristicListBox.Size = new Size(214, 88);
		refCharacteristicListBox.Sorted = true;
		refCharacteristicListBox.TabIndex = 11;
		tableLayoutPanel.BackColor = SystemColors.Window;
		tableLayoutPanel.ColumnCount = 4;
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
		tableLayoutPanel.Controls.Add(useDescriptionCheckBox, 3, 0);
		tableLayoutPanel.Controls.Add(descriptionTextBox, 1, 2);
		tableLayoutPanel.Controls.Add(descriptionLabel, 0, 2);
		tableLayoutPanel.Controls.Add(nameTextBox, 1, 0);
		tableLayoutPanel.Controls.Add(nameLabel, 0, 0);
		tableLayoutPanel.Controls.Add(defCharacteristicLabel, 1, 3);
		tableLayoutPanel.Controls.Add(defCharacteristicListBox, 1, 4);
		tableLayoutPanel.Controls.Add(addDefCharacteristicButton, 1, 5);
		tableLayoutPanel.Controls.Add(inMeasurementLabel, 1, 6);
		tableLayoutPanel.Controls.Add(inMeasurementListBox, 1, 7);
		tableLayoutPanel.Controls.Add(addInMeasurementButton, 1, 8);
		tableLayoutPanel.Controls.Add(refCharacteristicLabel, 2, 3);
		tableLayoutPanel.Controls.Add(refCharacteristicListBox, 2, 4);
		tableLayoutPanel.Controls.Add(addRefCharacteristicButton, 2, 5);
		tableLayoutPanel.Controls.Add(locMeasurementLabel, 2, 6);
		tableLayoutPanel.Controls.Add(locMeasurementListBox, 2, 7);
		tableLayoutPanel.Controls.Add(subFunctionLabel, 3, 3);
		tableLayoutPanel.Controls.Add(subFunctionListBox, 3, 4);
		tableLayoutPanel.Controls.Add(addSubFunctionButton, 3, 5);
		tableLayoutPanel.Controls.Add(outMeasurementLabel, 3, 6);
		tableLayoutPanel.Controls.Add(addLocMeasurementButton, 2, 8);
		tableLayoutPanel.Controls.Add(addOutMeasurementButton, 3, 8);
		tableLayoutPanel.Controls.Add(outMeasurementListBox, 3, 7);
		tableLayoutPanel.Controls.Add(versionLabel, 0, 1);
		tableLayoutPanel.Controls.Add(versionTextBox, 1, 1);
		tableLayoutPanel.Dock = DockStyle.Fill;
		tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
		tableLayoutPanel.Location = new Point(0, 0);
		tableLayoutPanel.Name = StringTable.Get(-1570952693);
		tableLayoutPanel.Padding = new Padding(10);
		tableLayoutPanel.RowCount = 9;
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.Size = new Size(755, 403);
		tableLayoutPanel.TabIndex = 1;
		useDescriptionCheckBox.AutoSize = true;
		useDescriptionCheckBox.Checked = Settings.Default.UseDescription;
		useDescriptionCheckBox.DataBindings.Add(new Binding(StringTable.Get(-1570924760), Settings.Default, StringTable.Get(-1570926536), true, DataSourceUpdateMode.OnPropertyChanged));
		useDescriptionCheckBox.Dock = DockStyle.Top;
		useDescriptionCheckBox.Location = new Point(528, 15);
		useDescriptionCheckBox.Margin = new Padding(3, 5, 3, 3);
		useDescriptionCheckBox.Name = StringTable.Get(-1570924710);
		useDescriptionCheckBox.RightToLeft = RightToLeft.Yes;
		useDescriptionCheckBox.Size = new Size(214, 17);
		useDescriptionCheckBox.TabIndex = 2;
		useDescriptionCheckBox.Text = StringTable.Get(-1570924685);
		useDescriptionCheckBox.UseVisualStyleBackColor = true;
		inMeasurementListBox.ContextMenuStrip = contextMenu;
		inMeasurementListBox.Dock = DockStyle.Fill;
		inMeasurementListBox.FormattingEnabled = true;
		inMeasurementListBox.HideSelection = true;
		inMeasurementListBox.IntegralHeight = false;
		inMeasurementListBox.Location = new Point(88, 272);
		inMeasurementListBox.Name = StringTable.Get(-1570924691);
		inMeasurementListBox.SelectionMode = SelectionMode.MultiExtended;
		inMeasurementListBox.Size = new Size(214, 88);
		inMeasurementListBox.Sorted = true;
		inMeasurementListBox.TabIndex = 19;
		addInMeasurementButton.AutoSize = true;
		addInMeasurementButton.Location = new Point(88, 366);
		addInMeasurementButton.Name = StringTable.Get(-1570924898);
		addInMeasurementButton.Size = new Size(47, 23);
		addInMeasurementButton.TabIndex = 22;
		addInMeasurementButton.Text = StringTable.Get(-1570924572);
		addInMeasurementButton.UseVisualStyleBackColor = true;
		addInMeasurementButton.Click += OnAddClick;
		locMeasurementListBox.ContextMenuStrip = contextMenu;
		locMeasurementListBox.Dock = DockStyle.Fill;
		locMeasurementListBox.FormattingEnabled = true;
		locMeasurementListBox.HideSelection = true;
		locMeasurementListBox.IntegralHeight = false;
		locMeasurementListBox.Location = new Point(308, 272);
		locMeasurementListBox.Name = StringTable.Get(-1570924914);
		locMeasurementListBox.SelectionMode = SelectionMode.MultiExtended;
		locMeasurementListBox.Size = new Size(214, 88);
		locMeasurementListBox.Sorted = true;
		locMeasurementListBox.TabIndex = 20;
		subFunctionListBox.ContextMenuStrip = contextMenu;
		subFunctionListBox.Dock = DockStyle.Fill;
		subFunctionListBox.FormattingEnabled = true;
		subFunctionListBox.HideSelection = true;
		subFunctionListBox.IntegralHeight = false;
		subFunctionListBox.Location = new Point(528, 130);
		subFunctionListBox.Name = StringTable.Get(-1570924866);
		subFunctionListBox.SelectionMode = SelectionMode.MultiExtended;
		subFunctionListBox.Size = new Size(214, 88);
		subFunctionListBox.Sorted = true;
		subFunctionListBox.TabIndex = 12;
		addLocMeasurementButton.AutoSize = true;
		addLocMeasurementButton.Location = new Point(308, 366);
		addLocMeasurementButton.Name = StringTable.Get(-1570924895);
		addLocMeasurementButton.Size = new Size(47, 23);
		addLocMeasurementButton.TabIndex = 23;
		addLocMeasurementButton.Text = StringTable.Get(-1570924572);
		addLocMeasurementButton.UseVisualStyleBackColor = true;
		addLocMeasurementButton.Click += OnAddClick;
		addOutMeasurementButton.AutoSize = true;
		addOutMeasurementButton.Location = new Point(528, 366);
		addOutMeasurementButton.Name = StringTable.Get(-1570924848);
		addOutMeasurementButton.Size = new Size(47, 23);
		addOutMeasurementButton.TabIndex = 24;
		addOutMeasurementButton.Text = StringTable.Get(-1570924572);
		addOutMeasurementButton.UseVisualStyleBackColor = true;
		addOutMeasurementButton.Click += OnAddClick;
		outMeasurementListBox.ContextMenuStrip = contextMenu;
		outMeasurementListBox.Dock = DockStyle.Fill;
		outMeasurementListBox.FormattingEnabled = true;
		outMeasurementListBox.HideSelection = true;
		outMeasurementListBox.IntegralHeight = false;
		outMeasurementListBox.Location = new Point(528, 272);
		outMeasurementListBox.Name = StringTable.Get(-1570924849);
		outMeasurementListBox.SelectionMode = SelectionMode.MultiExtended;
		outMeasurementListBox.Size = new Size(214, 88);
		outMeasurementListBox.Sorted = true;
		outMeasurementListBox.TabIndex = 21;
		versionTextBox.Dock = DockStyle.Top;
		versionTextBox.Location = new Point(88, 41);
		versionTextBox.Name = StringTable.Get(-1570924801);
		versionTextBox.PromptText = StringTable.Get(-1570924817);
		versionTextBox.Size = new Size(214, 22);
		versionTextBox.TabIndex = 4;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(755, 446);
		Controls.Add(tableLayoutPanel);
		Name = StringTable.Get(-1570925045);
		ShowIcon = true;
		ButtonClicked += OnButtonClicked;
		Controls.SetChildIndex(tableLayoutPanel, 0);
		((ISupportInitialize)errorProvider).EndInit();
		tableLayoutPanel.ResumeLayout(false);
		tableLayoutPanel.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
