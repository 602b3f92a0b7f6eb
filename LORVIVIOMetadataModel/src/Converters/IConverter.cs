using System;

using LORVIVIO.Base;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// Converts strings to values of a type, singly or as arrays.
    /// </summary>
    /// <typeparam name="T">
    /// The type the strings are converted to.
    /// </typeparam>
    public interface IConverter<T>
    {
        #region Methods
        /// <summary>
        /// Converts the string to a value; the fallback when it can't be converted.
        /// </summary>
        T Convert(string s, T fallback, Methods methods);

        /// <summary>
        /// Converts the string to an array of the specified size; the fallback takes the place
        /// of each value that can't be converted.
        /// </summary>
        T[] Convert(string s, int count, T fallback, Methods methods);

        /// <summary>
        /// Attempts to convert the string to a value.
        /// </summary>
        TryResult<T> TryConvert(string s, T fallback, Methods methods);

        /// <summary>
        /// Attempts to convert the string to an array of the specified size.
        /// </summary>
        TryResult<T[]> TryConvert(string s, int count, T fallback, Methods methods);
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.IConverter{T} {Interface}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
