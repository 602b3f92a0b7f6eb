/*
 * Converts a trimmed string to the numeric type T by trying, in order and as the Methods flags
 * allow, a plain parse, a hex parse, a lookup in a NumericalConstants table, and finally
 * evaluation as an arithmetic expression. It returns the first success, or the fallback with
 * Success false. Expressions take two passes. EnsureExpressionFormat rewrites the text so every
 * binary operator is padded by single spaces and implicit products become explicit.
 * ParseExpression, ParseFactor and ParseTerm then consume that text through one shared ref string,
 * computing in double. The double result is accepted only if the subclass's FromDouble can hold it
 * exactly.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// Subclasses supply only the three type-specific primitives below. Everything else, including
    /// expression evaluation, is done here in double and handed back through FromDouble at the end.
    /// </summary>
    public abstract class NumericalConverter<T> : ConverterBase<T>
    {
        #region Fields
        /// <summary>
        /// May be null. While it is, Try skips its constant stage and TryParseDouble skips constant
        /// lookup inside expressions. It is set by the second constructor or later by SetConstants.
        /// </summary>
        private NumericalConstants _constants;
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Must return false when d has no exact T value, because Try then treats the expression as
        /// failed rather than rounding or clamping. For example, 2.5 or an out-of-range value must
        /// be rejected.
        /// </summary>
        protected abstract bool FromDouble(double d, out T result);

        /// <summary>
        /// Used by the Number stage, which runs before the hex stage, so a string such as "10" is
        /// read as decimal whenever this accepts it.
        /// </summary>
        protected abstract bool TryParse(string s, out T result);

        /// <summary>
        /// Used by the hex stage with NumberStyles.HexNumber, after every "0x" has been removed.
        /// </summary>
        protected abstract bool TryParse(
            string s, NumberStyles style, out T result);
        #endregion // Abstract Methods
        
        #region Constructor
        /// <summary>
        /// Leaves the constants table null, so constant names are not recognised until SetConstants
        /// is called.
        /// </summary>
        protected NumericalConverter()
            : base()
        {
        }
        
        protected NumericalConverter(
            NumericalConstants constants)
            : base()
        {
            _constants = constants;
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// Affects only later calls. Passing null turns constant lookup off again.
        /// </summary>
        public void SetConstants(NumericalConstants constants)
        {
            _constants = constants;
        }

        /// <summary>
        /// Each stage runs only when its flag is set in methods, and a failed stage falls through
        /// to the next, so the order sets precedence: a literal number wins over a constant of the
        /// same name, and the expression stage comes last. For example, with T = int, "2.0" fails
        /// the integer parse and the hex parse, then succeeds as an expression because 2.0 converts
        /// to 2 exactly.
        /// </summary>
        protected override TryResult<T> Try(string value, T fallback, Methods methods)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                return new TryResult<T>(fallback, false);
            }

            // After this, the later stages, including the constant lookup by name, never see
            // surrounding whitespace.
            value = value.Trim();

            T result;

            // Standard number conversion
            if ((methods & Methods.Number) == Methods.Number && TryParse(value, out result))
            {
                return new TryResult<T>(result, true);
            }

            // Hex parsing, 0x1 style values.
            if ((methods & Methods.Hex) == Methods.Hex)
            {
                T hexResult;
                // Replace removes every "0x" in the string, not only a leading one. Plain hex
                // digits without the prefix, such as "FF", also reach this parse whenever the
                // Number stage fails on them.
                string noHexed = value.Replace("0x", String.Empty);
                if (TryParse(noHexed, NumberStyles.HexNumber, out hexResult))
                {
                    return new TryResult<T>(hexResult, true);
                }
            }

            // Constant parsing
            if ((methods & Methods.Constant) == Methods.Constant && _constants != null)
            {
                // GetConstant looks T up in its own type map and throws KeyNotFoundException when
                // T is not one of its numeric types. A missing name, or a stored string that will
                // not convert, just yields Success false here.
                TryResult<T> constResult = _constants.GetConstant<T>(value);
                if (constResult.Success)
                {
                    return constResult;
                }
            }
            
            // Expression parsing
            if ((methods & Methods.Expression) == Methods.Expression)
            {
                // Fails before any evaluation on malformed text: '*' or '/' at the start, any
                // operator at the end, two operators in a row other than a minus sign, or
                // unbalanced parentheses.
                TryResult<String> expression = EnsureExpressionFormat(value);
                if (expression.Success)
                {
                    string toParse = expression.Value;
                    // Evaluation runs in double and is narrowed only afterwards, so an integer T
                    // still gets 7 from "7/2*2", since the intermediate 3.5 is kept.
                    TryResult<double> expressionResult = ParseExpression(ref toParse, 0.0);
                    T expressionValue;
                    if (expressionResult.Success && FromDouble(expressionResult.Value, out expressionValue))
                    {
                        return new TryResult<T>(expressionValue, true);
                    }
                }
            }

            // Reached when every enabled stage failed, or when methods enabled none of them.
            return new TryResult<T>(fallback, false);
        }

        /// <summary>
        /// Ensures the expression is in the correct format. This means that the operands of
        /// the expression are all padded with single spaces.
        /// </summary>
        /// <param name="s">
        /// The expression.
        /// </param>
        /// <returns>
        /// The passed in expression in the correct format of whitespace
        /// </returns>
        private TryResult<string> EnsureExpressionFormat(string s)
        {
            if (s == null)
            {
                return new TryResult<string>(null, false);
            }

            s = s.Trim();

            StringBuilder builder = new StringBuilder(s.Length);
            // True right after an operator has been written. This lets the cases below reject two
            // operators in a row and lets '-' be read as a sign.
            bool isWhitespace = false;
            // True while inside an operand (set by digits, letters and '.'). It tells a leading
            // '.' from a decimal point, and an operand followed by '(' from a bare '('.
            bool firstPeriod = false;
            // Stays true from a '(' until the next operand character, so a '-' straight after '('
            // is written as a sign.
            bool insideParenthesis = false;
            int leftParenthesisCount = 0;
            int rightParenthesisCount = 0;

            // Example: "2*(3+.5)" becomes "2 * (3 + 0.5)". Input whitespace is dropped, and all
            // spacing comes from what this loop writes.
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                switch (c)
                {
                case '.':
                    if (!firstPeriod)
                    {
                        // A '.' that does not continue an operand gets a leading zero, so ".5"
                        // becomes "0.5", which ParseTerm can read as a number.
                        builder.Append("0.");
                    }
                    else
                    {
                        builder.Append('.');
                    }

                    isWhitespace = false;
                    firstPeriod = true;
                    break;
                case '+':
                    firstPeriod = false;

                    if (i == 0)
                    {
                        // A leading '+' becomes an addition to zero, so ParseExpression always
                        // starts with an operand.
                        builder.Append("0 + ");
                        isWhitespace = true;
                    }
                    else if (i == (s.Length - 1) || isWhitespace)
                    {
                        // A '+' at the end or straight after another operator is rejected. Unlike
                        // '-', it is never taken as a sign there.
                        return new TryResult<string>(null, false);
                    }
                    else
                    {
                        builder.Append(" + ");
                        isWhitespace = true;
                    }
                    break;
                case '-':
                    if (i == 0)
                    {
                        // A leading minus is likewise turned into a subtraction from zero: "-4"
                        // becomes "0 - 4".
                        builder.Append("0 - ");
                    }
                    else
                    {
                        if (i == (s.Length - 1))
                        {
                            return new TryResult<string>(null, false);
                        }

                        if (isWhitespace)
                        {
                            // After another operator the minus is written with no spaces, so it
                            // stays part of the next operand. For example, "2*-3" becomes "2 * -3"
                            // and ParseTerm reads -3 as one number.
                            builder.Append("-");
                        }
                        else if (insideParenthesis)
                        {
                            // Right after '(' the minus is also kept on the operand, so "(-3)"
                            // stays "(-3)".
                            builder.Append("-");
                        }
                        else
                        {
                            builder.Append(" - ");
                        }
                    }

                    isWhitespace = true;
                    firstPeriod = false;
                    break;
                case '*':
                    firstPeriod = false;
                    if (i == 0)
                    {
                        // '*' and '/' have no unary form, so they fail at the start, at the end or
                        // after another operator.
                        return new TryResult<string>(null, false);
                    }
                    else if (i == (s.Length - 1) || isWhitespace)
                    {
                        return new TryResult<string>(null, false);
                    }

                    builder.AppendFormat(" * ");
                    isWhitespace = true;
                    break;
                case '/':
                    firstPeriod = false;
                    if (i == 0)
                    {
                        return new TryResult<string>(null, false);
                    }
                    else if (i == (s.Length - 1) || isWhitespace)
                    {
                        return new TryResult<string>(null, false);
                    }

                    builder.Append(" / ");
                    isWhitespace = true;
                    break;
                case '(':
                    if (firstPeriod)
                    {
                        // An operand followed directly by '(' means multiplication: "2(3)" becomes
                        // "2 * (3)".
                        builder.Append(" * (");
                    }
                    else
                    {
                        builder.Append(c);
                    }

                    firstPeriod = false;
                    isWhitespace = false;
                    insideParenthesis = true;
                    ++leftParenthesisCount;
                    break;
                case ')':
                    builder.Append(c);
                    firstPeriod = false;
                    isWhitespace = false;
                    ++rightParenthesisCount;
                    // A ')' with no matching '(' so far fails at once. The overall balance is
                    // checked after the loop.
                    if (rightParenthesisCount > leftParenthesisCount)
                    {
                        return new TryResult<string>(null, false);
                    }
                    break;
                case ' ':
                case '\t':
                case '\n':
                case '\r':
                    // Whitespace is skipped without touching any state, so "1 2" is joined into
                    // "12".
                    continue;
                default:
                    isWhitespace = false;
                    firstPeriod = true;
                    insideParenthesis = false;

                    if (i != 0 && s[i - 1] == ')')
                    {
                        // An operand straight after ')' also means multiplication: "(2)3" becomes
                        // "(2) * 3".
                        builder.AppendFormat(" * {0}", c);
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
                }
            }
            
            // More '(' than ')' is only detectable once the whole string has been read.
            if (leftParenthesisCount != rightParenthesisCount)
            {
                return new TryResult<string>(null, false);
            }
            
            return new TryResult<string>(builder.ToString(), true);
        }

        /// <summary>
        /// Takes the mathematical expression stored in the string and returns the result.
        /// </summary>
        /// <param name="s">
        /// The mathematical expression for evaluation.
        /// </param>
        /// <param name="fallback">
        /// The value that should be returned if the expression could not be parsed.
        /// </param>
        /// <returns>
        /// The result of the mathematical expression.
        /// </returns>
        private TryResult<double> ParseExpression(ref string s, double fallback)
        {
            double result = fallback;
            TryResult<double> firstTermResult = this.ParseFactor(ref s, fallback);
            if (!firstTermResult.Success)
            {
                return firstTermResult;
            }
            result = firstTermResult.Value;
            // Handles the additive level. Each '+' or '-' combines the running result with the
            // next factor, left to right, so "8 - 3 - 2" gives 3.
            while (s.Length > 0)
            {
                if (s[0] == '+')
                {
                    // Skips the operator and the space after it. The space before it was already
                    // removed by a TrimStart in ParseTerm or after a ')', so this depends on the "
                    // + " layout written by EnsureExpressionFormat.
                    s = s.Substring(2);
                    TryResult<double> factorResult = this.ParseFactor(ref s, fallback);
                    if (!factorResult.Success)
                    {
                        return factorResult;
                    }
                    result = result + factorResult.Value;
                }
                else if (s[0] == '-')
                {
                    s = s.Substring(2);
                    TryResult<double> factorResult = this.ParseFactor(ref s, fallback);
                    if (!factorResult.Success)
                    {
                        return factorResult;
                    }
                    result = result - factorResult.Value;
                }
                else if (s[0] != ')')
                {
                    // Anything other than '+', '-' or ')' after a factor means the text is not a
                    // valid expression.
                    return new TryResult<double>(fallback, false);
                }
                // A ')' ends this parenthesised level. The loop below consumes the whole run of
                // consecutive ')' characters and then returns to the caller in ParseFactor.
                if (s.Length != 0 && s[0] == ')')
                {
                    while (s.Length > 0)
                    {
                        if (s[0] != ')')
                        {
                            break;
                        }
                        s = s.Substring(1).TrimStart();
                    }
                    break;
                }
            }
            return new TryResult<double>(result, true);
        }

        /// <summary>
        /// Parses the next factor of a mathematical factor.
        /// </summary>
        /// <param name="s">
        /// The expression contained within a string.
        /// </param>
        /// <param name="fallback">
        /// The fallback value to return on failure.
        /// </param>
        /// <param name="single">
        /// True to parse one operand only, leaving the operators after it to the caller.
        /// </param>
        /// <returns>
        /// The current value of the mathematical expression.
        /// </returns>
        private TryResult<double> ParseFactor(ref string s, double fallback, bool single = false)
        {
            double result = fallback;

            if (s.Length != 0)
            {
                // A leading '(' starts a nested expression. ParseExpression consumes up to and
                // including the closing parenthesis, advancing the same cursor s.
                if (s[0] == '(')
                {
                    s = s.Substring(1).TrimStart();
                    TryResult<double> expressionResult = this.ParseExpression(ref s, fallback);
                    if (!expressionResult.Success)
                    {
                        return expressionResult;
                    }
                    // Nothing left after the group means the input is fully read, so the value is
                    // returned as is.
                    if (s.Length == 0)
                    {
                        return expressionResult;
                    }

                    result = expressionResult.Value;
                }
                else
                {
                    TryResult<double> termResult = this.ParseTerm(ref s, fallback);
                    if (!termResult.Success)
                    {
                        return termResult;
                    }

                    result = termResult.Value;
                }
            }

            // A '(' right after an operand or group is an implicit product, as in "(2)(3)", which
            // the formatter leaves unchanged. The group's value multiplies the result.
            if (s.Length != 0 && s[0] == '(')
            {
                s = s.Substring(1).TrimStart();
                TryResult<double> expressionResult = this.ParseExpression(ref s, fallback);
                if (!expressionResult.Success)
                {
                    return expressionResult;
                }

                result = result * expressionResult.Value;
            }

            // If after the factor we find operand signs look for the next factor and apply
            // the multiplication or division, from left to right.
            while (!single && 0 < s.Length && (s[0] == '*' || s[0] == '/'))
            {
                if (s[0] == '*')
                {
                    s = s.Substring(2);
                    // Passing single = true makes the nested call read just one operand or group,
                    // so this loop applies '*' and '/' strictly left to right: "8 / 2 * 2" gives
                    // 8, not 2.
                    TryResult<double> factorResult = this.ParseFactor(ref s, fallback, true);
                    if (!factorResult.Success)
                    {
                        return factorResult;
                    }
                    result = result * factorResult.Value;
                }
                else if (s[0] == '/')
                {
                    s = s.Substring(2);
                    TryResult<double> factorResult = this.ParseFactor(ref s, fallback, true);
                    if (!factorResult.Success)
                    {
                        return factorResult;
                    }
                    // Division is in double, so dividing by zero gives infinity rather than an
                    // exception. The FromDouble overrides in this document then reject it, because
                    // no integer equals infinity.
                    result = result / factorResult.Value;
                }
            }

            return new TryResult<double>(result, true);
        }

        /// <summary>
        /// Parses the next term of a mathematical factor.
        /// </summary>
        /// <param name="s">
        /// The expression contained within a string.
        /// </param>
        /// <param name="fallback">
        /// The fallback value to return on failure.
        /// </param>
        /// <returns>
        /// The current value of the mathematical expression.
        /// </returns>
        private TryResult<double> ParseTerm(ref string s, double fallback)
        {
            if (String.IsNullOrWhiteSpace(s))
            {
                return new TryResult<double>(fallback, false);
            }

            int endIndex = s.Length;

            // First thing, find the first occurance of whitespace or a parenthesis
            int whiteSpaceIndex = s.IndexOfAny(new char[] { ' ', '(', ')' });
            if (whiteSpaceIndex != -1)
            {
                endIndex = Math.Min(endIndex, whiteSpaceIndex);
            }
            else
            {
                int leftParenthesisIndex = s.IndexOf('(');
                if (leftParenthesisIndex != -1)
                {
                    endIndex = Math.Min(endIndex, leftParenthesisIndex);
                }
                else
                {
                    int rightParenthesisIndex = s.IndexOf(')');
                    if (rightParenthesisIndex != -1)
                    {
                        endIndex = Math.Min(endIndex, rightParenthesisIndex);
                    }
                }
            }

            // The token runs from the start to the first space or parenthesis, or to the end. For
            // example, with s = "12 * 3" the token is "12" and s becomes "* 3".
            string toParse = s.Substring(0, endIndex);
            TryResult<double> parseResult = this.TryParseDouble(toParse);
            if (!parseResult.Success)
            {
                return parseResult;
            }

            // s is advanced only on success. On failure every caller returns at once, so the
            // unread text is never used.
            s = s.Substring(endIndex).TrimStart();
            return parseResult;
        }
        
        private TryResult<double> TryParseDouble(string s)
        {
            if (String.IsNullOrWhiteSpace(s))
            {
                return new TryResult<double>(0.0, false);
            }
            s = s.Trim();

            double doubleValue;
            // Literal numbers use the invariant culture, so '.' is always the decimal point and
            // ',' a thousands separator: "1,000" reads as 1000.
            if (Double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleValue))
            {
                return new TryResult<double>(doubleValue, true);
            }

            long longValue;
            // Then hexadecimal, with every "0x" removed. This is how "0x10" inside an expression
            // evaluates to 16.
            string noHexed = s.Replace("0x", String.Empty);
            if (Int64.TryParse(noHexed, NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out longValue))
            {
                return new TryResult<double>(longValue, true);
            }

            if (_constants != null)
            {
                // Names inside an expression are looked up as double constants whatever T is, so a
                // name registered only under another numeric type is not found here.
                TryResult<double> constValue = _constants.GetConstant<double>(s);
                if (constValue.Success)
                {
                    return constValue;
                }
            }

            return new TryResult<double>(0.0, false);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.NumericalConverter<T> {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
