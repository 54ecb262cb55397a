/*
 * Turns the in-memory CAN database back into DBC text. save picks an encoding, runs write, then
 * records the path and clears the change flag. write emits the sections in a fixed order: version
 * and new-symbol list, nodes and value tables, messages with their signals, environment variables,
 * comments, attribute definitions, defaults and values, value descriptions, signal groups, value
 * types, and last the kept statements it does not model. Small static helpers format numbers,
 * quoted strings and value lists so every section uses the same syntax.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace bravelia.DBC
{
    public sealed partial class DBCFile
    {
        /// <summary>
        /// Written under NS_ in this order, one per line after a tab.
        /// </summary>
        static readonly string[] NEW_SYMBOLS = {
            "NS_DESC_", "CM_", "BA_DEF_", "BA_", "VAL_", "CAT_DEF_", "CAT_", "FILTER", "BA_DEF_DEF_", "EV_DATA_",
            "ENVVAR_DATA_", "SGTYPE_", "SGTYPE_VAL_", "BA_DEF_SGTYPE_", "BA_SGTYPE_", "SIG_TYPE_REF_", "VAL_TABLE_",
            "SIG_GROUP_", "SIG_VALTYPE_", "SIGTYPE_VALTYPE_", "BO_TX_BU_", "BA_DEF_REL_", "BA_REL_", "BA_DEF_DEF_REL_",
            "BU_SG_REL_", "BU_EV_REL_", "BU_BO_REL_", "SG_MUL_VAL_" };

        /// <summary>
        /// Writes the database to a DBC file; it becomes the SourceFile and has no changes.
        /// </summary>
        public void save(string path)
        {
            // the system's code page; UTF-8 (Mono) without a byte order mark
            Encoding enc = Encoding.Default.CodePage == Encoding.UTF8.CodePage ? new UTF8Encoding(false) : Encoding.Default;
            // false overwrites an existing file; if write throws, the exception leaves save before
            // SourceFile and HasChanges are touched.
            using (StreamWriter w = new StreamWriter(path, false, enc))
                write(w);
            SourceFile = path;
            HasChanges = false;
        }

        /// <summary>
        /// Round-trip format with the invariant culture, so 0.1 is written as 0.1 with a dot in any
        /// locale and reads back as the same double.
        /// </summary>
        static string num(double v) { return v.ToString("R", CultureInfo.InvariantCulture); }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
        /// not doubled again; a"b becomes "a\"b", and null becomes an empty quoted string.
        /// </summary>
        static string quote(string s) { return "\"" + (s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

        static string value(object v) { return v is string s ? quote(s) : num(Convert.ToDouble(v, CultureInfo.InvariantCulture)); }

        /// <summary>
        /// Each pair starts with a space, e.g. 0 and Off give ` 0 "Off"`, so callers append the
        /// result directly after a name.
        /// </summary>
        static string values(ValueTable vt) { return string.Concat(vt.Enum.Select(kv => string.Format(" {0} {1}", kv.Key, quote(kv.Value)))); }

        void write(TextWriter w)
        {
            w.WriteLine("VERSION " + quote(Version));
            w.WriteLine();
            w.WriteLine();
            w.WriteLine("NS_ :");
            foreach (string s in NEW_SYMBOLS)
                w.WriteLine("\t" + s);
            w.WriteLine();
            w.WriteLine("BS_:");
            w.WriteLine();
            // Only sources marked as nodes are listed; senders that were added only because a
            // message names them are left out.
            w.WriteLine("BU_: " + string.Join(" ", Sources.Values.Where(s => s.IsNode).Select(s => s.Name)));
            foreach (ValueTable vt in ValueTables.Values)
                w.WriteLine("VAL_TABLE_ {0}{1} ;", vt.Name, values(vt));
            w.WriteLine();
            w.WriteLine();
            foreach (SourceType src in Sources.Values)
            {
                foreach (MsgType msg in src.Messages)
                {
                    w.WriteLine("BO_ {0} {1}: {2} {3}", msg.ID, msg.Name, msg.DLC, src.Name);
                    foreach (SignalType sig in msg.Signals)
                    {
                        // A signal multiplexed at value 3 gives m3, a multiplexor gives M, and
                        // both together give m3M; an ordinary signal gets no text and so no extra
                        // space.
                        string mux = (sig.IsMultiplexed ? "m" + sig.MultiplexValue : string.Empty) + (sig.IsMultiplexSignal ? "M" : string.Empty);
                        // Byte order 1 stands for little endian and 0 for big endian; a signal
                        // with no receivers gets Vector__XXX so the field is never empty.
                        w.WriteLine(" SG_ {0} {1}: {2}|{3}@{4}{5} ({6},{7}) [{8}|{9}] {10} {11}"
                            , sig.Name, mux.Length > 0 ? mux + " " : string.Empty, sig.Start, sig.Len, sig.IsLittleEndian ? 1 : 0, sig.IsSigned ? '-' : '+'
                            , num(sig.Factor), num(sig.Offset), num(sig.Min), num(sig.Max), quote(sig.Unit)
                            , sig.Receivers.Count > 0 ? string.Join(",", sig.Receivers) : "Vector__XXX");
                    }
                    w.WriteLine();
                }
            }
            w.WriteLine();
            // Kept BO_TX_BU_ statements are written right after the messages; every other kept
            // statement waits until the end of write.
            foreach (string s in mOtherStatements.Where(s => s.StartsWith("BO_TX_BU_")))
                w.WriteLine(s);
            foreach (EnvironmentType env in Environments.Values)
                w.WriteLine("EV_ {0}: {1} [{2}|{3}] {4} {5} {6} {7}{8:X} {9};", env.Name, env.VarType, num(env.Min), num(env.Max), quote(env.Unit)
                    , num(env.InitialValue), env.ID, ACCESS_TYPE, env.AccessType, env.AccessNodes.Count > 0 ? string.Join(",", env.AccessNodes) : "Vector__XXX");
            // ENVVAR_DATA_ appears only for variables whose DataSize is above zero.
            foreach (EnvironmentType env in Environments.Values.Where(e => e.DataSize > 0))
                w.WriteLine("ENVVAR_DATA_ {0}: {1};", env.Name, env.DataSize);
            w.WriteLine();

            // comments
            if (!string.IsNullOrEmpty(Comment))
                w.WriteLine("CM_ {0};", quote(Comment));
            foreach (SourceType src in Sources.Values.Where(s => !string.IsNullOrEmpty(s.Comment)))
                w.WriteLine("CM_ BU_ {0} {1};", src.Name, quote(src.Comment));
            foreach (MsgType msg in Messages)
            {
                if (!string.IsNullOrEmpty(msg.Comment))
                    w.WriteLine("CM_ BO_ {0} {1};", msg.ID, quote(msg.Comment));
                foreach (SignalType sig in msg.Signals.Where(s => !string.IsNullOrEmpty(s.Comment)))
                    w.WriteLine("CM_ SG_ {0} {1} {2};", msg.ID, sig.Name, quote(sig.Comment));
            }
            foreach (EnvironmentType env in Environments.Values.Where(e => !string.IsNullOrEmpty(e.Comment)))
                w.WriteLine("CM_ EV_ {0} {1};", env.Name, quote(env.Comment));

            // attributes
            foreach (AttribDefType ad in AttributeDefinitions.Values)
            {
                string def = ad.DataType.ToString();
                // ENUM definitions list their quoted values separated by commas, STRING gets no
                // range, and every other type gets min and max.
                if (ad.DataType == AttribDefValueType.ENUM)
                    def += " " + string.Join(",", ad.EnumValues.Select(quote));
                else if (ad.DataType != AttribDefValueType.STRING)
                    def += string.Format(" {0} {1}", num(ad.Min), num(ad.Max));
                // Object types at or after NodeEnvironmentVariable are relations and use the _REL_
                // keyword; Network gets no object keyword at all.
                w.WriteLine("{0} {1}{2} {3};", ad.ObjectType >= AttribDefObjectType.NodeEnvironmentVariable ? "BA_DEF_REL_" : "BA_DEF_"
                    , ad.ObjectType == AttribDefObjectType.Network ? string.Empty : ATTRIB_OBJECTS[(int)ad.ObjectType] + " ", quote(ad.Name), def);
            }
            // Only definitions that have a default produce a BA_DEF_DEF_ line.
            foreach (AttribDefType ad in AttributeDefinitions.Values.Where(a => a.Default != null))
                w.WriteLine("{0} {1} {2};", ad.ObjectType >= AttribDefObjectType.NodeEnvironmentVariable ? "BA_DEF_DEF_REL_" : "BA_DEF_DEF_", quote(ad.Name), value(ad.Default));
            // Network attributes get an empty prefix; every other prefix ends in a space so
            // writeAttributes can append the value directly.
            writeAttributes(w, Attributes, string.Empty);
            foreach (SourceType src in Sources.Values)
                writeAttributes(w, src.Attributes, "BU_ " + src.Name + " ");
            foreach (MsgType msg in Messages)
            {
                writeAttributes(w, msg.Attributes, "BO_ " + msg.ID + " ");
                foreach (SignalType sig in msg.Signals)
                    writeAttributes(w, sig.Attributes, "SG_ " + msg.ID + " " + sig.Name + " ");
            }
            foreach (EnvironmentType env in Environments.Values)
                writeAttributes(w, env.Attributes, "EV_ " + env.Name + " ");

            // value descriptions, signal groups and value types
            foreach (MsgType msg in Messages)
                foreach (SignalType sig in msg.Signals.Where(s => s.Values != null))
                    w.WriteLine("VAL_ {0} {1}{2} ;", msg.ID, sig.Name, values(sig.Values));
            foreach (EnvironmentType env in Environments.Values.Where(e => e.Values != null))
                w.WriteLine("VAL_ {0}{1} ;", env.Name, values(env.Values));
            foreach (MsgType msg in Messages)
                foreach (SignalGroupType grp in msg.SignalGroups)
                    w.WriteLine("SIG_GROUP_ {0} {1} {2} : {3};", msg.ID, grp.Name, grp.Repetitions, string.Join(" ", grp.SignalRefs));
            // Integer is left out; any other value type is written as its numeric enum value.
            foreach (MsgType msg in Messages)
                foreach (SignalType sig in msg.Signals.Where(s => s.ValueType != SignalValueType.Integer))
                    w.WriteLine("SIG_VALTYPE_ {0} {1} : {2};", msg.ID, sig.Name, (int)sig.ValueType);
            // These are written in the order they were read, unchanged.
            foreach (string s in mOtherStatements.Where(s => !s.StartsWith("BO_TX_BU_")))
                w.WriteLine(s);
        }

        /// <summary>
        /// obj must be empty or end in a space, because the value is appended to it without a
        /// separator.
        /// </summary>
        static void writeAttributes(TextWriter w, Dictionary<string, object> attribs, string obj)
        {
            foreach (KeyValuePair<string, object> kv in attribs)
                w.WriteLine("BA_ {0} {1}{2};", quote(kv.Key), obj, value(kv.Value));
        }
    }
}
