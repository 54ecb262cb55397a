/*
 * Keeps one name-keyed dictionary per kind of A2L object so names can be looked up without walking
 * the tree. register walks a subtree and enters each named node into the dictionary chosen by its
 * runtime type through put. When a later node takes a name already held in that dictionary, it is
 * recorded in mDuplicates instead, and the first holder stays. unregister drops only entries that
 * point at the exact nodes being removed, and findReferenced resolves reference-list names through
 * the dictionaries. Both events pass notifications and description requests on to subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace bravelia.ASAP2
{
    /// <summary>
    /// The root of an A2L file. Holds name-keyed dictionaries of the module's objects, kept up to
    /// date when nodes are added, renamed or deleted.
    /// </summary>
    public partial class A2LPROJECT : A2LNAMEDNODE
    {
        /// <summary>
        /// Filled by register and emptied by unregister or clearDicts; each name maps to the first
        /// node registered under it. findReferenced reads this one for both characteristic
        /// reference lists.
        /// </summary>
        public readonly Dictionary<string, A2LRECORD_LAYOUT_REF> CharDict = new Dictionary<string, A2LRECORD_LAYOUT_REF>();
        public readonly Dictionary<string, A2LMEASUREMENT> MeasDict = new Dictionary<string, A2LMEASUREMENT>();
        public readonly Dictionary<string, A2LCOMPU_METHOD> CompDict = new Dictionary<string, A2LCOMPU_METHOD>();
        public readonly Dictionary<string, A2LCOMPU_TAB> CompTabDict = new Dictionary<string, A2LCOMPU_TAB>();
        public readonly Dictionary<string, A2LCOMPU_VTAB> CompVTabDict = new Dictionary<string, A2LCOMPU_VTAB>();
        public readonly Dictionary<string, A2LCOMPU_VTAB_RANGE> CompVTabRangeDict = new Dictionary<string, A2LCOMPU_VTAB_RANGE>();
        public readonly Dictionary<string, A2LFUNCTION> FuncDict = new Dictionary<string, A2LFUNCTION>();
        public readonly Dictionary<string, A2LGROUP> GroupDict = new Dictionary<string, A2LGROUP>();
        public readonly Dictionary<string, A2LRECORD_LAYOUT> RecLayDict = new Dictionary<string, A2LRECORD_LAYOUT>();
        public readonly Dictionary<string, A2LUNIT> UnitDict = new Dictionary<string, A2LUNIT>();
        public readonly Dictionary<string, A2LBLOB> BlobDict = new Dictionary<string, A2LBLOB>();
        public readonly Dictionary<string, A2LTYPEDEF> TypeDefDict = new Dictionary<string, A2LTYPEDEF>();
        public readonly Dictionary<string, A2LTRANSFORMER> TransformerDict = new Dictionary<string, A2LTRANSFORMER>();
        public readonly Dictionary<string, A2LINSTANCE> InstanceDict = new Dictionary<string, A2LINSTANCE>();

        /// <summary>
        /// Raised when nodes are added, removed or changed.
        /// </summary>
        public event EventHandler<ModelChangedEventArgs> ModelChanged;

        /// <summary>
        /// Asked for text to add to a node's description (the node is the sender).
        /// </summary>
        public event EventHandler<AdditiveDescriptionEventArgs> GetAdditiveDescription;

        public A2LPROJECT() : base(A2LType.PROJECT, "NewProject \"\"") { }
        public A2LPROJECT(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal void onModelChanged(IList<A2LNODE> nodes, A2LChangedType type)
        {
            // The project is the sender; with no subscriber the null-conditional call does
            // nothing.
            ModelChanged?.Invoke(this, new ModelChangedEventArgs(nodes, type));
        }

        internal string getAdditiveDescription(A2LNODE node)
        {
            // Copying the delegate to a local keeps an unsubscribe between the null check and the
            // call from leaving a null handler.
            var handler = GetAdditiveDescription;
            if (handler == null)
                return null;
            var args = new AdditiveDescriptionEventArgs();
            // The node, not the project, is the sender; the handler writes its text into args.
            handler(node, args);
            return args.DescriptionAddition;
        }

        /// <summary>
        /// The innermost node whose source lines hold line (null if none).
        /// </summary>
        public A2LNODE findNode(int line)
        {
            A2LNODE found = null;
            foreach (A2LNODE node in enumChildNodes<A2LNODE>())
            {
                // Nodes with no lines of their own (created, instanced) are not found.
                if (node.EndLine > 0 && !node.IsInstanced && node.StartLine <= line && line <= node.EndLine && (found == null || node.StartLine >= found.StartLine))
                    found = node;
            }
            return found;
        }

        /// <summary>
        /// The first node of type T with the given name (null if none).
        /// </summary>
        public T findNode<T>(string name) where T : A2LNODE
        {
            // Walks the tree, not the dictionaries, so it also finds nodes that put rejected as
            // duplicates. Names are compared with ordinal, case-sensitive equality.
            return enumChildNodes<T>().FirstOrDefault(n => n.Name == name);
        }

        /// <summary>
        /// The node a reference list of the given type names.
        /// </summary>
        internal A2LNAMEDNODE findReferenced(A2LType listType, string name)
        {
            // Each reference-list keyword maps to the dictionary of the kind it lists; any other
            // type, REF_GROUP included, gives null.
            switch (listType)
            {
                case A2LType.REF_CHARACTERISTIC:
                case A2LType.DEF_CHARACTERISTIC:
                    A2LRECORD_LAYOUT_REF ch;
                    if (CharDict.TryGetValue(name, out ch))
                        return ch;
                    break;
                case A2LType.REF_MEASUREMENT:
                case A2LType.IN_MEASUREMENT:
                case A2LType.OUT_MEASUREMENT:
                case A2LType.LOC_MEASUREMENT:
                    A2LMEASUREMENT meas;
                    if (MeasDict.TryGetValue(name, out meas))
                        return meas;
                    break;
                case A2LType.SUB_FUNCTION:
                case A2LType.FUNCTION_LIST:
                    A2LFUNCTION func;
                    if (FuncDict.TryGetValue(name, out func))
                        return func;
                    break;
                case A2LType.SUB_GROUP:
                    A2LGROUP group;
                    if (GroupDict.TryGetValue(name, out group))
                        return group;
                    break;
            }
            return null;
        }

        /// <summary>
        /// Enters a node and its subtree into the dictionaries.
        /// </summary>
        internal void register(A2LNODE node)
        {
            // The project itself and nodes without a name are not entered, but their children are
            // still walked.
            if (!(node is A2LNAMEDNODE named) || named.Name == null || node is A2LPROJECT)
            {
                if (node.Childs != null)
                    foreach (A2LNODE child in node.Childs)
                        register(child);
                return;
            }
            string name = named.Name;
            // Type patterns are tried in order, so a node matching several cases goes only into
            // the first one's dictionary. A named node matching none is skipped, though its
            // children are still walked.
            switch (node)
            {
                case A2LRECORD_LAYOUT_REF n: put(CharDict, name, n); break;
                case A2LMEASUREMENT n: put(MeasDict, name, n); break;
                case A2LCOMPU_METHOD n: put(CompDict, name, n); break;
                case A2LCOMPU_TAB n: put(CompTabDict, name, n); break;
                case A2LCOMPU_VTAB n: put(CompVTabDict, name, n); break;
                case A2LCOMPU_VTAB_RANGE n: put(CompVTabRangeDict, name, n); break;
                case A2LFUNCTION n: put(FuncDict, name, n); break;
                case A2LGROUP n: put(GroupDict, name, n); break;
                case A2LRECORD_LAYOUT n: put(RecLayDict, name, n); break;
                case A2LUNIT n: put(UnitDict, name, n); break;
                case A2LBLOB n: put(BlobDict, name, n); break;
                case A2LTYPEDEF n: put(TypeDefDict, name, n); break;
                case A2LTRANSFORMER n: put(TransformerDict, name, n); break;
                case A2LINSTANCE n: put(InstanceDict, name, n); break;
            }
            if (node.Childs != null)
                foreach (A2LNODE child in node.Childs)
                    register(child);
        }

        /// <summary>
        /// Removes a node and its subtree from the dictionaries.
        /// </summary>
        internal void unregister(A2LNODE node)
        {
            // Only entries whose value is this very node are removed, checked by reference.
            // Unregistering a duplicate therefore leaves the first holder of the name in place.
            if (node is A2LNAMEDNODE named && named.Name != null)
            {
                foreach (System.Collections.IDictionary dict in allDicts())
                {
                    if (dict.Contains(named.Name) && dict[named.Name] == node)
                        dict.Remove(named.Name);
                }
            }
            if (node.Childs != null)
                foreach (A2LNODE child in node.Childs)
                    unregister(child);
        }

        /// <summary>
        /// Lists each dictionary once; a new dictionary must be added here for unregister and
        /// clearDicts to reach it.
        /// </summary>
        private IEnumerable<System.Collections.IDictionary> allDicts()
        {
            return new System.Collections.IDictionary[] { CharDict, MeasDict, CompDict, CompTabDict, CompVTabDict, CompVTabRangeDict, FuncDict,
                GroupDict, RecLayDict, UnitDict, BlobDict, TypeDefDict, TransformerDict, InstanceDict };
        }

        /// <summary>
        /// Nodes that put turned away because another node of the same kind already held their
        /// name.
        /// </summary>
        private readonly HashSet<A2LNODE> mDuplicates = new HashSet<A2LNODE>();

        /// <summary>
        /// Enters a node; a name taken by another node is noted as duplicate (the first stays).
        /// </summary>
        private void put<T>(Dictionary<string, T> dict, string name, T node) where T : A2LNODE
        {
            T old;
            // Registering the same node twice is not a duplicate. Example: the first MEASUREMENT
            // "x" enters MeasDict and a second MEASUREMENT "x" lands here. A MEASUREMENT and a
            // FUNCTION both named "x" use different dictionaries, so neither is a duplicate.
            if (dict.TryGetValue(name, out old) && old != node)
            {
                mDuplicates.Add(node);
                return;
            }
            dict[name] = node;
        }

        /// <summary>
        /// True if another node of the same kind had the name first.
        /// </summary>
        internal bool findDuplicate(A2LNODE node)
        {
            // True only for the later node; the one kept in the dictionary gives false.
            return mDuplicates.Contains(node);
        }

        internal void clearDicts()
        {
            // Empties the dictionaries listed by allDicts.
            foreach (System.Collections.IDictionary dict in allDicts())
                dict.Clear();
        }
    }
}
