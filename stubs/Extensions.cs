/*
 * Stand-in for the maker's LORVIVIO.Base.Extensions library, which can't be had: string
 * formatting, splitting and conversion, and XmlReader positioning. See README.md.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using LORVIVIO.Base;

namespace LORVIVIO.Base.Extensions
{
    /// <summary>
    /// Extension methods on strings and values.
    /// </summary>
    public static class StringExtensions
    {
        #region Methods
        /// <summary>
        /// Formats the value with the invariant culture.
        /// </summary>
        public static string ToStringInvariant<T>(this T value) where T : IFormattable
        {
            return value.ToString(null, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats the value with the specified format and the invariant culture.
        /// </summary>
        public static string ToStringInvariant<T>(this T value, string format) where T : IFormattable
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats the string with the arguments and the invariant culture.
        /// </summary>
        public static string FormatInvariant(this string format, params object[] args)
        {
            return String.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Formats the string with the arguments and the current culture.
        /// </summary>
        public static string FormatCurrent(this string format, params object[] args)
        {
            return String.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Splits the string at the separator; a null string gives no parts.
        /// </summary>
        public static string[] SafeSplit(this string s, char separator, bool removeEmpty)
        {
            return s.SafeSplit(new char[] { separator }, removeEmpty);
        }

        /// <summary>
        /// Splits the string at any of the separators; a null string gives no parts.
        /// </summary>
        public static string[] SafeSplit(this string s, char[] separators, bool removeEmpty)
        {
            if (s == null)
            {
                return new string[0];
            }

            StringSplitOptions options =
                removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None;
            return s.Split(separators, options);
        }

        /// <summary>
        /// Converts the string to the specified type; the fallback when it can't be converted.
        /// </summary>
        public static T To<T>(this string s, T fallback)
        {
            return s.TryTo<T>(fallback).Value;
        }

        /// <summary>
        /// Attempts to convert the string to the specified type, with the invariant culture;
        /// integer types also take hexadecimal values written as 0x1F.
        /// </summary>
        public static TryResult<T> TryTo<T>(this string s, T fallback)
        {
            if (String.IsNullOrWhiteSpace(s))
            {
                return new TryResult<T>(fallback, false);
            }

            s = s.Trim();
            try
            {
                Type type = typeof(T);
                if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && type.IsPrimitive &&
                    type != typeof(bool) && type != typeof(float) && type != typeof(double))
                {
                    ulong hex = UInt64.Parse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    return new TryResult<T>((T)Convert.ChangeType(hex, type, CultureInfo.InvariantCulture), true);
                }

                TypeConverter converter = TypeDescriptor.GetConverter(type);
                return new TryResult<T>((T)converter.ConvertFromInvariantString(s), true);
            }
            catch (Exception)
            {
                return new TryResult<T>(fallback, false);
            }
        }
        #endregion // Methods
    } // LORVIVIO.Base.Extensions.StringExtensions {Class}

    /// <summary>
    /// Extension methods on XML readers.
    /// </summary>
    public static class XmlReaderExtensions
    {
        #region Methods
        /// <summary>
        /// Moves the reader to the next element or comment.
        /// </summary>
        /// <returns>
        /// True when the reader stands on an element or comment; false at an end tag or the end
        /// of the file.
        /// </returns>
        public static bool MoveToElementOrComment(this XmlReader reader)
        {
            while (!reader.EOF)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                    case XmlNodeType.Comment:
                        return true;
                    case XmlNodeType.EndElement:
                        return false;
                }

                reader.Read();
            }

            return false;
        }

        /// <summary>
        /// Checks that the reader stands on the element with the specified name.
        /// </summary>
        public static void ValidateStartPosition(this XmlReader reader, string name)
        {
            if (reader.MoveToContent() != XmlNodeType.Element || !String.Equals(reader.Name, name))
            {
                throw new XmlException(String.Format(
                    CultureInfo.InvariantCulture, "Expected the element '{0}' but found '{1}'.", name, reader.Name));
            }
        }
        #endregion // Methods
    } // LORVIVIO.Base.Extensions.XmlReaderExtensions {Class}
} // LORVIVIO.Base.Extensions {Namespace}
