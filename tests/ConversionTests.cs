/*
 * Checks that string conversions through a ConverterCollection read plain numbers, hex, named
 * constants and arithmetic expressions, and that failures come back through TryResult rather than
 * throwing. Each test builds its own collection with CreateConverters, so MAX is the only name
 * known to the converter. One test swaps CurrentCulture and restores it in a finally block.
 */
using System.Globalization;
using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Converters;
using LORVIVIO.Metadata.Model.Helpers;
using Xunit;

namespace MetadataTools.Tests
{
    public class ConversionTests
    {
        /// <summary>
        /// The single constant MAX is 10, so for example "MAX*2+1" evaluates to 10*2+1 = 21.
        /// </summary>
        private static ConverterCollection CreateConverters()
        {
            ConverterCollection converters = new ConverterCollection();
            converters.Constants.Add("MAX", "10", NumericalConstantType.Double);
            return converters;
        }

        [Fact]
        public void ConvertsStringsThroughTheCollection()
        {
            ConverterCollection converters = CreateConverters();

            Assert.Equal(42, "42".To<int>(0, converters));
            Assert.Equal(31u, "0x1F".To<uint>(0u, converters));
            Assert.Equal(10L, "MAX".To<long>(0L, converters));
            Assert.Equal(21.0, "MAX*2+1".To<double>(0.0, converters));
            Assert.Equal(2.5f, "2.5".To<float>(0f, converters));
            Assert.True("1".To<bool>(false, converters));
            // The count 3 asks for three comma-separated values: "1" gives 1, "0x10" gives 16 and
            // MAX gives 10.
            Assert.Equal(new[] { 1, 16, 10 }, "1, 0x10, MAX".To<int>(3, 0, converters));

            // On failure the default passed in, 7, comes back as Value alongside Success false.
            TryResult<int> failed = "nothing".TryTo<int>(7, converters);
            Assert.False(failed.Success);
            Assert.Equal(7, failed.Value);
            Assert.False("1 2".TryTo<float>(3, 0f, converters).Success);
            Assert.True("MAX/4".Validate<float>(false, converters));
            // MAX/4 is 10/4 = 2.5, which validates as a float but not as an int.
            Assert.False("MAX/4".Validate<int>(false, converters));
            // A null string passes validation when the flag is true.
            Assert.True(((string)null).Validate<int>(true, converters));
        }

        /// <summary>
        /// The cases pin left-to-right evaluation at equal precedence: 8/2/2 is (8/2)/2 = 2, not
        /// 8/(2/2) = 8, and 100/10*2 is 20, not 5; "3*-2" takes a unary minus right after an
        /// operator.
        /// </summary>
        [Theory]
        [InlineData("(1+2)-3", 0)]
        [InlineData("(5)-3", 2)]
        [InlineData("8/2/2", 2)]
        [InlineData("100/10*2", 20)]
        [InlineData("(1+2)*3", 9)]
        [InlineData("3*-2", -6)]
        public void EvaluatesExpressionsAsWritten(string expression, int expected)
        {
            TryResult<int> result = expression.TryTo<int>(0, CreateConverters());

            Assert.True(result.Success);
            Assert.Equal(expected, result.Value);
        }

        [Fact]
        public void ReadsDecimalPointsWhateverTheCulture()
        {
            // Comma decimals with dot grouping, so reading "2.5" by the current culture would not
            // give 2.5; the expected values show that parsing ignores the current culture.
            CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = culture;
            try
            {
                Assert.Equal(2.5, "2.5".To<double>(0.0, CreateConverters()));
                Assert.Equal(1.5f, "0.5*3".To<float>(0f, CreateConverters()));
            }
            finally
            {
                // Restoring the culture keeps later tests on this thread unaffected.
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void RejectsATermRightAfterAParenthesis()
        {
            // "(2).5" must fail rather than be read as 2 followed by .5.
            Assert.False("(2).5".TryTo<double>(0.0, CreateConverters()).Success);
        }
    }
}
