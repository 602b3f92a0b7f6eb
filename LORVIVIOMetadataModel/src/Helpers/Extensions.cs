using System;
using System.Linq;
using System.Text;
using System.Xml;

using LORVIVIO.Base;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Converters;

namespace LORVIVIO.Metadata.Model.Helpers
{
    /// <summary>
    /// Helper method for metadata related operations
    /// </summary>
    public static class Extensions
    {
        #region Methods
        /// <summary>
        /// A string extension method that converts a string to the specified value using
        /// the specified converter collection.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the target conversion.
        /// </typeparam>
        /// <param name="s">
        /// The string containing the value to convert.
        /// </param>
        /// <param name="fallback">
        /// The value to return if the string cannot be converted to the specified type.
        /// </param>
        /// <param name="converters">
        /// The conversion collection that should be used.
        /// </param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public static T To<T>(this String s, T fallback, ConverterCollection converters)
        {
            return converters.GetConverter<T>().Convert(s, fallback, Methods.Any);
        }

        /// <summary>
        /// A string extension method that converts a string to an array of the specified values using
        /// the specified converter collection and expected array size.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the target conversion.
        /// </typeparam>
        /// <param name="s">
        /// The string containing the value to convert.
        /// </param>
        /// <param name="count">
        /// The size fo the array to expect back from the string.
        /// </param>
        /// <param name="fallback">
        /// The value to return if the string cannot be converted to the specified type.
        /// </param>
        /// <param name="converters">
        /// The conversion collection that should be used.
        /// </param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public static T[] To<T>(
            this String s, int count, T fallback, ConverterCollection converters)
        {
            return converters.GetConverter<T>().Convert(s, count, fallback, Methods.Any);
        }

        /// <summary>
        /// A string extension method that converts a string to the specified value using
        /// the specified converter collection.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the target conversion.
        /// </typeparam>
        /// <param name="s">
        /// The string containing the value to convert.
        /// </param>
        /// <param name="fallback">
        /// The value to return if the string cannot be converted to the specified type.
        /// </param>
        /// <param name="converters">
        /// The conversion collection that should be used.
        /// </param>
        /// <returns>
        /// A try result containing the converted value if successful; otherwise null.
        /// </returns>
        public static TryResult<T> TryTo<T>(
            this String s, T fallback, ConverterCollection converters)
        {
            return converters.GetConverter<T>().TryConvert(s, fallback, Methods.Any);
        }

        /// <summary>
        /// A string extension method that converts a string to the specified value using
        /// the specified converter collection.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the target conversion.
        /// </typeparam>
        /// <param name="s">
        /// The string containing the value to convert.
        /// </param>
        /// <param name="count">
        /// The size fo the array to expect back from the string.
        /// </param>
        /// <param name="fallback">
        /// The value to return if the string cannot be converted to the specified type.
        /// </param>
        /// <param name="converters">
        /// The conversion collection that should be used.
        /// </param>
        /// <returns>
        /// A try result containing the converted value if successful; otherwise null.
        /// </returns>
        public static TryResult<T[]> TryTo<T>(
            this String s, int count, T fallback, ConverterCollection converters)
        {
            return converters.GetConverter<T>().TryConvert(s, count, fallback, Methods.Any);
        }

        /// <summary>
        /// Validates whether or not this instance of a string could be converted properly to
        /// the specified type without failing.
        /// </summary>
        /// <typeparam name="T">
        /// The type to try and convert this string instance to.
        /// </typeparam>
        /// <param name="s">
        /// The string this extension method applies to.
        /// </param>
        /// <param name="treatNullAsValid">
        /// Whether or not null strings should be treated as valid strings regardless of the
        /// conversion.
        /// </param>
        /// <param name="converters">
        /// The converter collection to use.
        /// </param>
        /// <returns>
        /// True if the string can be converted without failing; otherwise false.
        /// </returns>
        public static bool Validate<T>(
            this string s, bool treatNullAsValid, ConverterCollection converters)
        {
            // If we're suppose to treat null strings as valid and our string is indeed null
            // we don't need to go any further.
            if (treatNullAsValid && (s == null))
            {
                return true;
            }

            return s.TryTo<T>(default(T), converters).Success;
        }

        /// <summary>
        /// Validates whether or not each element within this instance of a string array
        /// could be converted properly to the specified type without failing.
        /// </summary>
        /// <typeparam name="T">
        /// The type to try and convert this string instance to.
        /// </typeparam>
        /// <param name="s">
        /// The string this extension method applies to.
        /// </param>
        /// <param name="count">
        /// The size fo the array to expect back from the string.
        /// </param>
        /// <param name="treatNullAsValid">
        /// Whether or not null strings should be treated as valid strings regardless of the
        /// conversion.
        /// </param>
        /// <param name="converters">
        /// The converter collection to use.
        /// </param>
        /// <returns>
        /// True if the string can be converted without failing; otherwise false.
        /// </returns>
        public static bool Validate<T>(
            this string s, int count, bool treatNullAsValid, ConverterCollection converters)
        {
            // If we're suppose to treat null strings as valid and our string is indeed null
            // we don't need to go any further.
            if (treatNullAsValid && (s == null))
            {
                return true;
            }

            return s.TryTo<T>(count, default(T), converters).Success;
        }

        /// <summary>
        /// Gets the place in its file of the node the reader stands on.
        /// </summary>
        /// <param name="reader">
        /// The reader, which gives line information.
        /// </param>
        /// <returns>
        /// The line, the column and the full path of the file.
        /// </returns>
        internal static FileLocation GetFileLocation(this XmlReader reader)
        {
            IXmlLineInfo lineInfo = (IXmlLineInfo)reader;
            string path = String.IsNullOrEmpty(reader.BaseURI) ? null : new Uri(reader.BaseURI).LocalPath;
            return new FileLocation(lineInfo.LineNumber, lineInfo.LinePosition, path);
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Helpers.Extensions {Class}
} // LORVIVIO.Metadata.Model.Helpers {Namespace}
