/*
 * Enumerates generator kinds; Unrecognised is declared first, so it is the zero default value of
 * the type.
 */
using LORVIVIO.Base.Extensions;

namespace LORVIVIO.Metadata.Model.Definitions
{
    public enum EnumValueGenerator
    {
        Unrecognised,
        Increment,
        Hash,
        Hash16,
        Hash16u,
        LiteralHash
    }

} // LORVIVIO.Metadata.Model.Definitions namespace
