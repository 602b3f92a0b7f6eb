using System;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor;

namespace LORVIVIO.Metadata.Model.Converters
{
    public enum NumericalConstantType
    {
        Unknown,
        
        Byte, // u8
        Double, //f64
        Decimal,
        Float, // f32
        Long, // s64
        UnsignedLong, // u64
        Int, // s32
        UnsignedInt, // u32
        Short, // s16
        UnsignedShort, // u16
        SignedByte, // s8
    };
}
