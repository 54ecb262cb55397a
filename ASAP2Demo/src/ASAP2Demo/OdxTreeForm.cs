/*
 * Shows a parsed ODX diagnostic file as a dockable tree view. The public constructor walks the ODX
 * model once and builds the whole DiagNode hierarchy up front: diag layer container, admin and
 * company data, protocols, base and ECU variants, vehicle information and flash data. The two
 * FillNodes overloads expand variants and parameter containers beneath that hierarchy. The
 * FastTree then asks for children and content on demand through two event handlers, which only
 * hand back what was prebuilt. Collections that are missing or empty get no group node, so the
 * tree shows only populated sections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace ASAP2Demo
{
    /// <summary>
    /// Dockable tool window holding a single FastTree; the handlers in InitializeComponent feed it
    /// from DiagNode objects.
    /// </summary>
    internal sealed class OdxTreeForm : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// Source of every node value; the tree keeps references into this model rather than copies
        /// of its data.
        /// </summary>
        readonly bravelia.Diagnose.ODX.ODXFile _odx;
        /// <summary>
        /// Built in the constructor and reused by OnShown to select the top of the tree.
        /// </summary>
        readonly DiagNode _root;
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Created only by InitializeComponent, so any constructor that touches it must run this()
        /// first.
        /// </summary>
        internal AppBase.FastTree Tree;

        /// <summary>
        /// Node whose image is fixed at construction from its value through GetImageIndex; text and
        /// name go unchanged to BaseNode.
        /// </summary>
        sealed class DiagNode : AppBase.FastTree.BaseNode
        {
            /// <summary>
            /// A null text or name is passed through as null.
            /// </summary>
            public DiagNode(object value, string text = null, string name = null)
                : base(value, GetImageIndex(value), text, name)
            {}
        }

        /// <summary>
        /// Image of the tree's image list: 0 for a folder (a list of ODX elements), 1 for an element.
        /// </summary>
        static int GetImageIndex(object value) => value is System.Collections.IEnumerable && !(value is string) ? 0 : 1;

        // Visual Studio needs the default constructor
        // ReSharper disable once UnusedMember.Local
        OdxTreeForm()
        {
            // Creates Tree and wires the on-demand handlers; the public constructor relies on this
            // having run.
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor so Tree exists before the node hierarchy is built and
        /// handed to it.
        /// </summary>
        public OdxTreeForm(bravelia.Diagnose.ODX.ODXFile odx) : this()
        {
            // The window icon is taken from a bitmap resource by converting it to an icon handle.
            Icon = Icon.FromHandle(AppBase.Properties.Resources.Filter2HS.GetHicon());

            _odx = odx;

            // Highlight is lightened twice, giving a pale selection color.
            Tree.SelectionColor = ControlPaint.Light(ControlPaint.LightLight(SystemColors.Highlight));

            // Item & Module
            _root = new DiagNode(_odx.ODX, System.IO.Path.GetFileNameWithoutExtension(_odx.SourceFile), _odx.ODX.MODEL_VERSION);

            // Without a diag layer container, the root gets only vehicle information and flash
            // children.
            var diagLC = _odx.ODX.DIAG_LAYER_CONTAINER;
            if(diagLC != null)
            {
                // Group nodes are built only under this container node, and only for collections
                // that have entries.
                var nDLC = _root.AddChild(new DiagNode(diagLC, null, null));

                if(diagLC.ADMIN_DATA != null)
                {
                    var nAdmD = nDLC.AddChild(new DiagNode(diagLC.ADMIN_DATA, AppBase.Properties.Resources.Strings.PkgInf_ADMIN_DATA, null));

                    // With a null list, ?.Count gives null, and null > 0 is false, so a missing
                    // list is handled the same as an empty one.
                    if(diagLC.ADMIN_DATA.DOC_REVISIONS?.Count > 0)
                    {
                        foreach(var docRevision in diagLC.ADMIN_DATA.DOC_REVISIONS)
                        {
                            nAdmD.AddChild(new DiagNode(docRevision, null, null));
                        }
                    }
                }
                // Each company node gets its team members as direct children, without a group node
                // in between.
                if(diagLC.COMPANY_DATAS?.Count > 0)
                {
                    var nComD = nDLC.AddChild(new DiagNode(diagLC.COMPANY_DATAS, AppBase.Properties.Resources.Strings.PkgInf_COMPANY_DATAS, null));
                    foreach(var companyData in diagLC.COMPANY_DATAS)
                    {
                        var nCom = nComD.AddChild(new DiagNode(companyData, null, null));
                        if(companyData.TEAM_MEMBERS?.Count > 0)
                        {
                            foreach(var teamMember in companyData.TEAM_MEMBERS)
                            {
                                nCom.AddChild(new DiagNode(teamMember, null, null));
                            }
                        }
                    }
                }

                if(diagLC.PROTOCOLS?.Count > 0)
                {
                    var protos = nDLC.AddChild(new DiagNode(diagLC.PROTOCOLS, AppBase.Properties.Resources.Strings.PkgInf_PROTOCOLS, null));
                    foreach(var proto in diagLC.PROTOCOLS)
                    {
                        protos.AddChild(new DiagNode(proto, null, null));
                    }
                }
                // FillNodes adds each base variant node with its own subtrees beneath this group.
                if(diagLC.BASE_VARIANTS?.Count > 0)
                {
                    var baseVars = nDLC.AddChild(new DiagNode(diagLC.BASE_VARIANTS, AppBase.Properties.Resources.Strings.PkgInf_BASEVARS, null));
                    foreach(var baseVar in diagLC.BASE_VARIANTS)
                    {
                        FillNodes(baseVars, baseVar);
                    }
                }
                if(diagLC.ECU_VARIANTS?.Count > 0)
                {
                    // The guard tests ECU_VARIANTS, but the group node's value, and so its image
                    // and content, is ECU_SHARED_DATAS, while the children are the ECU variants.
                    var ecuShared = nDLC.AddChild(new DiagNode(diagLC.ECU_SHARED_DATAS, AppBase.Properties.Resources.Strings.PkgInf_ECUSHARED, null));
                    foreach(var ecuVar in diagLC.ECU_VARIANTS)
                    {
                        FillNodes(ecuShared, ecuVar);
                    }
                }
            }

            var vehInfo = _odx.ODX.VEHICLE_INFO_SPEC;
            // Both the spec and a non-empty VEHICLE_INFORMATIONS array are required before any
            // vehicle node is built.
            if((vehInfo != null) && (vehInfo.VEHICLE_INFORMATIONS?.Length > 0))
            {
                var vehInf = _root.AddChild(new DiagNode(_odx.ODX.VEHICLE_INFO_SPEC?.VEHICLE_INFORMATIONS, AppBase.Properties.Resources.Strings.VInf, null));
                foreach(var info in _odx.ODX.VEHICLE_INFO_SPEC.VEHICLE_INFORMATIONS)
                {
                    var vehi = vehInf.AddChild(new DiagNode(info, null, null));
                    // Connectors get a group node; each connector then lists its pins directly
                    // beneath it.
                    if(info.VEHICLE_CONNECTORS?.Length > 0)
                    {
                        var vehiCons = vehi.AddChild(new DiagNode(info.VEHICLE_CONNECTORS, AppBase.Properties.Resources.Strings.VCons, null));
                        foreach(var vehiCon in info.VEHICLE_CONNECTORS)
                        {
                            var vehiCo = vehiCons.AddChild(new DiagNode(vehiCon, null, null));
                            if(vehiCon.VEHICLE_CONNECTOR_PINS?.Length > 0)
                            {
                                foreach(var vehiPin in vehiCon.VEHICLE_CONNECTOR_PINS)
                                {
                                    vehiCo.AddChild(new DiagNode(vehiPin, null, null));
                                }
                            }
                        }
                    }
                    // Each physical link lists its connector pin references as direct children.
                    if(info.PHYSICAL_VEHICLE_LINKS?.Length > 0)
                    {
                        var phVehLi = vehi.AddChild(new DiagNode(info.PHYSICAL_VEHICLE_LINKS, AppBase.Properties.Resources.Strings.PHVehLink, null));
                        foreach(var phVehLink in info.PHYSICAL_VEHICLE_LINKS)
                        {
                            var phVehLi2 = phVehLi.AddChild(new DiagNode(phVehLink, null, null));
                            foreach(var vehiPin in phVehLink.VehicleConnectorPinRefs)
                            {
                                phVehLi2.AddChild(new DiagNode(vehiPin, null, null));
                            }
                        }
                    }
                    // Logical links are leaves under their own group node.
                    if(info.LOGICAL_LINKS?.Length > 0)
                    {
                        var lLinks = vehi.AddChild(new DiagNode(info.LOGICAL_LINKS, AppBase.Properties.Resources.Strings.LLinks, null));
                        foreach(var lLink in info.LOGICAL_LINKS)
                        {
                            lLinks.AddChild(new DiagNode(lLink, null, null));
                        }
                    }
                }
            }
            // Flash data becomes a single leaf node under the root, labelled from the menu
            // resource.
            if(_odx.ODX.FLASH != null)
                _root.AddChild(new DiagNode(_odx.ODX.FLASH, Properties.Resources.MNU_FLASH, null));

            // The hierarchy must be complete before Build, because the children handler only
            // returns the prebuilt Childs lists.
            Tree.Build(_root);
            Tree.ExpandNode(_root, false);
            // Childs stays null when nothing was added, e.g. an ODX file with no container, no
            // vehicle information and no flash data.
            if(_root.Childs != null)
            {
                foreach(AppBase.FastTree.BaseNode n in _root.Childs)
                {
                    Tree.ExpandNode(n, false);
                }
            }
        }

        /// <summary>
        /// Selecting the root is left until the form is shown, after the tree has been built in the
        /// constructor.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Tree.SelectNode(_root, true);
        }

        /// <summary>
        /// Adds one variant node and fills its groups in a fixed order: protocols (base variants
        /// only), comparam refs, data dictionary, function classes, requests, positive responses,
        /// global negative responses (base variants only) and negative responses.
        /// </summary>
        void FillNodes(AppBase.FastTree.BaseNode root, bravelia.Diagnose.ODX.EcuVariant ecu)
        {
            var eVar = root.AddChild(new DiagNode(ecu, null, null));

            // Protocols
            if(ecu is bravelia.Diagnose.ODX.BaseVariant baseVar)
            {
                if(baseVar.Protocols?.Count > 0)
                {
                    var bVars = eVar.AddChild(new DiagNode(baseVar.Protocols, AppBase.Properties.Resources.Strings.PkgInf_PROTOCOLS, null));
                    foreach(var proto in baseVar.Protocols)
                    {
                        bVars.AddChild(new DiagNode(proto, null, null));
                    }
                }
            }

            // Comparam references
            if(ecu.ComparamRefs.Count > 0)
            {
                var compR = eVar.AddChild(new DiagNode(ecu.ComparamRefs, "Comparam refs", null));
                foreach(var compRef in ecu.ComparamRefs)
                {
                    compR.AddChild(new DiagNode(compRef, null, null));
                }
            }

            // Diag Data Dictionary
            if(ecu.DiagDataDictionarySpec != null)
            {
                var dDDSpec = eVar.AddChild(new DiagNode(ecu.DiagDataDictionarySpec, AppBase.Properties.Resources.Strings.PkgInf_DDDSpec, null));
                if(ecu.DiagDataDictionarySpec.DataObjectProps.Count > 0)
                {
                    var baseVars = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.DataObjectProps, AppBase.Properties.Resources.Strings.PkgInf_DataObjectProp, null));
                    foreach(var dataObjectProp in ecu.DiagDataDictionarySpec.DataObjectProps)
                    {
                        baseVars.AddChild(new DiagNode(dataObjectProp, null, null));
                    }
                }
                if(ecu.DiagDataDictionarySpec.DtcDops.Count > 0)
                {
                    var dtcDops = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.DtcDops, AppBase.Properties.Resources.Strings.PkgInf_DTCDOPS, null));

                    foreach(var dtcDop in ecu.DiagDataDictionarySpec.DtcDops)
                    {
                        var nDtcDop = dtcDops.AddChild(new DiagNode(dtcDop, null, null));
                        // Dtcs is read through .Values, and each DTC node shows its TEXT as the
                        // label.
                        foreach(var dtc in dtcDop.Dtcs.Values)
                        {
                            nDtcDop.AddChild(new DiagNode(dtc, dtc.TEXT, null));
                        }
                    }
                }
                if(ecu.DiagDataDictionarySpec.DynamicLengthFields.Count > 0)
                {
                    var dlFields = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.DynamicLengthFields, AppBase.Properties.Resources.Strings.PkgInf_DynamicLengthFields, null));
                    foreach(var dlField in ecu.DiagDataDictionarySpec.DynamicLengthFields)
                    {
                        dlFields.AddChild(new DiagNode(dlField, null, null));
                    }
                }
                if(ecu.DiagDataDictionarySpec.EndOfPDUFields.Count > 0)
                {
                    var eopFields = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.EndOfPDUFields, AppBase.Properties.Resources.Strings.PkgInf_EndOfPDUFields, null));
                    foreach(var eopField in ecu.DiagDataDictionarySpec.EndOfPDUFields)
                    {
                        eopFields.AddChild(new DiagNode(eopField, null, null));
                    }
                }
                if(ecu.DiagDataDictionarySpec.EnvDataDescs.Count > 0)
                {
                    var envs = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.EnvDataDescs, AppBase.Properties.Resources.Strings.PkgInf_EnvDataDescs, null));
                    foreach(var env in ecu.DiagDataDictionarySpec.EnvDataDescs)
                    {
                        var nEnv = envs.AddChild(new DiagNode(env, null, null));
                        if(env.ENV_DATAS?.Count > 0)
                        {
                            foreach(var envData in env.ENV_DATAS)
                            {
                                nEnv.AddChild(new DiagNode(envData, null, null));
                            }
                        }
                    }
                }
                if(ecu.DiagDataDictionarySpec.Muxs.Count > 0)
                {
                    var envs = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.Muxs, AppBase.Properties.Resources.Strings.PkgInf_Muxs, null));
                    foreach(var env in ecu.DiagDataDictionarySpec.Muxs)
                    {
                        envs.AddChild(new DiagNode(env, null, null));
                    }
                }
                // Physical dimensions and units both come from UnitSpec but are placed as separate
                // groups, with units last.
                if(ecu.DiagDataDictionarySpec.UnitSpec.PhysicalDimensions.Count > 0)
                {
                    var units = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.UnitSpec.PhysicalDimensions, AppBase.Properties.Resources.Strings.PkgInf_PHYSDIMS, null));

                    foreach(var unit in ecu.DiagDataDictionarySpec.UnitSpec.PhysicalDimensions)
                    {
                        units.AddChild(new DiagNode(unit, null, null));
                    }
                }
                if(ecu.DiagDataDictionarySpec.Structures.Count > 0)
                {
                    var structs = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.Structures, AppBase.Properties.Resources.Strings.PkgInf_Structures, null));
                    foreach(var structure in ecu.DiagDataDictionarySpec.Structures)
                    {
                        // Structures whose IS_VISIBLE is false are drawn in gray; static fields
                        // below follow the same rule.
                        structs.AddChild(new DiagNode(structure, null, null) {ForeColor = structure.IS_VISIBLE ? SystemColors.WindowText : Color.Gray});
                    }
                }
                if(ecu.DiagDataDictionarySpec.StaticFields.Count > 0)
                {
                    var stFields = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.StaticFields, AppBase.Properties.Resources.Strings.PkgInf_StaticFields, null));
                    foreach(var stField in ecu.DiagDataDictionarySpec.StaticFields)
                    {
                        stFields.AddChild(new DiagNode(stField, null, null) {ForeColor = stField.IS_VISIBLE ? SystemColors.WindowText : Color.Gray});
                    }
                }
                if(ecu.DiagDataDictionarySpec.Tables.Count > 0)
                {
                    var tables = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.Tables, AppBase.Properties.Resources.Strings.PkgInf_Tables, null));
                    foreach(var table in ecu.DiagDataDictionarySpec.Tables)
                    {
                        tables.AddChild(new DiagNode(table, null, null));
                    }
                }
                // Units;
                if(ecu.DiagDataDictionarySpec.UnitSpec.Units.Count > 0)
                {
                    var units = dDDSpec.AddChild(new DiagNode(ecu.DiagDataDictionarySpec.UnitSpec?.Units, AppBase.Properties.Resources.Strings.PkgInf_UNITS, null));
                    foreach(var unit in ecu.DiagDataDictionarySpec.UnitSpec.Units)
                    {
                        units.AddChild(new DiagNode(unit, null, null));
                    }
                }
            }

            // Funct classes
            if(ecu.FunctClasses.Count > 0)
            {
                // For each function class, every diag service is scanned, and the services that
                // reference that class are attached beneath it. A service referencing classes A
                // and B therefore appears under both. The work grows as classes × services ×
                // references.
                var fncs = eVar.AddChild(new DiagNode(ecu.FunctClasses, AppBase.Properties.Resources.Strings.PkgInf_FNCs, null));

                foreach(var fnf in ecu.FunctClasses)
                {
                    var nFnff = fncs.AddChild(new DiagNode(fnf, null, null));

                    foreach(var service in ecu.DiagServices)
                    {
                        foreach(var fnfRef in service.FunctClassRefs)
                        {
                            // Casting to object forces a reference comparison, so any overloaded
                            // == on the reference type is bypassed.
                            if((object)fnfRef != (object)fnf)
                                continue;

                            var nService = nFnff.AddChild(new DiagNode(service, null, null));
                            // A service without a request stays a leaf; the break stops scanning
                            // its references, so it is added once per class.
                            if(service.RequestRef == null)
                                break;

                            // The single request is wrapped in a one-element array so the
                            // container overload can add it with its parameters.
                            FillNodes(nService, new bravelia.Diagnose.ODX.ParamContainer[] {service.RequestRef});
                            break;
                        }
                    }
                }
            }

            if(ecu.Requests.Count > 0)
            {
                var neg = eVar.AddChild(new DiagNode(ecu.Requests, AppBase.Properties.Resources.Strings.PkgInf_REQS, null));
                FillNodes(neg, ecu.Requests);
            }
            if(ecu.PosResponses.Count > 0)
            {
                var neg = eVar.AddChild(new DiagNode(ecu.PosResponses, AppBase.Properties.Resources.Strings.PkgInf_POSRESPS, null));
                FillNodes(neg, ecu.PosResponses);
            }
            // Global negative responses use the same label as NegResponses, so a base variant can
            // show two groups with identical text.
            if((ecu is bravelia.Diagnose.ODX.BaseVariant basev) && (basev.GLOBAL_NEG_RESPONSES?.Count > 0))
            {
                var neg = eVar.AddChild(new DiagNode(basev.GLOBAL_NEG_RESPONSES, AppBase.Properties.Resources.Strings.PkgInf_NEGRESPS, null));
                FillNodes(neg, basev.GLOBAL_NEG_RESPONSES);
            }

            if(ecu.NegResponses.Count > 0)
            {
                var neg = eVar.AddChild(new DiagNode(ecu.NegResponses, AppBase.Properties.Resources.Strings.PkgInf_NEGRESPS, null));
                FillNodes(neg, ecu.NegResponses);
            }
        }

        /// <summary>
        /// Adds each container as a node and its parameters as leaves under it.
        /// </summary>
        static void FillNodes(AppBase.FastTree.BaseNode root, IEnumerable<bravelia.Diagnose.ODX.ParamContainer> containers)
        {
            foreach(var reqs in containers)
            {
                var nReq = root.AddChild(new DiagNode(reqs, null, null));

                // With >= 0, any non-null PARAMS list passes, including an empty one; a null list
                // is skipped.
                if(reqs.PARAMS?.Count >= 0)
                {
                    foreach(var par in reqs.PARAMS)
                    {
                        nReq.AddChild(new DiagNode(par, null, null));
                    }
                }
            }
        }

        /// <summary>
        /// The cast holds because every node built by this form is a DiagNode.
        /// </summary>
        void tree_NodeChildrenNeeded(object sender, AppBase.NodeChildrenNeededEventArgs e)
        {
            e.Children = ((DiagNode)e.Node).Childs;
        }

        /// <summary>
        /// Content comes from the node's own Content, set up by BaseNode from the value passed at
        /// construction.
        /// </summary>
        void tree_NodeContentNeeded(object sender, AppBase.ContentNodeEventArgs e) { e.Result = ((DiagNode)e.Node).Content; }

        /// <summary>
        /// Disposes the designer container before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a tree that fills the form and shows tooltips only on demand. The window can
        /// float or dock to any edge but not to the document area, and its close button is hidden.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Tree = new AppBase.FastTree();
            SuspendLayout();
            //
            // Tree
            //
            Tree.ShowToolTips = false;
            Tree.EnableOnDemandToolTip = true;
            Tree.ShowRootNode = true;
            Tree.Dock = DockStyle.Fill;
            Tree.Location = new Point(100, 23);
            Tree.Name = "Tree";
            Tree.Size = new Size(111, 332);
            Tree.TabIndex = 2;
            Tree.NodeChildrenNeeded += tree_NodeChildrenNeeded;
            Tree.NodeContentNeeded += tree_NodeContentNeeded;
            //
            // OdxTreeForm
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 443);
            CloseButtonVisible = false;
            Controls.Add(Tree);
            DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Float
                | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft
                | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight
                | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop
                | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom;
            Name = "OdxTreeForm";
            Text = "OdxTreeForm";
            ShowIcon = false;
            ResumeLayout(false);
        }
    }
}
