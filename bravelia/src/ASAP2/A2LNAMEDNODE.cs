using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using bravelia.Helpers;

namespace bravelia.ASAP2
{
    /// <summary>
    /// A block whose first parameter is its name (and, for most, the second its description).
    /// </summary>
    public partial class A2LNAMEDNODE : A2LNODE, IA2LDescription
    {
        protected A2LNAMEDNODE(A2LType type, string defaultTokens) : base(type, defaultTokens) { }
        protected A2LNAMEDNODE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("General")]
        public override string Name
        {
            get { return getPar(0); }
            set
            {
                string old = getPar(0);
                // Setting the same name returns here and never touches the project's dictionaries.
                if (old == value)
                    return;
                // Only a node in the model is in the project's dictionaries (a copy being edited is not).
                A2LPROJECT project = Parent?.Childs?.Contains(this) == true ? Project : null;
                // The node leaves the project's dictionaries before the rename and re-enters them
                // after it, so unregister sees the old name and register sees the new one.
                project?.unregister(this);
                setPar(0, value);
                project?.register(this);
            }
        }

        /// <summary>
        /// Position of the description (LONG_IDENTIFIER) among the parameters, -1 if none.
        /// </summary>
        internal virtual int DescriptionIndex => 1;

        [Category("General")]
        public virtual string Description
        {
            // Without a description slot the getter gives null and the setter does nothing.
            get { return DescriptionIndex < 0 ? null : unquote(getPar(DescriptionIndex)); }
            set { if (DescriptionIndex >= 0) setPar(DescriptionIndex, quote(value)); }
        }

        /// <summary>
        /// Description, the texts of the annotations and what the view adds, cut to maxLines.
        /// </summary>
        public string getDescriptionAndAnnotation(bool withName, int maxLines)
        {
            var lines = new List<string>();
            if (withName)
                lines.Add(Name);
            if (!string.IsNullOrEmpty(Description))
                lines.AddRange(Description.Split('\n'));
            foreach (A2LANNOTATION anno in getNodeList<A2LANNOTATION>())
            {
                if (!string.IsNullOrEmpty(anno.Label))
                    lines.Add(anno.Label + ":");
                A2LANNOTATION_TEXT text = anno.getNode<A2LANNOTATION_TEXT>();
                if (text != null && !string.IsNullOrEmpty(text.Text))
                    lines.AddRange(text.Text.Split('\n'));
            }
            // A node outside a project gets no addition.
            string addition = Project?.getAdditiveDescription(this);
            if (!string.IsNullOrEmpty(addition))
                lines.Add(addition);
            // A maxLines of zero or less means no limit. With maxLines 3 and 5 lines, the first 3
            // are kept and "..." is added, giving 4 lines.
            if (maxLines > 0 && lines.Count > maxLines)
            {
                lines.RemoveRange(maxLines, lines.Count - maxLines);
                lines.Add("...");
            }
            return string.Join("\n", lines);
        }
    }

    /// <summary>
    /// A list of names (REF_CHARACTERISTIC, REF_MEASUREMENT, SUB_FUNCTION, ...).
    /// </summary>
    public partial class A2LREFERENCE : A2LNODE
    {
        public A2LREFERENCE() : this(A2LType.REF_CHARACTERISTIC) { }
        internal A2LREFERENCE(A2LType type) : base(type) { }
        internal A2LREFERENCE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount => -1;

        /// <summary>
        /// The names in the list.
        /// </summary>
        [Category("References")]
        public List<string> References
        {
            // This returns a copy, so changes to the returned list do nothing until it is assigned
            // back. Assigning null empties the list.
            get { return new List<string>(mTokens); }
            set
            {
                mTokens.Clear();
                if (value != null)
                    mTokens.AddRange(value);
            }
        }

        /// <summary>
        /// The listed nodes found in the project (names that are not found are left out).
        /// </summary>
        [Browsable(false)]
        public IList<A2LNAMEDNODE> ReferencedNodes
        {
            get
            {
                var result = new List<A2LNAMEDNODE>();
                A2LPROJECT project = Project;
                if (project == null)
                    return result;
                foreach (string name in mTokens)
                {
                    // The lookup depends on this list's Type, so the same name can resolve
                    // differently in different kinds of list.
                    A2LNAMEDNODE node = project.findReferenced(Type, name);
                    if (node != null)
                        result.Add(node);
                }
                return result;
            }
        }

        internal override bool refersTo(string name, A2LNODE target)
        {
            // The name test comes first and is cheap. A matching name alone is not enough: the
            // name must also resolve, through this list's type, to this very target.
            return mTokens.Contains(name) && ReferencedNodes.Contains(target);
        }
    }

    public partial class A2LDEF_CHARACTERISTIC : A2LREFERENCE
    {
        public A2LDEF_CHARACTERISTIC() : base(A2LType.DEF_CHARACTERISTIC) { }
        public A2LDEF_CHARACTERISTIC(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    public partial class A2LREF_CHARACTERISTIC : A2LREFERENCE
    {
        public A2LREF_CHARACTERISTIC() : base(A2LType.REF_CHARACTERISTIC) { }
        public A2LREF_CHARACTERISTIC(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    public partial class A2LIN_MEASUREMENT : A2LREFERENCE
    {
        public A2LIN_MEASUREMENT() : base(A2LType.IN_MEASUREMENT) { }
        public A2LIN_MEASUREMENT(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    public partial class A2LOUT_MEASUREMENT : A2LREFERENCE
    {
        public A2LOUT_MEASUREMENT() : base(A2LType.OUT_MEASUREMENT) { }
        public A2LOUT_MEASUREMENT(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    public partial class A2LLOC_MEASUREMENT : A2LREFERENCE
    {
        public A2LLOC_MEASUREMENT() : base(A2LType.LOC_MEASUREMENT) { }
        public A2LLOC_MEASUREMENT(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    public partial class A2LREF_MEASUREMENT : A2LREFERENCE
    {
        public A2LREF_MEASUREMENT() : base(A2LType.REF_MEASUREMENT) { }
        public A2LREF_MEASUREMENT(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    public partial class A2LSUB_FUNCTION : A2LREFERENCE
    {
        public A2LSUB_FUNCTION() : base(A2LType.SUB_FUNCTION) { }
        public A2LSUB_FUNCTION(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    public partial class A2LSUB_GROUP : A2LREFERENCE
    {
        public A2LSUB_GROUP() : base(A2LType.SUB_GROUP) { }
        public A2LSUB_GROUP(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    /// <summary>
    /// FUNCTION_LIST of a characteristic, measurement or axis.
    /// </summary>
    public partial class A2LFUNCTION_LIST : A2LREFERENCE
    {
        public A2LFUNCTION_LIST() : base(A2LType.FUNCTION_LIST) { }
        public A2LFUNCTION_LIST(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    /// <summary>
    /// Base of FUNCTION and GROUP: a named node holding lists of references.
    /// </summary>
    public partial class A2LREFBASE : A2LNAMEDNODE
    {
        protected A2LREFBASE(A2LType type, string defaultTokens) : base(type, defaultTokens) { }
        protected A2LREFBASE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// All nodes its reference lists name.
        /// </summary>
        [Browsable(false)]
        public IList<A2LNAMEDNODE> ReferencedNodes
        {
            // FUNCTION_LIST entries are left out of this union. Distinct keeps a node named in
            // several lists only once: REF_CHARACTERISTIC A B plus DEF_CHARACTERISTIC A gives A,
            // B.
            get { return getNodeList<A2LREFERENCE>().Where(r => !(r is A2LFUNCTION_LIST)).SelectMany(r => r.ReferencedNodes).Distinct().ToList(); }
        }
    }

    public partial class A2LFUNCTION : A2LREFBASE
    {
        public A2LFUNCTION() : base(A2LType.FUNCTION, "NewFunction \"\"") { }
        public A2LFUNCTION(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("General")]
        public string Version
        {
            get { return getKwStr("FUNCTION_VERSION"); }
            // An empty or null value is passed on as null, which drops FUNCTION_VERSION instead of
            // storing an empty value.
            set { setKwStr("FUNCTION_VERSION", string.IsNullOrEmpty(value) ? null : value); }
        }
    }

    public partial class A2LGROUP : A2LREFBASE
    {
        public A2LGROUP() : base(A2LType.GROUP, "NewGroup \"\"") { }
        public A2LGROUP(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// A root group (ROOT keyword).
        /// </summary>
        [Category("General")]
        public bool Root
        {
            get { return hasKw("ROOT"); }
            // True gives ROOT with no parameters, and false passes null, which drops the keyword.
            set { setKw("ROOT", value ? new string[0] : null); }
        }
    }

    public partial class A2LANNOTATION : A2LNODE
    {
        public A2LANNOTATION() : base(A2LType.ANNOTATION) { }
        public A2LANNOTATION(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount => 0;

        /// <summary>
        /// An annotation without a label is named by its keyword.
        /// </summary>
        public override string Name => Label ?? mKeyword;

        [Category("General")]
        public string Label
        {
            get { return getKwStr("ANNOTATION_LABEL"); }
            // An empty or null label is passed on as null, so the keyword is removed and Name
            // falls back to the keyword.
            set { setKwStr("ANNOTATION_LABEL", string.IsNullOrEmpty(value) ? null : value); }
        }

        [Category("General")]
        public string Origin
        {
            get { return getKwStr("ANNOTATION_ORIGIN"); }
            set { setKwStr("ANNOTATION_ORIGIN", string.IsNullOrEmpty(value) ? null : value); }
        }
    }

    /// <summary>
    /// The text lines of an annotation.
    /// </summary>
    public partial class A2LANNOTATION_TEXT : A2LNODE
    {
        public A2LANNOTATION_TEXT() : base(A2LType.ANNOTATION_TEXT) { }
        public A2LANNOTATION_TEXT(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount => -1;

        [Category("General")]
        public string Text
        {
            // Each token is one quoted line. Setting "a\nb" stores two tokens, an empty string
            // stores one empty token, and null clears all of them.
            get { return string.Join("\n", mTokens.Select(unquote)); }
            set
            {
                mTokens.Clear();
                if (value != null)
                    mTokens.AddRange(value.Split('\n').Select(quote));
            }
        }
    }
}
