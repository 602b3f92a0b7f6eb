using System;
using System.ComponentModel;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what kind of array a metadata structure member represents.
    /// </summary>
    public enum ArrayType
    {
        /// <summary>
        /// The array type is unknown.
        /// </summary>
        [Description("Unknown")]
        Unknown,

        /// <summary>
        /// The array type is unrecognised.
        /// </summary>
        [Description("Unrecognised")]
        Unrecognised,

        /// <summary>
        /// A self sizing array array; i.e. the sizeof is determined by how many items are declared at run-time.
        /// </summary>
        [Description("Size of array is based on number of items at runtime.")]
        AtArray,

        /// <summary>
        /// The array is a statically sized array.
        /// </summary>
        [Description("The Array is a statically sized array.")]
        Fixed,

        /// <summary>
        /// A dynamically sized array that is defined by a minimum and maximum size.
        /// </summary>
        [Description("The Array has a dynamic size between a minimum and a maximum size")]
        Range,

        /// <summary>
        /// A pointer, i.e. a pointer to the sizeof the array.
        /// </summary>
        [Description("The Array is a pointer, i.e. pointer to sizeof of array.")]
        Pointer,

        /// <summary>
        /// The size property of this array is defined somewhere else.
        /// </summary>
        [Description("The size property of this array is defined somewhere else.")]
        Member
    }
}
