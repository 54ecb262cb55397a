using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using bravelia.Helpers;

namespace bravelia.DBC
{
    /// <summary>
    /// A CAN database (DBC file): nodes with the messages they send, signals, value tables,
    /// attribute definitions and values, environment variables and comments.
    /// 
    /// see Vector DBC-File Format Documentation (Version 01.07.00 / 15.11.06)
    /// </summary>
    public sealed partial class DBCFile
    {
        /// <summary>
        /// Raised when a source, message, signal or environment variable gets a new name.
        /// </summary>
        public event EventHandler NameChanged;

        /// <summary>
        /// The file this database was read from or last written to.
        /// </summary>
        public string SourceFile { get; private set; }
        public string Version { get; set; } = string.Empty;
        /// <summary>
        /// Comment of the network itself (CM_ without an object).
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// True after a change through the editors, until the file is written.
        /// </summary>
        public bool HasChanges { get; set; }

        /// <summary>
        /// The nodes (BU_) by name, each with the messages it sends. A sender not listed as a
        /// node (such as Vector__XXX) is added here as well.
        /// </summary>
        public readonly Dictionary<string, SourceType> Sources = new Dictionary<string, SourceType>();
        public readonly Dictionary<string, ValueTable> ValueTables = new Dictionary<string, ValueTable>();
        public readonly Dictionary<string, AttribDefType> AttributeDefinitions = new Dictionary<string, AttribDefType>();
        public readonly Dictionary<string, EnvironmentType> Environments = new Dictionary<string, EnvironmentType>();
        /// <summary>
        /// Network attribute values (BA_ without an object) by attribute name.
        /// </summary>
        public readonly Dictionary<string, object> Attributes = new Dictionary<string, object>();
        /// <summary>
        /// Statements this class does not model (e.g. BO_TX_BU_, BA_REL_, SG_MUL_VAL_), kept as
        /// read and written back unchanged.
        /// </summary>
        readonly List<string> mOtherStatements = new List<string>();

        /// <summary>
        /// Messages by their DBC ID (bit 31 set for extended IDs).
        /// </summary>
        readonly Dictionary<uint, MsgType> mMessages = new Dictionary<uint, MsgType>();

        public DBCFile() { }

        static readonly Logging.ILog mLog = Logging.LogManager.GetLogger(typeof(DBCFile));

        /// <summary>
        /// Reads a DBC file.
        /// </summary>
        /// <returns>null if the file can't be read or has a syntax error (which is logged)</returns>
        public static DBCFile open(string path)
        {
            DBCFile dbc = new DBCFile { SourceFile = path };
            try
            {
                dbc.parse(File.ReadAllText(path, Encoding.Default));
                return dbc;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is FormatException || ex is OverflowException)
            {
                mLog.Error(path, ex);
                return null;
            }
        }

        /// <summary>
        /// All messages of all sources.
        /// </summary>
        public IEnumerable<MsgType> Messages => mMessages.Values;

        /// <summary>
        /// The message with the DBC ID (bit 31 set for extended IDs), or null.
        /// </summary>
        public MsgType getMessage(uint id)
        {
            mMessages.TryGetValue(id, out MsgType msg);
            return msg;
        }

        /// <summary>
        /// Takes a received frame: the message with that ID keeps its data and time, so its
        /// signals report their values from it.
        /// </summary>
        /// <returns>false if no message has that ID</returns>
        public bool update(uint id, byte[] data, DateTime time)
        {
            MsgType msg = getMessage(id);
            if (msg == null)
                return false;
            msg.Data = data;
            msg.LastUpdate = time;
            return true;
        }

        /// <summary>
        /// Checks a name for a new object of the database.
        /// 
        /// With msg, the name is checked against the signals of that message, else against the
        /// names of the value tables, attribute definitions and environment variables.
        /// </summary>
        /// <returns>true if the name is valid and not yet used</returns>
        /// <exception cref="ApplicationException">if the name is no C identifier</exception>
        public static bool checkIdentifier(DBCFile dbc, MsgType msg, string name)
        {
            if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]) || !Extensions.isValidDesignator(name) || name.IndexOfAny(new[] { '.', '[' }) >= 0)
                throw new ApplicationException(string.Format("'{0}' is not a valid identifier", name));
            if (msg != null)
                return !msg.Signals.Exists(s => s.Name == name);
            return dbc == null
                || !dbc.ValueTables.ContainsKey(name) && !dbc.AttributeDefinitions.ContainsKey(name) && !dbc.Environments.ContainsKey(name);
        }

        internal void onNameChanged()
        {
            HasChanges = true;
            NameChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The source of that name, added if not yet there.
        /// </summary>
        SourceType getSource(string name)
        {
            if (!Sources.TryGetValue(name, out SourceType src))
                Sources[name] = src = new SourceType(this, name);
            return src;
        }

        /// <summary>
        /// Adds a message to its sender's source.
        /// </summary>
        public MsgType addMessage(uint id, string name, byte dlc, string sender)
        {
            MsgType msg = new MsgType(getSource(sender), id, name, dlc);
            msg.Source.Messages.Add(msg);
            mMessages[id] = msg;
            return msg;
        }
    }
}
