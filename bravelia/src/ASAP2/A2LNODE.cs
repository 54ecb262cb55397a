using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace bravelia.ASAP2
{
    /// <summary>
    /// Name and description of a node, as shown in tooltips.
    /// </summary>
    public interface IA2LDescription
    {
        string Name { get; }
        string Description { get; }
        string getDescriptionAndAnnotation(bool withName, int maxLines);
    }

    public sealed class ModelChangedEventArgs : EventArgs
    {
        public readonly IList<A2LNODE> Nodes;
        public readonly A2LChangedType Type;
        public ModelChangedEventArgs(IList<A2LNODE> nodes, A2LChangedType type)
        {
            Nodes = nodes;
            Type = type;
        }
    }

    /// <summary>
    /// Asks the view for text to add to a node's description; the node is the sender.
    /// </summary>
    public sealed class AdditiveDescriptionEventArgs : EventArgs
    {
        public string DescriptionAddition;
    }

    /// <summary>
    /// A block of an A2L file (/begin KEYWORD ... /end KEYWORD).
    /// The block's own tokens are kept as read (strings with their quotes): the fixed parameters
    /// first, then the optional keywords with their arguments. The typed properties read and write
    /// these tokens, so the writer puts out what was read plus what was changed.
    /// </summary>
    public class A2LNODE
    {
        internal string mKeyword;
        /// <summary>
        /// Written as a keyword line, not as a /begin block (a tag the model keeps as a node).
        /// </summary>
        internal bool mInline;
        internal List<string> mTokens = new List<string>();
        private A2LChangedType mChangedType;

        /// <summary>
        /// Compares by name (ordinal).
        /// </summary>
        public static readonly Comparison<A2LNODE> sortByName = (a, b) => string.CompareOrdinal(a.Name, b.Name);

        /// <summary>
        /// Compares by type, then by name.
        /// </summary>
        public static readonly Comparison<A2LNODE> sortByTypeAndName = (a, b) =>
        {
            int res = a.Type.CompareTo(b.Type);
            return res != 0 ? res : string.CompareOrdinal(a.Name, b.Name);
        };

        protected A2LNODE(A2LType type, string defaultTokens = null)
        {
            Type = type;
            mKeyword = type.ToString();
            if (defaultTokens != null)
                mTokens.AddRange(A2LParser.tokenize(defaultTokens));
        }

        /// <summary>
        /// A node of a block type the model has no class for.
        /// </summary>
        internal A2LNODE(string keyword)
        {
            A2LType type;
            Type = Enum.TryParse(keyword, out type) ? type : A2LType.UNKNOWN;
            mKeyword = keyword;
        }

        /// <summary>
        /// Deep copy of src, to be placed under parent (parent is not changed here).
        /// </summary>
        protected A2LNODE(A2LNODE src, A2LNODE parent)
        {
            Type = src.Type;
            mKeyword = src.mKeyword;
            mTokens.AddRange(src.mTokens);
            Parent = parent;
            StartLine = src.StartLine;
            EndLine = src.EndLine;
            IsInstanced = src.IsInstanced;
            if (src.Childs != null)
            {
                Childs = new List<A2LNODE>();
                foreach (A2LNODE child in src.Childs)
                {
                    A2LNODE copy = A2LParser.copyNode(child, this);
                    Childs.Add(copy);
                }
            }
        }

        /// <summary>
        /// Copy of a node of a block type the model has no class for.
        /// </summary>
        internal A2LNODE(A2LNODE src, A2LNODE parent, bool generic) : this(src, parent) { }

        /// <summary>
        /// The IF_DATA this node is part of (null outside IF_DATA).
        /// </summary>
        internal A2LIF_DATA getIfData()
        {
            return this as A2LIF_DATA ?? getParent<A2LIF_DATA>();
        }

        #region Properties
        [Category("General"), ReadOnly(true)]
        public A2LType Type { get; internal set; }

        /// <summary>
        /// The block's keyword as written in the file.
        /// </summary>
        [Browsable(false)]
        public string Keyword => mKeyword;

        [Category("General")]
        public virtual string Name
        {
            get { return mKeyword; }
            set { }
        }

        [Browsable(false)]
        public A2LNODE Parent { get; internal set; }

        [Browsable(false)]
        public List<A2LNODE> Childs { get; set; }

        [Browsable(false)]
        public object Tag { get; set; }

        /// <summary>
        /// Source lines (0-based) of /begin and /end in the parsed text (A2LParser.TmpFileName).
        /// </summary>
        [Browsable(false)]
        public int StartLine { get; set; }
        [Browsable(false)]
        public int EndLine { get; set; }

        /// <summary>
        /// True for nodes built from an INSTANCE; they are not edited.
        /// </summary>
        [Browsable(false)]
        public bool IsInstanced { get; internal set; }

        /// <summary>
        /// Setting a change raises the project's ModelChanged event.
        /// </summary>
        [Browsable(false)]
        public A2LChangedType ChangedType
        {
            get { return mChangedType; }
            set
            {
                mChangedType = value;
                if (value != A2LChangedType.None)
                    getParent<A2LPROJECT>()?.onModelChanged(new List<A2LNODE> { this }, value);
            }
        }

        /// <summary>
        /// The parameters of the block as read, e.g. for unknown blocks and IF_DATA contents.
        /// </summary>
        [Browsable(false)]
        public IList<string> Tokens => mTokens;

        [Browsable(false)]
        public A2LPROJECT Project => this as A2LPROJECT ?? getParent<A2LPROJECT>();
        #endregion

        #region Tree
        /// <summary>
        /// First child of type T; deep searches the whole subtree.
        /// </summary>
        public T getNode<T>(bool deep = false) where T : A2LNODE
        {
            if (Childs == null)
                return null;
            foreach (A2LNODE child in Childs)
            {
                if (child is T found)
                    return found;
            }
            if (deep)
            {
                foreach (A2LNODE child in Childs)
                {
                    T found = child.getNode<T>(true);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        /// <summary>
        /// All children of type T; deep searches the whole subtree.
        /// </summary>
        public List<T> getNodeList<T>(bool deep = false) where T : A2LNODE
        {
            var list = new List<T>();
            if (deep)
                list.AddRange(enumChildNodes<T>());
            else if (Childs != null)
                list.AddRange(Childs.OfType<T>());
            return list;
        }

        /// <summary>
        /// Enumerates all nodes of type T below this node (depth first).
        /// </summary>
        public IEnumerable<T> enumChildNodes<T>() where T : A2LNODE
        {
            if (Childs == null)
                yield break;
            foreach (A2LNODE child in Childs)
            {
                if (child is T found)
                    yield return found;
                foreach (T sub in child.enumChildNodes<T>())
                    yield return sub;
            }
        }

        /// <summary>
        /// Nearest ancestor of type T.
        /// </summary>
        public T getParent<T>() where T : A2LNODE
        {
            for (A2LNODE node = Parent; node != null; node = node.Parent)
            {
                if (node is T found)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Adds a child; with notify, the node counts as added to the model (dictionaries and
        /// ModelChanged).
        /// </summary>
        public void addChild(A2LNODE node, bool notify)
        {
            if (Childs == null)
                Childs = new List<A2LNODE>();
            node.Parent = this;
            Childs.Add(node);
            A2LPROJECT project = Project;
            if (project == null)
                return;
            project.register(node);
            if (notify)
            {
                node.mChangedType = A2LChangedType.Added;
                project.onModelChanged(new List<A2LNODE> { node }, A2LChangedType.Added);
            }
        }

        /// <summary>
        /// Removes a node from its parent and from the project's dictionaries.
        /// </summary>
        public static void deleteFromModel(A2LNODE node)
        {
            A2LNODE parent = node.Parent;
            if (parent == null)
                return;
            A2LPROJECT project = node.Project;
            parent.Childs?.Remove(node);
            if (project != null)
            {
                project.unregister(node);
                project.onModelChanged(new List<A2LNODE> { node }, A2LChangedType.Removed);
            }
            node.Parent = null;
        }

        /// <summary>
        /// The nodes that refer to this node by its name (conversions, record layouts, axes,
        /// function and group lists, ...).
        /// </summary>
        public IEnumerable<A2LNODE> getRefNodes()
        {
            A2LPROJECT project = Project;
            if (project == null || !(this is A2LNAMEDNODE))
                return Enumerable.Empty<A2LNODE>();
            string name = Name;
            return project.enumChildNodes<A2LNODE>().Where(n => n != this && n.refersTo(name, this)).Select(n => n is A2LNAMEDNODE ? n : (A2LNODE)n.getParent<A2LNAMEDNODE>() ?? n).Distinct();
        }

        /// <summary>
        /// The functions and groups that list this node.
        /// </summary>
        public IEnumerable<A2LREFBASE> getRefFunctions()
        {
            return getRefNodes().OfType<A2LREFBASE>();
        }

        /// <summary>
        /// True if this node names target in one of its reference parameters.
        /// </summary>
        internal virtual bool refersTo(string name, A2LNODE target)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Called when the block's /end is read.
        /// </summary>
        internal virtual void onParsed()
        {
        }

        #region Tokens
        /// <summary>
        /// Number of fixed parameters before the optional keywords (-1: all tokens are parameters).
        /// </summary>
        internal virtual int FixedCount => A2LKeywords.getFixedCount(mKeyword);

        /// <summary>
        /// The keywords that start an optional part in this block.
        /// </summary>
        internal virtual HashSet<string> KeywordSet => A2LKeywords.Std;

        protected string getPar(int idx)
        {
            return idx < mTokens.Count ? mTokens[idx] : null;
        }

        protected void setPar(int idx, string raw)
        {
            while (mTokens.Count <= idx)
                mTokens.Add("0");
            mTokens[idx] = raw;
        }

        private int findKw(string kw, int from)
        {
            int fixedCount = FixedCount;
            if (fixedCount < 0)
                fixedCount = 0;
            for (int i = Math.Max(from, fixedCount); i < mTokens.Count; i++)
            {
                if (mTokens[i] == kw)
                    return i;
            }
            return -1;
        }

        private int kwEnd(int idx)
        {
            HashSet<string> set = KeywordSet;
            int end = idx + 1;
            while (end < mTokens.Count && !set.Contains(mTokens[end]))
                end++;
            return end;
        }

        /// <summary>
        /// The arguments of an optional keyword, or null if it is not there.
        /// </summary>
        protected List<string> getKw(string kw)
        {
            int idx = findKw(kw, 0);
            if (idx < 0)
                return null;
            return mTokens.GetRange(idx + 1, kwEnd(idx) - idx - 1);
        }

        /// <summary>
        /// The arguments of every occurrence of a keyword.
        /// </summary>
        protected List<List<string>> getKwAll(string kw)
        {
            var result = new List<List<string>>();
            for (int idx = findKw(kw, 0); idx >= 0; idx = findKw(kw, idx + 1))
                result.Add(mTokens.GetRange(idx + 1, kwEnd(idx) - idx - 1));
            return result;
        }

        protected bool hasKw(string kw)
        {
            return findKw(kw, 0) >= 0;
        }

        /// <summary>
        /// Sets an optional keyword's arguments; null removes the keyword.
        /// </summary>
        protected void setKw(string kw, params string[] args)
        {
            int idx = findKw(kw, 0);
            if (idx >= 0)
                mTokens.RemoveRange(idx, kwEnd(idx) - idx);
            else
                idx = mTokens.Count;
            if (args == null)
                return;
            mTokens.Insert(idx, kw);
            mTokens.InsertRange(idx + 1, args);
        }

        protected string getKwStr(string kw)
        {
            List<string> args = getKw(kw);
            return args != null && args.Count > 0 ? unquote(args[0]) : null;
        }

        protected void setKwStr(string kw, string value)
        {
            setKw(kw, value == null ? null : new[] { quote(value) });
        }

        protected string getKwIdent(string kw)
        {
            List<string> args = getKw(kw);
            return args != null && args.Count > 0 ? args[0] : null;
        }

        protected void setKwIdent(string kw, string value)
        {
            setKw(kw, string.IsNullOrEmpty(value) ? null : new[] { value });
        }

        protected long getKwNum(string kw, long def)
        {
            List<string> args = getKw(kw);
            return args != null && args.Count > 0 ? toLong(args[0]) : def;
        }

        protected double getKwDouble(string kw, double def)
        {
            List<string> args = getKw(kw);
            return args != null && args.Count > 0 ? toDouble(args[0]) : def;
        }

        protected T getKwEnum<T>(string kw, T def) where T : struct
        {
            T value;
            string text = getKwIdent(kw);
            return text != null && Enum.TryParse(text, out value) ? value : def;
        }

        protected T getParEnum<T>(int idx, T def) where T : struct
        {
            T value;
            string text = getPar(idx);
            return text != null && Enum.TryParse(text, out value) ? value : def;
        }
        #endregion

        #region Values
        internal static string unquote(string raw)
        {
            if (raw == null || raw.Length < 2 || raw[0] != '"')
                return raw;
            var sb = new StringBuilder(raw.Length);
            for (int i = 1; i < raw.Length - 1; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length - 1)
                {
                    char n = raw[++i];
                    switch (n)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        default: sb.Append(n); break;
                    }
                }
                else if (c == '"' && i + 1 < raw.Length - 1 && raw[i + 1] == '"')
                {
                    sb.Append('"');
                    i++;
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        internal static string quote(string value)
        {
            if (value == null)
                value = string.Empty;
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t") + "\"";
        }

        internal static long toLong(string raw)
        {
            long result;
            if (raw == null)
                return 0;
            if (raw.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                ulong u;
                return ulong.TryParse(raw.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out u) ? (long)u : 0;
            }
            if (long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return (long)toDouble(raw);
        }

        internal static double toDouble(string raw)
        {
            double result;
            if (raw == null)
                return 0;
            if (raw.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return toLong(raw);
            return double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        internal static bool isNumber(string raw)
        {
            double d;
            return raw != null && (raw.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                || double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out d));
        }

        internal static string numText(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static string toHex(long value)
        {
            return "0x" + value.ToString("X", CultureInfo.InvariantCulture);
        }
        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
