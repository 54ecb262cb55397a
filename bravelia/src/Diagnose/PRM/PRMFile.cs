/*
 * Reads a PRM flash script into a list of statements, binds each command by reflection to the
 * IPrmExecutor method of the same name, and interprets the statements against a PrmExecutor. open
 * parses every line, records the labels, and takes Mode and Cnf from the first three-argument
 * INIT_FLASH_PROGRAMMING whose arguments are all literals. compileAndExecute then checks the
 * commands, seeds the variables from its arguments and runs from statement 0. The executor calls
 * back into call, setReEntry, wait, checkCanceled and report. A CALL therefore nests run
 * recursively over the same statements and shares the variables, the pending re-entry label and
 * the executor's State. Cancel sets one event, which both checkCanceled and wait watch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using bravelia.Helpers;
using bravelia.Comm.CAN;

namespace bravelia.Diagnose.PRM
{
    /// <summary>
    /// What a script programs, the type argument of its INIT_FLASH_PROGRAMMING.
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// Mode keeps this value when open finds no INIT_FLASH_PROGRAMMING with three literal
        /// arguments.
        /// </summary>
        None = 0,
        /// <summary>Measurement and calibration protocol (CCP): the byte order applies.</summary>
        MCD = 1,
        /// <summary>The ECU's boot loader after power-up.</summary>
        PowerUp = 2,
    }

    /// <summary>
    /// The script's configuration, the cnf text of its INIT_FLASH_PROGRAMMING: KEY=VALUE pairs
    /// separated by ';', e.g. "BAUDRATE=500000;REQID=0x7E0;RSPID=0x7E8".
    /// </summary>
    public sealed class PrmConfiguration
    {
        /// <summary>
        /// CAN bit rate in bit/s (BAUDRATE), 500 kBit/s where the script names none.
        /// </summary>
        public uint Baudrate = 500000;
        /// <summary>
        /// UDS request and response CAN IDs (REQID, RSPID).
        /// </summary>
        internal uint ReqId = uint.MaxValue, RspId = uint.MaxValue;

        internal static PrmConfiguration parse(string cnf)
        {
            var res = new PrmConfiguration();
            // A null text gives the defaults; an empty piece, such as the one after a trailing
            // ';', has no '=' and is skipped.
            foreach (string pair in (cnf ?? string.Empty).Split(';'))
            {
                string[] kv = pair.Split('=');
                // A piece with no '=' or with two of them ("A=1=2" splits into three parts) is
                // ignored rather than rejected.
                if (kv.Length != 2)
                    continue;
                // Keys match case-insensitively after trimming; unknown keys are ignored, and a
                // value that is no number makes toNumber throw a PrmException.
                switch (kv[0].Trim().ToUpperInvariant())
                {
                    case "BAUDRATE": res.Baudrate = (uint)PRMFile.toNumber(kv[1]); break;
                    case "REQID": res.ReqId = (uint)PRMFile.toNumber(kv[1]); break;
                    case "RSPID": res.RspId = (uint)PRMFile.toNumber(kv[1]); break;
                }
            }
            return res;
        }
    }

    /// <summary>
    /// A PRM flash script. One statement a line, "//" starts a comment:
    /// <code>
    /// NAME:                 a label, the target of CALL and SET_RE_ENTRY
    /// COMMAND(arg, ...)     an IPrmExecutor command, optionally ended by ';'
    /// #VAR = value          a variable
    /// RETURN / RETURN(code) ends the procedure entered by CALL (on top: the script)
    /// </code>
    /// Arguments are numbers (decimal, 0x hex), "texts", labels or #variables. The system
    /// variables: #_DATAFILE (the data file of the run), #_ARGS (the run's argument text, whose
    /// NAME=VALUE items also set #NAME), #_STATE (the last command's state), #_SCRLAY_STANDARD.
    /// A command that fails ends the script, unless SET_RE_ENTRY named a label to go on at.
    /// </summary>
    public sealed class PRMFile
    {
        /// <summary>
        /// Value holds a ulong for a literal number and a string for a quoted text or a name;
        /// labels and #variables keep their name. Text is the argument's source text, quotes
        /// included.
        /// </summary>
        sealed class Arg
        {
            internal string Text;
            internal object Value;
            internal bool IsVariable;
        }

        /// <summary>
        /// Method is filled in by compile, and only for commands; it stays null for labels,
        /// assignments and RETURN.
        /// </summary>
        sealed class Statement
        {
            internal int Line;
            internal string Name;
            internal bool IsLabel;
            internal bool IsAssignment;
            internal readonly List<Arg> Args = new List<Arg>();
            internal MethodInfo Method;
        }

        /// <summary>
        /// RETURN is handled by run itself and has no IPrmExecutor method.
        /// </summary>
        const string Return = "RETURN";

        /// <summary>
        /// Property accessors are special names and are left out, so State cannot be called as a
        /// command. Command names must be unique across the interface, because ToDictionary rejects
        /// duplicate keys.
        /// </summary>
        static readonly Dictionary<string, MethodInfo> mMethods = typeof(IPrmExecutor).GetMethods()
            .Where(m => !m.IsSpecialName).ToDictionary(m => m.Name);

        /// <summary>
        /// The commands a script knows.
        /// </summary>
        public static readonly string[] KnownMethods = mMethods.Keys.Concat(new[] { Return }).ToArray();

        /// <summary>
        /// Statements are kept in file order; an index into this list is the program counter of
        /// run.
        /// </summary>
        readonly List<Statement> mStatements = new List<Statement>();
        /// <summary>
        /// Maps a label to the index of its own statement, which run steps over.
        /// </summary>
        readonly Dictionary<string, int> mLabels = new Dictionary<string, int>();
        readonly ManualResetEvent mCancel = new ManualResetEvent(false);
        /// <summary>
        /// Keys keep their leading '#'; the dictionary is created anew by every compileAndExecute.
        /// </summary>
        Dictionary<string, object> mVariables;
        /// <summary>
        /// Set only while compileAndExecute runs; run, eval and the executor services rely on it
        /// being non-null.
        /// </summary>
        PrmExecutor mExecutor;
        /// <summary>
        /// The label the next failing command jumps to; it is consumed by that failure.
        /// </summary>
        string mReEntry;

        public string SourceFile { get; }
        public Mode Mode { get; private set; }
        public PrmConfiguration Cnf { get; private set; } = new PrmConfiguration();

        /// <summary>
        /// The run's messages; raised on the thread that runs the script.
        /// </summary>
        public event EventHandler<MsgEventArgs> OnMessage;

        PRMFile(string path)
        {
            SourceFile = path;
        }

        /// <summary>
        /// Reads the script; Mode and Cnf come from its first INIT_FLASH_PROGRAMMING.
        /// Throws a PrmException on a syntax error.
        /// </summary>
        public static PRMFile open(string path)
        {
            var prm = new PRMFile(path);
            string[] lines = File.ReadAllLines(path, Encoding.Default);
            for (int i = 0; i < lines.Length; i++)
            {
                // Line numbers are 1-based, so error messages match an editor.
                Statement st = parse(lines[i], i + 1);
                // null means a blank or comment-only line, which leaves no statement.
                if (st == null)
                    continue;
                if (st.IsLabel)
                {
                    if (prm.mLabels.ContainsKey(st.Name))
                        throw new PrmException(string.Format("Line {0}: label {1} defined twice", st.Line, st.Name));
                    // A label is recorded before its statement is added, so its index is the label
                    // statement's own index.
                    prm.mLabels[st.Name] = prm.mStatements.Count;
                }
                prm.mStatements.Add(st);
            }
            // Only a call with exactly three arguments counts; a different count leaves Mode and
            // Cnf at their defaults.
            Statement init = prm.mStatements.FirstOrDefault(s => s.Name == nameof(IPrmExecutor.INIT_FLASH_PROGRAMMING) && s.Args.Count == 3);
            // A #variable's value is only known at run time, so Mode and Cnf then keep their
            // defaults.
            if (init != null && !init.Args.Any(a => a.IsVariable))
            {
                // For example, an argument 1 gives Mode.MCD; a label name here makes toNumber
                // throw a PrmException.
                prm.Mode = (Mode)(int)toNumber(init.Args[1].Value);
                prm.Cnf = PrmConfiguration.parse(init.Args[2].Value.ToString());
            }
            return prm;
        }

        /// <summary>
        /// The script's own names: its labels and variables.
        /// </summary>
        public List<string> GetCommands()
        {
            // For "START:" and "#X = 1" assigned twice, this gives ["START", "X"]; the '#' is
            // stripped and duplicates are dropped.
            return mLabels.Keys.Concat(mStatements.Where(s => s.IsAssignment).Select(s => s.Name))
                .Select(n => n.TrimStart('#')).Distinct().ToList();
        }

        /// <summary>
        /// Checks every command against IPrmExecutor and runs the script over provider (may be null
        /// where no command needs CAN). result is true when the script ran to its end.
        /// </summary>
        public void compileAndExecute(ICANProvider provider, string args, out bool result, string dataFile, BYTEORDER_TYPE byteOrder)
        {
            result = false;
            // Clears a Cancel left over from an earlier run, so it cannot stop this one.
            mCancel.Reset();
            // compile has already reported each error, so a failed check just returns with result
            // false.
            if (!compile())
                return;
            // #_STATE is not stored here: eval reads it live from the executor.
            mVariables = new Dictionary<string, object>
            {
                { "#_DATAFILE", dataFile ?? string.Empty },
                { "#_ARGS", args ?? string.Empty },
                { "#_SCRLAY_STANDARD", 0UL },
            };
            // For example, "A=1;B=x" sets #A to "1" and #B to "x" as strings; an item without '='
            // or starting with '=' only stays in #_ARGS.
            foreach (string item in (args ?? string.Empty).Split(new[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = item.IndexOf('=');
                if (eq > 0)
                    mVariables["#" + item.Substring(0, eq)] = item.Substring(eq + 1);
            }
            // Clears a re-entry label left by an earlier run.
            mReEntry = null;
            try
            {
                // The executor is disposed, which unregisters its CAN clients, even when run
                // throws.
                using (mExecutor = new PrmExecutor(this, provider, dataFile, byteOrder))
                    run(0);
                // Reached when run returns normally, either from a top-level RETURN or by passing
                // the last statement.
                result = true;
            }
            catch (OperationCanceledException)
            {
                report("Canceled", MsgEventArgs.MsgType.Warning);
            }
            catch (PrmException ex)
            {
                // The "Line" entry is added by run, so runtime errors name the statement that
                // failed.
                report(ex.Data.Contains("Line") ? string.Format("Line {0}: {1}", ex.Data["Line"], ex.Message) : ex.Message, MsgEventArgs.MsgType.Error);
            }
            finally
            {
                // Other exception types are not caught here; they pass to the caller after this
                // reset.
                mExecutor = null;
            }
        }

        /// <summary>
        /// Stops a running script at its next command or wait.
        /// </summary>
        public void Cancel()
        {
            mCancel.Set();
        }

        #region Parser

        /// <summary>
        /// The statement forms are "#VAR = arg", "NAME:", "NAME(arg, ...)" and a bare "NAME" with
        /// no arguments; any of them except a label may end with ';'.
        /// </summary>
        static Statement parse(string line, int lineNo)
        {
            int pos = 0;
            skipBlanks(line, ref pos);
            if (pos == line.Length)
                return null;
            var st = new Statement { Line = lineNo, Name = readName(line, ref pos) };
            if (st.Name.Length == 0)
                throw syntax(lineNo, "command expected");
            skipBlanks(line, ref pos);
            // A name starting with '#' can only be an assignment, so '=' must follow.
            if (st.Name[0] == '#')
            {
                expect(line, ref pos, '=', lineNo);
                st.IsAssignment = true;
                st.Args.Add(readArg(line, ref pos, lineNo));
            }
            else if (pos < line.Length && line[pos] == ':')
            {
                pos++;
                st.IsLabel = true;
            }
            else if (pos < line.Length && line[pos] == '(')
            {
                pos++;
                skipBlanks(line, ref pos);
                // "F()" gives a command with no arguments.
                if (pos < line.Length && line[pos] == ')')
                    pos++;
                else
                {
                    // The loop consumes the character after each argument, so afterwards line[pos
                    // - 1] is that character. For "F(1,2)", the ',' after 1 continues the loop and
                    // the ')' after 2 ends it. For "F(1", the loop stops at the end of the line
                    // with line[pos - 1] == '1', and the ')' check fails.
                    do
                        st.Args.Add(readArg(line, ref pos, lineNo));
                    while (pos < line.Length && line[pos++] == ',');
                    if (line[pos - 1] != ')')
                        throw syntax(lineNo, "')' expected");
                }
            }
            skipBlanks(line, ref pos);
            // A label accepts no ';' after its colon.
            if (pos < line.Length && line[pos] == ';' && !st.IsLabel)
            {
                pos++;
                skipBlanks(line, ref pos);
            }
            // Whatever is left after the statement and an optional ';', other than a comment, is
            // an error.
            if (pos < line.Length)
                throw syntax(lineNo, "unexpected '" + line.Substring(pos) + "'");
            return st;
        }

        /// <summary>
        /// Skips blanks and a comment up to the end of the line.
        /// </summary>
        static void skipBlanks(string line, ref int pos)
        {
            while (pos < line.Length && char.IsWhiteSpace(line[pos]))
                pos++;
            // "//" starts a comment only where blanks are skipped, so it cannot split a name or a
            // number.
            if (pos + 1 < line.Length && line[pos] == '/' && line[pos + 1] == '/')
                pos = line.Length;
        }

        /// <summary>
        /// Returns an empty string when no name starts at pos. Hex numbers such as 0x7E0 are read
        /// as names too, because they consist of letters and digits.
        /// </summary>
        static string readName(string line, ref int pos)
        {
            int start = pos;
            if (pos < line.Length && line[pos] == '#')
                pos++;
            while (pos < line.Length && (char.IsLetterOrDigit(line[pos]) || line[pos] == '_'))
                pos++;
            return line.Substring(start, pos - start);
        }

        static void expect(string line, ref int pos, char c, int lineNo)
        {
            if (pos >= line.Length || line[pos] != c)
                throw syntax(lineNo, "'" + c + "' expected");
            pos++;
        }

        /// <summary>
        /// Reads one quoted text, name or number, and skips the blanks around it.
        /// </summary>
        static Arg readArg(string line, ref int pos, int lineNo)
        {
            skipBlanks(line, ref pos);
            int start = pos;
            var arg = new Arg();
            if (pos < line.Length && line[pos] == '"')
            {
                var sb = new StringBuilder();
                for (pos++; pos < line.Length && line[pos] != '"'; pos++)
                {
                    // A backslash takes the next character literally, so "a\"b" gives a"b.
                    if (line[pos] == '\\' && pos + 1 < line.Length)
                        pos++;
                    sb.Append(line[pos]);
                }
                expect(line, ref pos, '"', lineNo);
                arg.Value = sb.ToString();
            }
            else
            {
                // An optional minus sign is kept in the source text that toNumber parses.
                if (pos < line.Length && line[pos] == '-')
                    pos++;
                string name = readName(line, ref pos);
                if (name.Length == 0)
                    throw syntax(lineNo, "argument expected");
                arg.IsVariable = name[0] == '#';
                // A token starting with a digit becomes a ulong; for example, -1 gives
                // 0xFFFFFFFFFFFFFFFF.
                arg.Value = char.IsDigit(name[0]) ? (object)toNumber(line.Substring(start, pos - start)) : name;
            }
            arg.Text = line.Substring(start, pos - start);
            skipBlanks(line, ref pos);
            return arg;
        }

        static PrmException syntax(int lineNo, string msg)
        {
            return new PrmException(string.Format("Line {0}: {1}", lineNo, msg));
        }

        /// <summary>
        /// A decimal or 0x hex number; a leading '-' gives the two's complement.
        /// </summary>
        internal static ulong toNumber(object value)
        {
            // Literal numbers were already converted by readArg and pass through unchanged.
            if (value is ulong number)
                return number;
            // null gives an empty text, which fails to parse and throws.
            string text = value?.ToString().Trim() ?? string.Empty;
            bool negative = text.StartsWith("-");
            if (negative)
                text = text.Substring(1);
            // NumberStyles.None accepts decimal digits only, so signs, blanks and separators are
            // rejected.
            bool ok = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? ulong.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number)
                : ulong.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number);
            if (!ok)
                throw new PrmException("'" + value + "' is not a number");
            // For example, "-5" gives 2^64 - 5 = 0xFFFFFFFFFFFFFFFB.
            return negative ? unchecked(0 - number) : number;
        }

        #endregion

        #region Compiler and interpreter

        /// <summary>
        /// Binds each command to its IPrmExecutor method; reports every fault.
        /// </summary>
        bool compile()
        {
            bool ok = true;
            // Checks every command and does not stop at the first error, so one run reports all of
            // them.
            foreach (Statement st in mStatements.Where(s => !s.IsLabel && !s.IsAssignment))
            {
                string error = null;
                if (st.Name == Return)
                {
                    if (st.Args.Count > 1)
                        error = "RETURN takes one argument at most";
                }
                else if (!mMethods.TryGetValue(st.Name, out st.Method))
                    error = "unknown command " + st.Name;
                else
                {
                    ParameterInfo[] pars = st.Method.GetParameters();
                    // A params parameter turns the count into a minimum; for a method (ulong,
                    // params ulong[]), count is 1, and one or more arguments are accepted.
                    bool isParams = pars.Length > 0 && pars[pars.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
                    int count = isParams ? pars.Length - 1 : pars.Length;
                    if (st.Args.Count < count || !isParams && st.Args.Count > count)
                        error = string.Format("{0} takes {1}{2} arguments", st.Name, isParams ? "at least " : string.Empty, count);
                    else if ((st.Name == nameof(IPrmExecutor.CALL) || st.Name == nameof(IPrmExecutor.SET_RE_ENTRY))
                        && !st.Args[0].IsVariable && !mLabels.ContainsKey(st.Args[0].Value.ToString()))
                        error = "unknown label " + st.Args[0].Text;
                }
                if (error != null)
                {
                    report(string.Format("Line {0}: {1}", st.Line, error), MsgEventArgs.MsgType.Error);
                    ok = false;
                }
            }
            return ok;
        }

        /// <summary>
        /// Runs from statement pc up to a RETURN or the end; gives the state at that point.
        /// </summary>
        ulong run(int pc)
        {
            while (pc < mStatements.Count)
            {
                // Checked before every statement, so Cancel stops the script between commands.
                checkCanceled();
                Statement st = mStatements[pc++];
                try
                {
                    if (st.IsLabel)
                        continue;
                    if (st.IsAssignment)
                        mVariables[st.Name] = eval(st.Args[0]);
                    else if (st.Name == Return)
                    {
                        // RETURN(code) overrides the state; a caller's CALL then stores the
                        // returned value as its own State.
                        if (st.Args.Count > 0)
                            mExecutor.State = toNumber(eval(st.Args[0]));
                        return mExecutor.State;
                    }
                    else
                    {
                        object[] args = bind(st);
                        // Resetting State before each command makes #_STATE reflect only the last
                        // command.
                        mExecutor.State = 0;
                        try
                        {
                            st.Method.Invoke(mExecutor, args);
                        }
                        catch (TargetInvocationException ex)
                        {
                            // Invoke wraps whatever the method throws. Script and cancel
                            // exceptions are rethrown with their original stack, and any other
                            // exception becomes a PrmException so that re-entry applies to it.
                            if (ex.InnerException is PrmException || ex.InnerException is OperationCanceledException)
                                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                            throw new PrmException(ex.InnerException.Message, ex.InnerException);
                        }
                    }
                }
                catch (PrmException ex)
                {
                    // The innermost line is kept: a failure inside a CALLed procedure names the
                    // procedure's line, not the CALL.
                    if (!ex.Data.Contains("Line"))
                        ex.Data["Line"] = st.Line;
                    // Errors from eval and bind are handled here as well.
                    // OperationCanceledException is not caught, so a cancel never continues at a
                    // re-entry label.
                    if (mReEntry == null)
                        throw;
                    report(string.Format("Line {0}: {1}", ex.Data["Line"], ex.Message), MsgEventArgs.MsgType.Warning);
                    // The jump happens at the run level where the failure was caught. The label is
                    // used once, so the script must call SET_RE_ENTRY again to recover from a
                    // later error.
                    pc = mLabels[mReEntry];
                    mReEntry = null;
                }
            }
            return mExecutor.State;
        }

        object[] bind(Statement st)
        {
            ParameterInfo[] pars = st.Method.GetParameters();
            var res = new object[pars.Length];
            for (int i = 0; i < pars.Length; i++)
            {
                if (pars[i].IsDefined(typeof(ParamArrayAttribute), false))
                {
                    // The params array takes every remaining argument, so its length can be 0 when
                    // only the minimum count was given.
                    Type type = pars[i].ParameterType.GetElementType();
                    Array rest = Array.CreateInstance(type, st.Args.Count - i);
                    for (int j = i; j < st.Args.Count; j++)
                        rest.SetValue(convert(st.Args[j], type), j - i);
                    res[i] = rest;
                }
                else
                    res[i] = convert(st.Args[i], pars[i].ParameterType);
            }
            return res;
        }

        object convert(Arg arg, Type type)
        {
            object value = eval(arg);
            if (type == typeof(object))
                return value;
            // A literal number passed as a string keeps its source text, so 0x7E0 arrives as
            // "0x7E0" and not as "2016".
            if (type == typeof(string))
                return value is ulong && !arg.IsVariable ? arg.Text : value.ToString();
            ulong number = toNumber(value);
            // Two's complement: -1 arrives as -1L.
            if (type == typeof(long))
                return unchecked((long)number);
            if (type == typeof(byte))
            {
                // For example, 256 is rejected, while 255 becomes (byte)255.
                if (number > byte.MaxValue)
                    throw new PrmException(arg.Text + " does not fit into a byte");
                return (byte)number;
            }
            // Every other parameter type receives the ulong.
            return number;
        }

        object eval(Arg arg)
        {
            if (!arg.IsVariable)
                return arg.Value;
            // #_STATE is read live, so it always shows the last command's State.
            if (arg.Text == "#_STATE")
                return mExecutor.State;
            // An unknown variable is a runtime PrmException, so SET_RE_ENTRY can catch it.
            if (!mVariables.TryGetValue(arg.Text, out object value))
                throw new PrmException("unknown variable " + arg.Text);
            return value;
        }

        #endregion

        #region Executor services

        /// <summary>
        /// Runs the procedure at label; gives its return code.
        /// </summary>
        internal ulong call(string label)
        {
            if (!mLabels.TryGetValue(label, out int pc))
                throw new PrmException("unknown label " + label);
            // The procedure runs on the same statement list and variables until a RETURN; without
            // one it continues to the end of the script.
            return run(pc);
        }

        internal void setReEntry(string label)
        {
            if (!mLabels.ContainsKey(label))
                throw new PrmException("unknown label " + label);
            // Only the next failing statement uses the label; run then clears it.
            mReEntry = label;
        }

        internal void checkCanceled()
        {
            // WaitOne(0) only polls the event and does not block.
            if (mCancel.WaitOne(0))
                throw new OperationCanceledException();
        }

        /// <summary>
        /// Waits timeInMs, ends early on Cancel.
        /// </summary>
        internal void wait(int timeInMs)
        {
            // WaitOne returns true when Cancel sets the event, which ends the wait early; a
            // timeout means the full time passed.
            if (mCancel.WaitOne(timeInMs))
                throw new OperationCanceledException();
        }

        internal void report(string msg, MsgEventArgs.MsgType type = MsgEventArgs.MsgType.Message)
        {
            // The handlers run synchronously on the script's thread, so a slow handler delays the
            // script.
            OnMessage?.Invoke(this, new MsgEventArgs(msg, type, true));
        }

        #endregion
    }
}
