using System;

using LORVIVIO.Base;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// The base of a string converter: derived classes convert a single value, and this class
    /// builds the array conversions on it.
    /// </summary>
    /// <typeparam name="T">
    /// The type the strings are converted to.
    /// </typeparam>
    public abstract class ConverterBase<T> : IConverter<T>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterBase{T}"/> class.
        /// </summary>
        protected ConverterBase()
        {
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// Converts the string to a value; the fallback when it can't be converted.
        /// </summary>
        public T Convert(string s, T fallback, Methods methods)
        {
            return Try(s, fallback, methods).Value;
        }

        /// <summary>
        /// Converts the string to an array of the specified size; the fallback takes the place
        /// of each value that can't be converted.
        /// </summary>
        public T[] Convert(string s, int count, T fallback, Methods methods)
        {
            return TryConvert(s, count, fallback, methods).Value;
        }

        /// <summary>
        /// Attempts to convert the string to a value.
        /// </summary>
        public TryResult<T> TryConvert(string s, T fallback, Methods methods)
        {
            return Try(s, fallback, methods);
        }

        /// <summary>
        /// Attempts to convert the string to an array of the specified size. The values are
        /// separated by commas, or by whitespace where there is no comma.
        /// </summary>
        public TryResult<T[]> TryConvert(string s, int count, T fallback, Methods methods)
        {
            T[] values = new T[count];
            string[] parts = new string[0];
            if (s != null)
            {
                char[] separators = s.Contains(",") ? new char[] { ',' } : new char[] { ' ', '\t', '\r', '\n' };
                parts = s.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            }

            bool success = parts.Length == count;
            for (int i = 0; i < count; i++)
            {
                values[i] = fallback;
                if (i < parts.Length)
                {
                    TryResult<T> result = Try(parts[i], fallback, methods);
                    values[i] = result.Value;
                    success &= result.Success;
                }
            }

            return new TryResult<T[]>(values, success);
        }

        /// <summary>
        /// Attempts to convert the value to it's .NET equivalent.
        /// </summary>
        /// <param name="value">
        /// The value that should be converted to it's .NET equivalent.
        /// </param>
        /// <param name="fallback">
        /// The value to return if the value cannot be converted to it's .NET equivalent.
        /// </param>
        /// <param name="methods">
        /// Any additional methods that should be tried when attempting the conversion.
        /// </param>
        /// <returns>
        /// A try result object containing whether or not the conversion was a success
        /// together with the converted value.
        /// </returns>
        protected abstract TryResult<T> Try(string value, T fallback, Methods methods);
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.ConverterBase{T} {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
