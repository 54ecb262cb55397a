/*
 * Evaluates a text formula of one input value by recursive descent straight over the string,
 * without building a tree. eval resets the cursor mPos and stores the input, then parseBinary
 * walks the precedence table Levels down to parseUnary, which reads numbers, parentheses, unary
 * operators, function calls and the input name. A rule that meets text it cannot read throws
 * FormatException, which eval turns into NaN, as it does with text left over after a full
 * expression. The cursor and input live in fields, and each eval call restarts them from position
 * zero.
 */
using System;
using System.Globalization;

namespace bravelia.ASAP2.Formulas
{
    /// <summary>
    /// Evaluates an ASAP2 FORMULA (C syntax: arithmetic, comparisons, bit and logical operators,
    /// the math functions of the standard, X or X1 as the input). A formula that does not parse
    /// gives NaN.
    /// </summary>
    public sealed class FormulaEvaluator : IEvaluator
    {
        private readonly string mText;
        /// <summary>
        /// Cursor into mText; every parse step reads from it and advances it past what it consumed.
        /// </summary>
        private int mPos;
        /// <summary>
        /// Input value returned wherever the formula names x or x followed by one digit.
        /// </summary>
        private double mX;

        public FormulaEvaluator(string formula)
        {
            // A null formula becomes empty text, which fails in parseUnary and so evaluates to
            // NaN.
            mText = formula ?? string.Empty;
        }

        public double eval(double x)
        {
            mX = x;
            mPos = 0;
            try
            {
                double result = parseBinary(0);
                skipWhite();
                // Trailing text that no rule consumed, as in "2 3", makes the whole result NaN
                // rather than 2.
                return mPos == mText.Length ? result : double.NaN;
            }
            catch (FormatException)
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Operator precedence from lowest (index 0) to highest; parseBinary recurses one level per
        /// entry, so in "1+2*3" the * binds first and gives 7. Within a level, two-character
        /// operators come before their one-character prefixes.
        /// </summary>
        private static readonly string[][] Levels =
        {
            new[] { "||" }, new[] { "&&" }, new[] { "|" }, new[] { "^" }, new[] { "&" },
            new[] { "==", "!=" }, new[] { "<=", ">=", "<", ">" }, new[] { "<<", ">>" },
            new[] { "+", "-" }, new[] { "*", "/", "%" },
        };

        private double parseBinary(int level)
        {
            if (level == Levels.Length)
                return parseUnary();
            double left = parseBinary(level + 1);
            // The loop keeps each level left-associative: "8-2-1" is (8-2)-1 = 5.
            for (;;)
            {
                skipWhite();
                string op = null;
                foreach (string candidate in Levels[level])
                {
                    // Single-character candidates are refused when doubled, so '|' and '&' do not
                    // take the first half of '||' and '&&', and '<' and '>' leave '<<' and '>>' to
                    // the shift level.
                    if (string.CompareOrdinal(mText, mPos, candidate, 0, candidate.Length) == 0
                        && !(candidate == "|" && next(1) == '|') && !(candidate == "&" && next(1) == '&')
                        && !(candidate == "<" && next(1) == '<') && !(candidate == ">" && next(1) == '>'))
                    {
                        op = candidate;
                        break;
                    }
                }
                if (op == null)
                    return left;
                mPos += op.Length;
                double right = parseBinary(level + 1);
                left = apply(op, left, right);
            }
        }

        private char next(int offset)
        {
            return mPos + offset < mText.Length ? mText[mPos + offset] : '\0';
        }

        /// <summary>
        /// Logical and comparison operators give 1 or 0; bit and shift operators truncate both
        /// operands to long first, so "5.9 | 0" gives 5.
        /// </summary>
        private static double apply(string op, double a, double b)
        {
            switch (op)
            {
                case "||": return a != 0 || b != 0 ? 1 : 0;
                case "&&": return a != 0 && b != 0 ? 1 : 0;
                case "|": return (long)a | (long)b;
                case "^": return (long)a ^ (long)b;
                case "&": return (long)a & (long)b;
                case "==": return a == b ? 1 : 0;
                case "!=": return a != b ? 1 : 0;
                case "<=": return a <= b ? 1 : 0;
                case ">=": return a >= b ? 1 : 0;
                case "<": return a < b ? 1 : 0;
                case ">": return a > b ? 1 : 0;
                case "<<": return (long)a << (int)b;
                case ">>": return (long)a >> (int)b;
                case "+": return a + b;
                case "-": return a - b;
                case "*": return a * b;
                case "/": return a / b;
                default: return a % b;
            }
        }

        private double parseUnary()
        {
            skipWhite();
            if (mPos >= mText.Length)
                throw new FormatException();
            char c = mText[mPos];
            switch (c)
            {
                // Unary operators recurse into parseUnary, so they bind tighter than any binary
                // operator and can stack, as in "--x".
                case '-': mPos++; return -parseUnary();
                case '+': mPos++; return parseUnary();
                case '!': mPos++; return parseUnary() == 0 ? 1 : 0;
                case '~': mPos++; return ~(long)parseUnary();
                case '(':
                    mPos++;
                    double inner = parseBinary(0);
                    expect(')');
                    return inner;
            }
            if (char.IsDigit(c) || c == '.')
                return parseNumber();
            if (char.IsLetter(c) || c == '_')
            {
                int start = mPos;
                while (mPos < mText.Length && (char.IsLetterOrDigit(mText[mPos]) || mText[mPos] == '_'))
                    mPos++;
                // Names are lowercased, so SIN(X) and sin(x) parse alike.
                string name = mText.Substring(start, mPos - start).ToLowerInvariant();
                skipWhite();
                if (mPos < mText.Length && mText[mPos] == '(')
                {
                    mPos++;
                    double arg = parseBinary(0);
                    // A second argument is read only after a comma; one-argument functions ignore
                    // it, and pow given one argument uses 0 as exponent, giving 1.
                    double arg2 = 0;
                    skipWhite();
                    if (mPos < mText.Length && mText[mPos] == ',')
                    {
                        mPos++;
                        arg2 = parseBinary(0);
                    }
                    expect(')');
                    return call(name, arg, arg2);
                }
                // X, X1 and any x followed by a single digit all return the same input value.
                if (name == "x" || (name.Length == 2 && name[0] == 'x' && char.IsDigit(name[1])))
                    return mX;
            }
            throw new FormatException();
        }

        private static double call(string name, double a, double b)
        {
            switch (name)
            {
                case "abs": return Math.Abs(a);
                case "acos": return Math.Acos(a);
                case "asin": return Math.Asin(a);
                case "atan": return Math.Atan(a);
                case "ceil": return Math.Ceiling(a);
                case "cos": return Math.Cos(a);
                case "cosh": return Math.Cosh(a);
                case "exp": return Math.Exp(a);
                case "floor": return Math.Floor(a);
                case "log": return Math.Log(a);
                case "log10": return Math.Log10(a);
                case "pow": return Math.Pow(a, b);
                case "sin": return Math.Sin(a);
                case "sinh": return Math.Sinh(a);
                case "sqrt": return Math.Sqrt(a);
                case "tan": return Math.Tan(a);
                case "tanh": return Math.Tanh(a);
            }
            throw new FormatException();
        }

        private double parseNumber()
        {
            int start = mPos;
            // Hex literals such as "0x1F" (31) are read as a whole 64-bit integer; no fraction or
            // exponent follows them.
            if (mText[mPos] == '0' && (next(1) == 'x' || next(1) == 'X'))
            {
                mPos += 2;
                while (mPos < mText.Length && Uri.IsHexDigit(mText[mPos]))
                    mPos++;
                return Convert.ToInt64(mText.Substring(start + 2, mPos - start - 2), 16);
            }
            // Accepts digits and dots, an e or E that is not the last character, and a sign only
            // right after e or E, so "1.5e-3" reads as 0.0015; the sign test never looks before
            // start because the first character is a digit or dot.
            while (mPos < mText.Length && (char.IsDigit(mText[mPos]) || mText[mPos] == '.'
                || ((mText[mPos] == 'e' || mText[mPos] == 'E') && mPos + 1 < mText.Length)
                || ((mText[mPos] == '+' || mText[mPos] == '-') && (mText[mPos - 1] == 'e' || mText[mPos - 1] == 'E'))))
                mPos++;
            return double.Parse(mText.Substring(start, mPos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private void expect(char c)
        {
            skipWhite();
            // A missing expected character, such as a closing parenthesis, throws FormatException,
            // which eval reports as NaN.
            if (mPos >= mText.Length || mText[mPos] != c)
                throw new FormatException();
            mPos++;
        }

        private void skipWhite()
        {
            while (mPos < mText.Length && char.IsWhiteSpace(mText[mPos]))
                mPos++;
        }
    }
}
