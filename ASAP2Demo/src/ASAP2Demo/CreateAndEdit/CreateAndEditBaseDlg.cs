// CreateAndEditBaseDlg.cs
namespace ASAP2Demo.CreateAndEdit
{
    using AppBase;
    using ASAP2Demo.Properties ;
    using bravelia.ASAP2;
    using bravelia.Helpers;
    using System;
    using System.Collections.Generic ;
    using System.Linq ;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using static AppBase.DialogForm;
    
	/// <summary>
	/// Base dialog for creating or editing a named A2L node. Derived dialogs lay out their fields
	/// with AddFieldTable, check input through TextBox_Name_TextChanged and SetError, and store
	/// results with SaveNode and UpdateReferences. The constructor treats a node without a parent
	/// as new, and collects the names that a new or renamed node must not reuse. errorProvider1.Tag
	/// holds the number of errors set since the last name check, and HasErrors reads it. SetError
	/// unboxes Tag as an int, so TextBox_Name_TextChanged must set it first. CommitChanges allows
	/// saving only when the view's license check passes, and otherwise keeps the dialog open.
	/// </summary>
	class CreateAndEditBaseDlg : DialogForm
	{		
		#region Fields

        /// <summary>
        /// GetProject reaches the project through this view's parser, and SaveNode shows saved
        /// nodes in this view.
        /// </summary>
        private protected readonly A2LView	projectView;
 
        /// <summary>
        /// True when the node given to the constructor has no parent, meaning it is being created
        /// rather than edited.
        /// </summary>
        private protected bool isNewNode;
        private protected bool isModified;

        /// <summary>
        /// Names the name box must not match. When the caller passes a set, that set itself is
        /// stored, so names added by SaveNode also go into the caller's set.
        /// </summary>
        private protected readonly HashSet<string>	existingNames	= new HashSet<string> () ;
		
        private IContainer    components;
		protected internal System.Windows.Forms.ErrorProvider errorProvider1;
        protected internal System.Windows.Forms.ContextMenuStrip contextMenu;
        protected internal System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
        protected internal System.Windows.Forms.ToolTip toolTip;
		#endregion fields
		
		#region Constructor
        
		/// <summary>
		/// Only builds the designer components; projectView stays null, so nothing that calls
		/// GetProject can run on an instance made this way.
		/// </summary>
		private protected CreateAndEditBaseDlg()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent() ;			
		}
        
        public CreateAndEditBaseDlg ( A2LView view, A2LNAMEDNODE anc, HashSet<string> hashSet = null) : base(ButtonsType.OK|ButtonsType.Cancel|ButtonsType.Copy, false, ButtonsType.Copy)
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent() ;

            this.deleteMenuItem.Image  = AppBase.Properties.Resources.DeleteHS ;

            // A node without a parent is not yet in the tree, so the title shows its type instead
            // of its name.
            isNewNode    = (anc.Parent == null) ;
            Text      = isNewNode ? string.Format (Resources.strCreateNode, anc.Type):string.Format (Resources.strEditNode, anc.Name) ;

            var copyButton    = getButton (ButtonsType.Copy) ;

            // Only new nodes get the Copy button, relabelled as copy-from; when editing it is
            // hidden.
            if ( anc.Parent == null )
            {
				copyButton.Text    = Resources.strEditCopyFrom ;
				toolTip.SetToolTip (copyButton, Resources.strTTEditCopyFrom) ;
                copyButton.Visible = true ;
            }
            else
            {
                copyButton.Visible = false ;
            }
            
            projectView = view ;

            if ( hashSet != null )
            {
                existingNames = hashSet ;
            }
            else
            {
                // The edited node's own name is left out, so keeping it unchanged passes the
                // uniqueness check. For a new node every existing name counts.
                foreach ( var item in GetProject ().enumChildNodes<A2LNAMEDNODE>() )
                {
                    if (isNewNode || item.Name != anc.Name)
                    {
                        existingNames.Add (item.Name) ;
                    }
                }
            }
        }      
        #endregion constructor

		#region Methods

        private protected A2LPROJECT GetProject () { return projectView.GetParser().Project ; }

        /// <summary>
        /// Tag is null until the first name check, and null counts as no errors.
        /// </summary>
        private protected bool HasErrors () { return errorProvider1.Tag != null && (int) errorProvider1.Tag > 0 ; }
        
        /// <summary>
        /// Cancels the context menu when the ListBox it was opened over has no selected item. The
        /// cast assumes the menu's source control is a ListBox.
        /// </summary>
        private protected void CancelIfNoSelection ( object sender, System.ComponentModel.CancelEventArgs e )
        {
            var l_box = ((ListBox)((ContextMenuStrip) sender).SourceControl) ;

            e.Cancel = l_box.SelectedItems.Count == 0 ;
        }

        /// <summary>
        /// Fills the field table with a label and its control per row and puts it in front.
        /// </summary>
        private protected void AddFieldTable ( TableLayoutPanel table, params (string, Control)[] fields )
        {
            // Each row is set: Mono's ErrorProvider puts its icon window into the control's parent,
            // where it would take a cell of the flow and shift the fields after it.
            for ( int row = 0 ; row < fields.Length ; row++ )
            {
                // The label goes in column 0 and its field in column 1 of the same row.
                table.Controls.Add (new Label { Text = fields[row].Item1, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row) ;
                table.Controls.Add (fields[row].Item2, 1, row) ;
            }
            Controls.Add (table) ;
            Controls.SetChildIndex (table, 0) ;
        }

        private protected void FillFormatCombo ( ComboBox cb )
        {
            // Collects the distinct non-empty Format values from CompDict and from the
            // A2LCONVERSION_REF nodes. The HashSet removes duplicates before the list is sorted.
            var l_list = new HashSet<string> (GetProject().CompDict.Values.Select (t => t.Format).Where (s => ! string.IsNullOrEmpty (s))) ;

            foreach ( var item in GetProject().getNodeList<A2LCONVERSION_REF> (true).Select (t => t.Format).Where (s => ! string.IsNullOrEmpty (s)) )
            {
                l_list.Add (item) ;
            }

            // All items are strings, so the default sort orders them alphabetically. BeginUpdate
            // avoids a redraw for each item added.
            var l_itms = new List<object> (l_list.Cast<object>()) ;
            l_itms.Sort () ;
            cb.BeginUpdate () ;
            cb.Items.Clear () ;
            cb.Items.AddRange (l_itms.ToArray()) ;
            cb.EndUpdate () ;
        }
 
        private protected void FillUnitCombo ( ComboBox cb )
        {
            // Same merge as FillFormatCombo, applied to Unit values.
            var l_list = new HashSet<string> (GetProject().CompDict.Values.Select (t => t.Unit).Where (s => ! string.IsNullOrEmpty (s))) ;

            foreach ( var item in GetProject().getNodeList<A2LCONVERSION_REF> (false).Select (t => t.Unit).Where (s => ! string.IsNullOrEmpty (s)) )
            {
                l_list.Add (item) ;
            }

            var l_itms = new List<object> (l_list.Cast<object>()) ;
            l_itms.Sort () ;
            cb.BeginUpdate () ;
            cb.Items.Clear () ;
            cb.Items.AddRange (l_itms.ToArray()) ;
            cb.EndUpdate () ;
        }
        
        private protected virtual void TextBox_Name_TextChanged ( TextBox tb )
        {
            var l_str = tb.Text ;
            
            // Clear removes the error icons from every control, not just this box, and the error
            // count restarts at 0.
            errorProvider1.Clear() ;
            errorProvider1.Tag = 0 ;

            // A name is valid when it is non-empty, at most 1024 characters long, not in
            // existingNames, and accepted by isValidDesignator. Every failure shows the same
            // not-unique message. For example, an empty box disables OK and leaves Tag at 1.
            var l_valid = ! string.IsNullOrEmpty (l_str) && l_str.Length <= 1024 && ! existingNames.Contains (l_str) && l_str.isValidDesignator();

            if ( ! l_valid )
            {
                SetError (tb, Resources.strEditNameNotUnique) ;
            }

            getButton (ButtonsType.OK).Enabled = l_valid ;
        }
        
        private protected void SetError ( Control ctrl, string msg )
        {
            // Places the icon left of the control with no gap, then counts the error in Tag.
            errorProvider1.SetIconAlignment (ctrl, ErrorIconAlignment.MiddleLeft) ;
            errorProvider1.SetIconPadding (ctrl, 0) ;
            errorProvider1.SetError (ctrl, msg) ;
            errorProvider1.Tag = (int) errorProvider1.Tag + 1 ;
        }
        
        private protected bool CommitChanges ()
        {
            var l_valid = projectView.IsLicensed() ;

            if ( ! l_valid )
            {
                // Setting DialogResult to None keeps the form from closing when the license check
                // fails.
                DialogResult = DialogResult.None ;
            }

            return l_valid ;
        }

        /// <summary>
        /// With module set, the node is added to the project's module, whose children are then
        /// re-sorted. Otherwise the node must already have a parent, whose children are sorted and
        /// shown again. The name is then recorded so that a later name check rejects it. The method
        /// returns true on every path.
        /// </summary>
        private protected bool SaveNode ( A2LNAMEDNODE anc, bool module )
        {
            if ( module )
            {
                var l_mod = (A2LNODE) GetProject().getNode<A2LMODULE> (false) ;

                l_mod.addChild (anc, true) ;
                l_mod.Childs.Sort (A2LNODE.sortByTypeAndName) ;
            }
            else
            {
                anc.Parent.Childs.Sort (A2LNODE.sortByTypeAndName) ;
                projectView.ShowNode (anc.Parent, true) ;
            }

            projectView.ShowNode (anc, true) ;
            existingNames.Add (anc.Name) ;

            return true;
        }

        private protected void FillReferenceList<T> ( ListBox ctrl, A2LREFBASE anc ) where T : A2LREFERENCE
        {
            ctrl.BeginUpdate () ;
            ctrl.Items.Clear () ;

            // When anc has no child of type T, the list is left empty.
            var l_refs = anc.getNode<T>(false)?.ReferencedNodes.ToArray() ;

            if ( l_refs != null )
            {
                ctrl.Items.AddRange (l_refs) ;
            }

            ctrl.EndUpdate () ;
        }
        
		private protected void SelectReferences ( A2LType type, ListBox ctrl )
		{
		    // When the selection dialog is cancelled, the list is left unchanged. On OK, the
		    // checked nodes are appended.
		    using ( var l_frm = new SelectReferenceDlg (GetProject(), type, ctrl) )
			{
			    if ( DialogResult.OK != l_frm.ShowDialog (this) )
                {
                    return ;
                }

                foreach ( var itm in l_frm.checkedNodes )
                {
                    ctrl.Items.Add (itm) ;
                }
			}
		}

        /// <summary>
        /// Compares the names in the ListBox with the references held by tmp. Afterwards l_refs
        /// holds the removed names and l_list the added ones. For example, with tmp holding {A,B}
        /// and the list showing {B,C}, A is dropped and C appended, and tmp is marked Changed. It
        /// returns true only when tmp is removed or newly created.
        /// </summary>
        private protected static bool UpdateReferences<T> ( A2LREFBASE anc, ListBox ltb, T tmp ) where T : A2LREFERENCE, new()
        {
            List<string> l_refs = tmp?.ReferencedNodes.Select (t => t.Name).ToList() ;

            if ( l_refs == null )
            {
                l_refs = new List<string>() ;
            }

            var l_list    = new List<string>() ;

            foreach ( var itm in ltb.Items )
            {
                var l_str    = itm.ToString() ;

                if ( l_refs.Contains (l_str) ) 
                {
                    l_refs.Remove (l_str) ;
                }
                else
                {
                    l_list.Add (l_str) ;
                }
            }

            if ( l_refs.Count == 0 && l_list.Count == 0 )
            {
                return false ; // no change
            }

            // When every reference is removed and none is added, the reference node itself is
            // taken out of anc.
            if ( tmp != null && l_list.Count == 0 && l_refs.Count > 0 && l_refs.Count == tmp.ReferencedNodes.Count )
            {
                anc.Childs.Remove (tmp) ;
                return true;
            }

            var l_isNew      = false ;
            var l_changeType = A2LChangedType.None ;

            // When tmp is null, l_refs is empty, so the unchanged case has already returned.
            // Reaching here therefore means names were added, and a new T is attached to anc.
            if ( tmp == null && l_list.Count > 0 )
            {
                anc.addChild (tmp = new T(), true) ;
                l_isNew = true ;
            }
            else
            {
                l_changeType = A2LChangedType.Changed ;
            }

            // Removes names by value from References, editing that list itself when it exists.
            var l_newRefs = tmp.References ?? new List<string>() ;

            foreach ( var itm in l_refs )
            {
                l_newRefs.Remove (itm) ;
            }

            l_newRefs.AddRange (l_list) ;
            tmp.References	= l_newRefs ;

            if ( l_changeType != A2LChangedType.None )
            {
                tmp.ChangedType = l_changeType ;
            }

            return l_isNew ;
        }

		private protected static T CreateNodeFrom<T> ( A2LNAMEDNODE anc ) where T : A2LNODE
		{
            // Uses the runtime type of anc and its constructor taking the node and its parent.
            // Activator throws when no such constructor exists, and the cast throws when that type
            // is not a T.
            return (T) Activator.CreateInstance (anc.GetType(), anc, anc.Parent) ;
		}

        private protected static bool getAttribute ( string str, out byte attr )
        {
            attr = 0 ;
            
            // An empty string counts as valid, with attr left at 0.
            if ( str.Length == 0 ) { return true ; }

            var l_str = str ;
            var l_mat = A2LCOMPU_METHOD.FormatMatcher.Match (l_str) ;
            var l_output = l_mat ;

            // The match must cover the whole string, so extra characters before or after it make
            // the string invalid.
            if ( !l_mat.Success || l_output.Value.Length != l_str.Length ) { return false ; }

            var l_code    = str.Split ('.') ; if ( l_code.Length < 2 ) { return false ; }

            // The part after the first dot is capped at 15. For example, 20 becomes 15, while text
            // that is not a uint leaves attr at 0 and still returns true.
            if ( uint.TryParse (l_code[1], out var l_uint) )
            {
                attr       = (byte) Math.Min (15, l_uint) ;
            }

            return true ;
        }

        private protected  static string WithSuffix ( string cb_type, string cb_subtype )
        {
            // Drops everything from the first '[' onward before adding the suffix. For example,
            // "ABC[2] " with "[4]" gives "ABC[4]", and a type without '[' just gets the suffix
            // appended.
            var l_dataType   = cb_type.Trim() ;
            var l_endIdx     = l_dataType.IndexOf('[') ;

            if ( l_endIdx > -1 )
            {
                return l_dataType.Substring (0,l_endIdx) + cb_subtype ;
            }

            return l_dataType + cb_subtype ;
        }

        /// <summary>
        /// Both constructors call this first, so the menu, error provider and tooltip exist before
        /// anything else uses them.
        /// </summary>
        private void InitializeComponent ()
        {
            this.components = new System.ComponentModel.Container() ;
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components) ;
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem() ;
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components) ;
            this.toolTip = new System.Windows.Forms.ToolTip(this.components) ;
            this.contextMenu.SuspendLayout() ;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit() ;
            this.SuspendLayout() ;
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.deleteMenuItem }) ;
            this.contextMenu.Name = LocalizedStrings.aho(-1570926440) ;
            this.contextMenu.Size = new System.Drawing.Size(135, 26) ;
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Name = LocalizedStrings.aho(-1570926409) ;
            this.deleteMenuItem.ShortcutKeyDisplayString = LocalizedStrings.aho(-1570922274) ;
            this.deleteMenuItem.Size = new System.Drawing.Size(134, 22) ;
            this.deleteMenuItem.Text = LocalizedStrings.aho(-1570926430) ;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink ;
            // Error icons set through SetError belong to this form.
            this.errorProvider1.ContainerControl = this ;
            // 
            // CreateAndEditBaseDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit ;
            this.ClientSize = new System.Drawing.Size(241, 198) ;
            this.Name = LocalizedStrings.aho(-1570926379) ;
            this.MaximizeBox = true ;
            this.ShowHeader = false ;
            this.contextMenu.ResumeLayout(false) ;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit() ;
            this.ResumeLayout(false) ;
            this.PerformLayout() ;
        }
        #endregion Methods
	}
}
