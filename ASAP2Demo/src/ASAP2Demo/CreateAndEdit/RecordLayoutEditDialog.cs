/*
 * A WinForms dialog for creating or editing an A2L record layout through its function-value layout
 * description. The constructor fills the combo boxes with enum descriptions and shows the layout's
 * current values through the two restoreObjects overloads. OK writes the selected data type, index
 * mode and address type back into EditedLayout, saves the node, then either registers a new layout
 * in the project or flags an existing one as changed. Copy swaps EditedLayout for a copy of
 * another project layout and refreshes the controls. The isModified flag keeps name validation
 * quiet while the name box is filled in code.
 */
using AppBase;
using bravelia.ASAP2;
using bravelia.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;



namespace ASAP2Demo.CreateAndEdit
{
    internal sealed partial class RecordLayoutEditDialog : CreateAndEditBaseDlg
    {
        /// <summary>
        /// The layout that OK writes into; Copy replaces it with a new object.
        /// </summary>
        internal A2LRECORD_LAYOUT EditedLayout;

        public RecordLayoutEditDialog(A2LView view, A2LRECORD_LAYOUT record_layout, HashSet<string> setNames = null) : base(view, record_layout, setNames)
        {
            InitializeComponent();
            // The name can be typed only when creating a new node.
            tbName.Enabled = isNewNode;

            // Gives a layout without function values a default description (position 1, row
            // direction) so the controls and OK have something to read and write.
            if (record_layout.FncValues == null)
            {
                record_layout.FncValues = new A2LRECORD_LAYOUT.FncValuesLayoutDesc(1, default(DATA_TYPE), INDEX_MODE.ROW_DIR, default(ADDR_TYPE));
            }

            EditedLayout = record_layout;
            Icon = System.Drawing.Icon.FromHandle(Properties.Resources.RecordLayout.GetHicon());

            var datatypes = AppBase.EnumDescConverter.GetDescriptions<DATA_TYPE>().ToList();
            // Leaves the last two data type descriptions out of the selectable list.
            datatypes.RemoveRange(datatypes.Count - 2, 2);
            cbDataType.Items.AddRange(datatypes.ToArray());
            cbIndexMode.Items.AddRange(AppBase.EnumDescConverter.GetDescriptions<INDEX_MODE>());
            cbAdressType.Items.AddRange(AppBase.EnumDescConverter.GetDescriptions<ADDR_TYPE>());

            restoreObjects();
        }

        private void restoreObjects()
        {
            // With isModified false, the TextChanged event raised by setting the text returns
            // early, so validation runs only once, explicitly, below.
            isModified = false;
            tbName.Text = EditedLayout.Name;
            isModified = true;

            restoreObjects(EditedLayout);
            TextBox_Name_TextChanged(tbName);
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // Each dialog button carries its ButtonsType in Tag.
            switch ((ButtonsType)((Button)sender).Tag) // Which button is clicked?
            {
                case ButtonsType.OK:
                    if (!CommitChanges())
                    {
                        return;
                    }

                    // bChanged collects whether any field differs, and each comparison is made
                    // before that field is overwritten.
                    bool bChanged = EditedLayout.Name != tbName.Text;
                    EditedLayout.Name = tbName.Text;             // Neuer Name

                    var datatype = AppBase.EnumDescConverter.GetValue<DATA_TYPE>((string)cbDataType.SelectedItem);
                    bChanged |= !(((A2LRECORD_LAYOUT.ItemLayoutDesc)EditedLayout.FncValues).DataType == datatype);
                    ((A2LRECORD_LAYOUT.ItemLayoutDesc)EditedLayout.FncValues).DataType = datatype;

                    var mode = AppBase.EnumDescConverter.GetValue<INDEX_MODE>((string)cbIndexMode.SelectedItem);
                    bChanged |= !(EditedLayout.FncValues.IndexMode == mode);
                    EditedLayout.FncValues.IndexMode = mode;

                    var adrtype = AppBase.EnumDescConverter.GetValue<ADDR_TYPE>((string)cbAdressType.SelectedItem);
                    bChanged |= !(EditedLayout.FncValues.AdressType == adrtype);
                    EditedLayout.FncValues.AdressType = adrtype;

                    // By this point the fields are already written to EditedLayout, so a failed
                    // save leaves them changed but neither registered nor flagged.
                    if (!SaveNode(EditedLayout, isNewNode))
                    {
                        return;
                    }

                    if (isNewNode)
                    {
                        // The indexer adds the entry, or replaces one already stored under the
                        // same name.
                        GetProject().RecLayDict[EditedLayout.Name] = EditedLayout;                      // Neues Objekt erstellen
                    }
                    else if (bChanged)
                    {
                        EditedLayout.ChangedType = A2LChangedType.Changed;       // Wurde das Item verändert und verfügt über ein Änderungsattribut (/begin IF_DATA CANape ... ), so wird die Änderung entsprechend gekennzeichnet
                    }
                    break;

                case ButtonsType.Copy:
                    // Offers only RECORD_LAYOUT nodes of the current project.
                    using (var dlg = new SelectReferenceDlg(GetProject(), A2LType.RECORD_LAYOUT, null))
                    {
                        if (DialogResult.OK != dlg.ShowDialog(this))
                        {
                            return;
                        }

                        var source = (A2LRECORD_LAYOUT)dlg.GetSelectedNode();
                        // Builds a new layout from the source and its parent, so edits no longer
                        // touch the layout passed to the constructor; isNewNode is unchanged.
                        EditedLayout = new A2LRECORD_LAYOUT(source, source.Parent);
                        restoreObjects();
                    }
                    break;
            }
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            TextBox_Name_TextChanged(tbName);
        }

        /// <summary>
        /// Skips validation while the name is being set in code; otherwise OK stays enabled only
        /// while the base checks report no errors.
        /// </summary>
        private protected override void TextBox_Name_TextChanged(TextBox sender)
        {
            if (!isModified)
            {
                return;
            }

            base.TextBox_Name_TextChanged(sender);
            getButton(ButtonsType.OK).Enabled = !HasErrors();
        }

        private void restoreObjects(A2LRECORD_LAYOUT record_layout)
        {
            // Position is only displayed; OK never writes it back.
            lblPosition.Text = ((A2LRECORD_LAYOUT.ItemLayoutDesc)record_layout.FncValues).Position.ToString();
            cbDataType.SelectedItem = AppBase.EnumDescConverter.GetDescription<DATA_TYPE>(((A2LRECORD_LAYOUT.ItemLayoutDesc)record_layout.FncValues).DataType);
            cbIndexMode.SelectedItem = AppBase.EnumDescConverter.GetDescription<INDEX_MODE>(record_layout.FncValues.IndexMode);
            cbAdressType.SelectedItem = AppBase.EnumDescConverter.GetDescription<ADDR_TYPE>(record_layout.FncValues.AdressType);
        }
    }
}
