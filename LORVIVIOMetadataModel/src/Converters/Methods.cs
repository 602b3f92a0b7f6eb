/*
 * Four single-bit flags that can be combined; Any sets all four bits and Mathematical sets every
 * bit except Constant.
 */
using System;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor;

namespace LORVIVIO.Metadata.Model.Converters
{
    [Flags]
    public enum Methods
    {
        Number = 1 << 0,
        Hex = 1 << 1,
        Constant = 1 << 2,
        Expression = 1 << 3,
        Any = Number | Hex | Constant | Expression,
        Mathematical = Number | Hex | Expression,
    };
}
