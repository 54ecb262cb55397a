/*
 * Parses the text of a CAN database (DBC) into this DBCFile's nodes, messages, signals, value
 * tables, environment variables, comments and attributes. A Lexer keeps one token of lookahead,
 * and parse dispatches on the keyword that opens each statement to inline code or to the read*
 * helpers, which consume tokens up to the statement's end. Order matters: SG_ lines attach to the
 * most recent BO_, and statements that name a message, signal or attribute definition need it
 * defined earlier, or a FormatException carrying the current line is thrown. Statements with
 * unknown keywords are kept verbatim in mOtherStatements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace bravelia.DBC
{
    public sealed partial class DBCFile
    {
        /// <summary>
        /// Object keywords of BA_DEF_ and BA_DEF_REL_, indexed by AttribDefObjectType.
        /// </summary>
        static readonly string[] ATTRIB_OBJECTS = { string.Empty, "BU_", "BO_", "SG_", "EV_", "BU_EV_REL_", "BU_BO_REL_", "BU_SG_REL_" };

        /// <summary>
        /// End is produced once the text is exhausted; parse stops on it, and skipStatement stops
        /// on it when no ';' follows.
        /// </summary>
        enum TokenKind { Ident, Number, String, Symbol, End }

        /// <summary>
        /// Splits DBC text into identifiers, numbers, strings and single-character symbols.
        /// </summary>
        sealed class Lexer
        {
            readonly string mText;
            /// <summary>
            /// mPos points just past the current token, whose kind, text, start and line are held
            /// in Kind, Text, Start and Line.
            /// </summary>
            int mPos;
            internal TokenKind Kind;
            internal string Text;
            /// <summary>
            /// Line and text position of the current token.
            /// </summary>
            internal int Line = 1, Start;

            /// <summary>
            /// Reads the first token, so Kind and Text are valid as soon as the lexer exists.
            /// </summary>
            internal Lexer(string text) { mText = text; next(); }

            internal void next()
            {
                // Newlines skipped here are counted, so Line is the line on which the next token
                // starts.
                while (mPos < mText.Length && char.IsWhiteSpace(mText[mPos]))
                {
                    if (mText[mPos] == '\n') Line++;
                    mPos++;
                }
                Start = mPos;
                // At the end Text is empty, so an error there reports ''.
                if (mPos >= mText.Length) { Kind = TokenKind.End; Text = string.Empty; return; }
                char c = mText[mPos];
                if (c == '"')
                {
                    StringBuilder sb = new StringBuilder();
                    for (mPos++; mPos < mText.Length && mText[mPos] != '"'; mPos++)
                    {
                        // A backslash makes the next character literal: \" yields a quote, and \n
                        // yields the letter n.
                        if (mText[mPos] == '\\' && mPos + 1 < mText.Length) mPos++;
                        if (mText[mPos] == '\n') Line++;
                        sb.Append(mText[mPos]);
                    }
                    // Steps over the closing quote; for an unterminated string this leaves mPos
                    // one past the end of the text.
                    mPos++;
                    Kind = TokenKind.String; Text = sb.ToString();
                    return;
                }
                if (char.IsLetter(c) || c == '_')
                {
                    while (mPos < mText.Length && (char.IsLetterOrDigit(mText[mPos]) || mText[mPos] == '_')) mPos++;
                    Kind = TokenKind.Ident;
                }
                else if (char.IsDigit(c) || (c == '-' || c == '+' || c == '.') && mPos + 1 < mText.Length && (char.IsDigit(mText[mPos + 1]) || mText[mPos + 1] == '.'))
                {
                    mPos++;
                    // Digits and dots continue a number, and so do 'e' or 'E' followed by a digit
                    // or sign, and a sign right after 'e'. So 1.5e-3 is one token, while in "@1-
                    // (" the 1 is a number and the following '-' becomes a symbol.
                    while (mPos < mText.Length && (char.IsDigit(mText[mPos]) || mText[mPos] == '.'
                        || (mText[mPos] == 'e' || mText[mPos] == 'E') && mPos + 1 < mText.Length && (char.IsDigit(mText[mPos + 1]) || mText[mPos + 1] == '-' || mText[mPos + 1] == '+')
                        || (mText[mPos] == '-' || mText[mPos] == '+') && (mText[mPos - 1] == 'e' || mText[mPos - 1] == 'E')))
                        mPos++;
                    Kind = TokenKind.Number;
                }
                else
                {
                    // Any other character is a symbol of its own; ':' '|' '@' '(' ',' ';' are
                    // never combined.
                    mPos++;
                    Kind = TokenKind.Symbol;
                }
                // Identifiers, numbers and symbols keep their raw text; strings returned above
                // without quotes and with escapes resolved.
                Text = mText.Substring(Start, mPos - Start);
            }

            internal bool isSymbol(string s) { return Kind == TokenKind.Symbol && Text == s; }

            /// <summary>
            /// Only builds the exception with the current token's line and text; callers throw it.
            /// </summary>
            internal FormatException error()
            {
                return new FormatException(string.Format("DBC line {0}: unexpected '{1}'", Line, Text));
            }

            /// <summary>
            /// Consumes the current token if it has the expected kind and returns its text;
            /// otherwise throws without advancing.
            /// </summary>
            internal string take(TokenKind kind)
            {
                if (Kind != kind) throw error();
                string s = Text;
                next();
                return s;
            }
            internal string ident() { return take(TokenKind.Ident); }
            internal string str() { return take(TokenKind.String); }
            /// <summary>
            /// Parses with the invariant culture so '.' is the decimal point on any locale. The
            /// lexer accepts text like 1.2.3 as a number, which double.Parse then rejects with its
            /// own FormatException.
            /// </summary>
            internal double number() { return double.Parse(take(TokenKind.Number), NumberStyles.Float, CultureInfo.InvariantCulture); }
            /// <summary>
            /// Truncates to uint; an extended DBC ID with bit 31 set, such as 2147484160, still
            /// fits.
            /// </summary>
            internal uint id() { return (uint)number(); }
            internal void symbol(string s) { if (!isSymbol(s)) throw error(); next(); }
            /// <summary>
            /// Skips an optional symbol.
            /// </summary>
            internal bool skip(string s) { if (!isSymbol(s)) return false; next(); return true; }
            /// <summary>
            /// A string, or a number as double.
            /// </summary>
            internal object value() { return Kind == TokenKind.String ? (object)str() : number(); }
            /// <summary>
            /// Skips to behind the next ';' and returns the text up to there from start.
            /// </summary>
            internal string skipStatement(int start)
            {
                while (Kind != TokenKind.End && !isSymbol(";")) next();
                // Math.Min guards against mPos lying past the end after an unterminated string.
                // The slice runs from start through the ';', or to the end of the text when no ';'
                // follows.
                string s = mText.Substring(start, Math.Min(mPos, mText.Length) - start);
                // Consumes the ';' so the caller continues with the next statement.
                next();
                return s;
            }
        }

        void parse(string text)
        {
            Lexer lx = new Lexer(text);
            // The message of the latest BO_; each following SG_ is added to it.
            MsgType msg = null;
            while (lx.Kind != TokenKind.End)
            {
                // Kept so that an unknown statement can be stored from its keyword on.
                int start = lx.Start;
                // Every statement must start with an identifier; anything else throws here.
                string kw = lx.ident();
                switch (kw)
                {
                    case "VERSION":
                        // VERSION has no ';' terminator, so none is read.
                        Version = lx.str();
                        break;
                    case "NS_":
                        lx.symbol(":");
                        // The new symbols are keywords themselves, listed up to BS_.
                        while (lx.Kind == TokenKind.Ident && lx.Text != "BS_" && lx.Text != "BU_") lx.next();
                        break;
                    // Skips the bus speed numbers and their ':' and ',' separators; the closing
                    // ';' is optional.
                    case "BS_":
                        lx.symbol(":");
                        while (lx.Kind == TokenKind.Number || lx.isSymbol(":") || lx.isSymbol(",")) lx.next();
                        lx.skip(";");
                        break;
                    case "BU_":
                        // The nodes are listed on the line of BU_.
                        int line = lx.Line;
                        lx.symbol(":");
                        while (lx.Kind == TokenKind.Ident && lx.Line == line)
                            getSource(lx.ident()).IsNode = true;
                        break;
                    case "VAL_TABLE_":
                        ValueTable vt = new ValueTable(lx.ident());
                        readValues(lx, vt);
                        // A later table with the same name replaces the earlier one.
                        ValueTables[vt.Name] = vt;
                        break;
                    case "BO_":
                        uint id = lx.id();
                        string name = lx.ident();
                        lx.symbol(":");
                        // "BO_ 100 Engine: 8 ECU1" reads ID 100, name Engine, DLC 8 and sender
                        // ECU1; the DLC is cast to byte.
                        byte dlc = (byte)lx.number();
                        msg = addMessage(id, name, dlc, lx.ident());
                        break;
                    case "SG_":
                        // A signal before any BO_ has no message to join.
                        if (msg == null) throw lx.error();
                        readSignal(lx, msg);
                        break;
                    case "EV_":
                        readEnvironment(lx);
                        break;
                    case "ENVVAR_DATA_":
                        EnvironmentType env = getEnvironment(lx.ident());
                        lx.symbol(":");
                        // Uses getEnvironment, so the variable is created if no EV_ defined it
                        // yet.
                        env.DataSize = lx.id();
                        lx.symbol(";");
                        break;
                    case "CM_":
                        readComment(lx);
                        break;
                    case "BA_DEF_":
                    case "BA_DEF_REL_":
                        readAttributeDefinition(lx);
                        break;
                    case "BA_DEF_DEF_":
                    case "BA_DEF_DEF_REL_":
                        // The definition must already exist from BA_DEF_ or BA_DEF_REL_, looked up
                        // by its quoted name.
                        AttribDefType ad = getAttributeDefinition(lx, lx.str());
                        ad.Default = lx.value();
                        lx.symbol(";");
                        break;
                    case "BA_":
                        readAttribute(lx);
                        break;
                    case "VAL_":
                        // A leading number means a signal (message ID and signal name); an
                        // identifier means an environment variable. The new table replaces any
                        // earlier one and takes the object's name.
                        if (lx.Kind == TokenKind.Number)
                        {
                            SignalType sig = getSignal(lx, lx.id(), lx.ident());
                            readValues(lx, sig.Values = new ValueTable(sig.Name));
                        }
                        else
                        {
                            env = getEnvironment(lx.ident());
                            readValues(lx, env.Values = new ValueTable(env.Name));
                        }
                        break;
                    case "SIG_GROUP_":
                        MsgType m = getMessage(lx, lx.id());
                        SignalGroupType grp = new SignalGroupType { Name = lx.ident(), Repetitions = lx.id() };
                        lx.symbol(":");
                        while (lx.Kind == TokenKind.Ident) grp.SignalRefs.Add(lx.ident());
                        lx.symbol(";");
                        m.SignalGroups.Add(grp);
                        break;
                    case "SIG_VALTYPE_":
                        SignalType s = getSignal(lx, lx.id(), lx.ident());
                        // The colon is optional; 0, 1 and 2 map to Integer, Float and Double.
                        lx.skip(":");
                        s.ValueType = (SignalValueType)lx.id();
                        lx.symbol(";");
                        break;
                    default:
                        // Stored text runs from the keyword through the terminating ';'.
                        mOtherStatements.Add(lx.skipStatement(start));
                        break;
                }
            }
        }

        MsgType getMessage(Lexer lx, uint id)
        {
            MsgType msg = getMessage(id);
            // Turns a null from the ID lookup into a FormatException at the current token.
            if (msg == null) throw lx.error();
            return msg;
        }

        SignalType getSignal(Lexer lx, uint id, string name)
        {
            // Takes the first signal of that message with the name; an unknown message or signal
            // throws.
            SignalType sig = getMessage(lx, id).Signals.Find(s => s.Name == name);
            if (sig == null) throw lx.error();
            return sig;
        }

        EnvironmentType getEnvironment(string name)
        {
            // Creates variables on demand, so CM_, VAL_ or BA_ may name one before its EV_ line,
            // and EV_ then fills the same object.
            if (!Environments.TryGetValue(name, out EnvironmentType env))
                Environments[name] = env = new EnvironmentType(name, null);
            return env;
        }

        AttribDefType getAttributeDefinition(Lexer lx, string name)
        {
            if (!AttributeDefinitions.TryGetValue(name, out AttribDefType ad)) throw lx.error();
            return ad;
        }

        // value "description" ... ;
        static void readValues(Lexer lx, ValueTable vt)
        {
            // Reads value/description pairs up to ';'; keys are truncated to long and a repeated
            // value keeps the last description. "0 "P" 1 "R" ;" gives 0→P, 1→R.
            while (lx.Kind == TokenKind.Number)
            {
                long v = (long)lx.number();
                vt.Enum[v] = lx.str();
            }
            lx.symbol(";");
        }

        // SG_ name [M|mN|mNM] : start|len@order sign (factor,offset) [min|max] "unit" receivers
        static void readSignal(Lexer lx, MsgType msg)
        {
            // The signal joins the message before its fields are read.
            SignalType sig = msg.addSignal(lx.ident());
            if (lx.Kind == TokenKind.Ident)
            {
                string mux = lx.ident();
                // "M" marks the multiplexer; "m3" a signal present when it has value 3; "m3M"
                // both, where the trailing M is cut off so "3" is parsed.
                sig.IsMultiplexSignal = mux.EndsWith("M");
                if (mux.StartsWith("m"))
                {
                    sig.IsMultiplexed = true;
                    sig.MultiplexValue = ulong.Parse(mux.Substring(1, mux.Length - (sig.IsMultiplexSignal ? 2 : 1)), CultureInfo.InvariantCulture);
                }
            }
            lx.symbol(":");
            sig.Start = (int)lx.number();
            lx.symbol("|");
            sig.Len = (int)lx.number();
            lx.symbol("@");
            // "@1" gives Intel byte order; any other number gives Motorola.
            sig.IsLittleEndian = lx.number() == 1;
            if (lx.isSymbol("-")) sig.IsSigned = true;
            else if (!lx.isSymbol("+")) throw lx.error();
            lx.next();
            lx.symbol("(");
            sig.Factor = lx.number();
            lx.symbol(",");
            sig.Offset = lx.number();
            lx.symbol(")");
            lx.symbol("[");
            sig.Min = lx.number();
            lx.symbol("|");
            sig.Max = lx.number();
            lx.symbol("]");
            sig.Unit = lx.str();
            // At least one receiver is required; names are comma-separated and the statement has
            // no ';'.
            do sig.Receivers.Add(lx.ident());
            while (lx.skip(","));
        }

        // EV_ name : type [min|max] "unit" initial id DUMMY_NODE_VECTORn nodes ;
        void readEnvironment(Lexer lx)
        {
            EnvironmentType env = getEnvironment(lx.ident());
            lx.symbol(":");
            env.VarType = (int)lx.number();
            lx.symbol("[");
            env.Min = lx.number();
            lx.symbol("|");
            env.Max = lx.number();
            lx.symbol("]");
            env.Unit = lx.str();
            env.InitialValue = lx.number();
            env.ID = lx.id();
            string access = lx.ident();
            // The prefix is not compared: the first ACCESS_TYPE.Length characters are dropped and
            // the rest is read as hex, so DUMMY_NODE_VECTOR8003 gives 0x8003.
            env.AccessType = uint.Parse(access.Substring(ACCESS_TYPE.Length), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            do env.AccessNodes.Add(lx.ident());
            while (lx.skip(","));
            lx.symbol(";");
        }
        const string ACCESS_TYPE = "DUMMY_NODE_VECTOR";

        // CM_ [BU_ name | BO_ id | SG_ id name | EV_ name] "text" ;
        void readComment(Lexer lx)
        {
            // A bare string is the network's comment.
            if (lx.Kind == TokenKind.String)
                Comment = lx.str();
            else
            {
                switch (lx.ident())
                {
                    case "BU_": getSource(lx.ident()).Comment = lx.str(); break;
                    case "BO_": getMessage(lx, lx.id()).Comment = lx.str(); break;
                    case "SG_": getSignal(lx, lx.id(), lx.ident()).Comment = lx.str(); break;
                    case "EV_": getEnvironment(lx.ident()).Comment = lx.str(); break;
                    default: throw lx.error();
                }
            }
            lx.symbol(";");
        }

        // BA_DEF_ [BU_|BO_|SG_|EV_] "name" INT min max | HEX min max | FLOAT min max | STRING | ENUM "a","b" ;
        void readAttributeDefinition(Lexer lx)
        {
            // Without an object keyword the definition applies to the network.
            AttribDefObjectType ot = AttribDefObjectType.Network;
            if (lx.Kind == TokenKind.Ident)
            {
                // "BO_" gives index 2, Message. Entry 0 is empty and an identifier is never empty,
                // so Network is reached only without a keyword.
                int i = Array.IndexOf(ATTRIB_OBJECTS, lx.ident());
                if (i < 0) throw lx.error();
                ot = (AttribDefObjectType)i;
            }
            AttribDefType ad = new AttribDefType(lx.str()) { ObjectType = ot };
            // Kind is checked too because Enum.TryParse also accepts numeric text such as "2",
            // which a number token could supply.
            if (!Enum.TryParse(lx.Text, out AttribDefValueType vt) || lx.Kind != TokenKind.Ident) throw lx.error();
            lx.next();
            ad.DataType = vt;
            if (vt == AttribDefValueType.ENUM)
            {
                // ENUM values are strings; the commas between them are optional.
                while (lx.Kind == TokenKind.String)
                {
                    ad.EnumValues.Add(lx.str());
                    lx.skip(",");
                }
            }
            else if (vt != AttribDefValueType.STRING)
            {
                // INT, HEX and FLOAT read a numeric minimum and maximum; STRING reads neither.
                ad.Min = lx.number();
                ad.Max = lx.number();
            }
            lx.symbol(";");
            // A later definition of the same name replaces the earlier one.
            AttributeDefinitions[ad.Name] = ad;
        }

        // BA_ "name" [BU_ name | BO_ id | SG_ id name | EV_ name] value ;
        void readAttribute(Lexer lx)
        {
            string name = lx.str();
            // Without an object keyword the value goes to the network's attributes.
            Dictionary<string, object> attribs = Attributes;
            if (lx.Kind == TokenKind.Ident)
            {
                switch (lx.ident())
                {
                    case "BU_": attribs = getSource(lx.ident()).Attributes; break;
                    case "BO_": attribs = getMessage(lx, lx.id()).Attributes; break;
                    case "SG_": attribs = getSignal(lx, lx.id(), lx.ident()).Attributes; break;
                    case "EV_": attribs = getEnvironment(lx.ident()).Attributes; break;
                    default: throw lx.error();
                }
            }
            // The value is stored as a string or double and is not checked against the definition;
            // a repeated name keeps the last value.
            attribs[name] = lx.value();
            lx.symbol(";");
        }
    }
}
