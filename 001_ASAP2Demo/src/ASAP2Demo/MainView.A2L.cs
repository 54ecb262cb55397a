using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using WeifenLuo.WinFormsUI.Docking;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        /// <summary>
        /// Holds the image list the project views share for their tabs.
        /// </summary>
        internal readonly TabControl tcA2L = new TabControl { ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit } };
        internal ToolStripButton btnSave;
        private ToolStripMenuItem openA2LMenuItem;
        private readonly List<ToolStripMenuItem> mruItems = new List<ToolStripMenuItem>();

        /// <summary>
        /// Adds File > Open (A2L), the tool bar's save button and reloads changed files when the
        /// window is activated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (openA2LMenuItem != null)
                return;
            openA2LMenuItem = new ToolStripMenuItem("&Open...", AppBase.Properties.Resources.openHS, (sender, args) => openA2LFile());
            fileMenu.DropDownItems.Insert(0, openA2LMenuItem);
            btnSave = new ToolStripButton(AppBase.Properties.Resources.saveHS) { ToolTipText = "Save" };
            btnSave.Click += (sender, args) => getActView()?.ExportXml(btnSave.ToolTipText);
            toolStrip.Items.Insert(0, btnSave);
            Activated += (sender, args) => getActView()?.CheckReloadOnChange();
        }

        internal A2LView getActView()
        {
            return dockPanel.ActiveDocument as A2LView;
        }

        internal List<A2LView> getViews()
        {
            var views = new List<A2LView>();
            foreach (var content in dockPanel.Contents)
                if (content is A2LView view)
                    views.Add(view);
            return views;
        }

        /// <summary>
        /// Asks for an A2L file and opens it; null when cancelled or the file does not parse.
        /// </summary>
        internal A2LView openA2LFile()
        {
            using (var dlg = ApplicationPaths.getOpenFileDlg())
            {
                dlg.Filter = Properties.Resources.strA2LFileFilter;
                return DialogResult.OK == dlg.ShowDialog(this) ? projectOpen(dlg.FileName) : null;
            }
        }

        /// <summary>
        /// Opens an A2L (or .a2lz) file in a new project view.
        /// </summary>
        internal A2LView projectOpen(string path)
        {
            var view = new A2LView(this);
            Cursor = Cursors.WaitCursor;
            try
            {
                if (!view.LoadFile(path))
                {
                    showError(path);
                    view.Dispose();
                    return null;
                }
            }
            finally
            {
                Cursor = Cursors.Default;
                privateStatusProgress(string.Empty, false);
            }
            view.Show(dockPanel, DockState.Document);
            addMRUFile(path);
            return view;
        }

        /// <summary>
        /// Lists the file under File's open entry, most recent first; a file no longer there is
        /// dropped when chosen if MRUDeleteFiles is set.
        /// </summary>
        internal void addMRUFile(string path)
        {
            var item = mruItems.Find(i => string.Equals((string)i.Tag, path, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                item = new ToolStripMenuItem(path) { Tag = path };
                item.Click += (sender, args) =>
                {
                    if (!File.Exists(path) && AppBase.Properties.Settings.Default.MRUDeleteFiles)
                    {
                        mruItems.Remove(item);
                        fileMenu.DropDownItems.Remove(item);
                    }
                    else
                        projectOpen(path);
                };
            }
            else
            {
                mruItems.Remove(item);
                fileMenu.DropDownItems.Remove(item);
            }
            mruItems.Insert(0, item);
            fileMenu.DropDownItems.Insert(fileMenu.DropDownItems.IndexOf(openA2LMenuItem) + 1, item);
        }

        /// <summary>
        /// Shows the referenced node in its project view.
        /// </summary>
        internal void openReference(A2LView view, A2LNODE target, A2LNODE selected)
        {
            view.ShowNode(target, true);
        }

        private static readonly Dictionary<A2LType, Image> nodeImages = new Dictionary<A2LType, Image>
        {
            { A2LType.PROJECT, Properties.Resources.Project },
            { A2LType.HEADER, Properties.Resources.DocRevision },
            { A2LType.MODULE, Properties.Resources.Module },
            { A2LType.MOD_PAR, Properties.Resources.Parameter },
            { A2LType.MOD_COMMON, Properties.Resources.Default },
            { A2LType.MEASUREMENT, bravelia.VaMEditor.Properties.Resources.Measurement },
            { A2LType.AXIS_PTS, Properties.Resources.Array },
            { A2LType.COMPU_METHOD, Properties.Resources.CompuMethod },
            { A2LType.COMPU_TAB, Properties.Resources.CompuVTAB },
            { A2LType.COMPU_VTAB, Properties.Resources.CompuVTAB },
            { A2LType.COMPU_VTAB_RANGE, Properties.Resources.CompuVTAB },
            { A2LType.RECORD_LAYOUT, Properties.Resources.RecordLayout },
            { A2LType.FUNCTION, Properties.Resources.Function },
            { A2LType.GROUP, Properties.Resources.group },
            { A2LType.UNIT, Properties.Resources.Unit },
            { A2LType.TYPEDEF_AXIS, Properties.Resources.TypeDef },
            { A2LType.TYPEDEF_BLOB, Properties.Resources.TypeDef },
            { A2LType.TYPEDEF_CHARACTERISTIC, Properties.Resources.TypeDef },
            { A2LType.TYPEDEF_MEASUREMENT, Properties.Resources.TypeDef },
            { A2LType.TYPEDEF_STRUCTURE, Properties.Resources.Structure },
            { A2LType.INSTANCE, Properties.Resources.Object },
            { A2LType.BLOB, Properties.Resources.DataSource },
            { A2LType.TRANSFORMER, Properties.Resources.Transform },
            { A2LType.TRANSFORMER_IN_OBJECTS, Properties.Resources.TransformIn },
            { A2LType.TRANSFORMER_OUT_OBJECTS, Properties.Resources.TransformOut },
            { A2LType.FRAME, bravelia.VaMEditor.Properties.Resources.Frame },
            { A2LType.IF_DATA, Properties.Resources.IF_DATA },
            { A2LType.VARIANT_CODING, Properties.Resources.Variant },
            { A2LType.MEMORY_SEGMENT, Properties.Resources.Memory },
            { A2LType.MEMORY_LAYOUT, Properties.Resources.Memory },
            { A2LType.ANNOTATION, Properties.Resources.Annotation },
            { A2LType.ANNOTATION_TEXT, Properties.Resources.AnnotationText },
            { A2LType.CANAPE_ADDRESS_UPDATE, Properties.Resources.Synchronize },
        };

        /// <summary>
        /// The node's icon (characteristics by kind, references by the reference icon), then its
        /// change state.
        /// </summary>
        internal static Image[] getImages(A2LNODE node)
        {
            Image image;
            if (node is A2LCHARACTERISTIC chr)
            {
                switch (chr.CharType)
                {
                    case CHAR_TYPE.ASCII: image = bravelia.VaMEditor.Properties.Resources.CharAscii; break;
                    case CHAR_TYPE.CURVE: image = bravelia.VaMEditor.Properties.Resources.CharCurve; break;
                    case CHAR_TYPE.MAP: image = bravelia.VaMEditor.Properties.Resources.CharMap; break;
                    case CHAR_TYPE.VAL_BLK: image = bravelia.VaMEditor.Properties.Resources.CharValueblock; break;
                    case CHAR_TYPE.VALUE: image = bravelia.VaMEditor.Properties.Resources.CharValue; break;
                    default: image = bravelia.VaMEditor.Properties.Resources.CharCuboid; break;
                }
            }
            else if (node is A2LREFERENCE)
                image = Properties.Resources.reference;
            else if (!nodeImages.TryGetValue(node.Type, out image))
                image = Properties.Resources.Unsupported;
            switch (node.ChangedType)
            {
                case A2LChangedType.Added: return new[] { image, Properties.Resources.NodeAdded };
                case A2LChangedType.Changed: return new[] { image, Properties.Resources.NodeChanged };
                default: return new[] { image };
            }
        }

        internal static Image getSmallImage(A2LNAMEDNODE node)
        {
            return getImages(node)[0];
        }

        /// <summary>
        /// The node's icon for the property grid's header.
        /// </summary>
        internal static object getOptionalValuesFor(A2LNODE node)
        {
            return getImages(node)[0];
        }
    }
}
