/*
 * Checks that FuncParser compiles an expression into the MathFunc delegate; the tests pass true
 * with plain expression text and false with formula-editor XML. ParseFunction reports success, and
 * when it refuses, MathFunc stays null.
 */
using TalmeRen.Extension.Controls.MathFunction;
using Xunit;

namespace TalmeRen.Tests.Extension
{
    public class FuncParserTests
    {
        [Fact]
        public void ExpressionBecomesACallableFunction()
        {
            var parser = new FuncParser("f0", "x*x+1", true);

            Assert.True(parser.ParseFunction());
            // 3 × 3 + 1 = 10, compared to ten decimal places.
            Assert.Equal(10, parser.MathFunc(3), 10);
        }

        [Fact]
        public void FormulaFromTheEditorIsPlotted()
        {
            // 2x² − 1, as the formula editor writes it
            const string formula = "<MainModel><InsertModel><StringModel>2</StringModel><SupModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><StringModel>-</StringModel><StringModel>1</StringModel></InsertModel></MainModel>";
            var parser = new FuncParser("f1", formula, false);

            Assert.True(parser.ParseFunction());
            // 2 × 3² − 1 = 17 at x = 3.
            Assert.Equal(17, parser.MathFunc(3), 10);
        }

        /// <summary>
        /// Expected values: 6 / (2 + 1) = 2; x(x+1) at 2 gives 6, so a number next to a bracket
        /// multiplies; 1 / 2 + 1 = 1.5, so division is not integer division.
        /// </summary>
        [Theory]
        [InlineData("<FracModel><StringModel>6</StringModel><StringModel>x+1</StringModel></FracModel>", 2, 2)]
        [InlineData("<StringModel>x(x+1)</StringModel>", 2, 6)]
        [InlineData("<StringModel>1 / 2 + x</StringModel>", 1, 1.5)]
        public void FormulaIsComputedAsWritten(string body, double x, double expected)
        {
            var parser = new FuncParser("f3", "<MainModel><InsertModel>" + body + "</InsertModel></MainModel>", false);

            Assert.True(parser.ParseFunction());
            Assert.Equal(expected, parser.MathFunc(x), 10);
        }

        [Theory]
        [InlineData("System.IO.File.Delete(\"a\")")]
        [InlineData("x;System.Environment.Exit(0)")]
        [InlineData("")]
        public void TextOutsideTheWhitelistIsRefused(string expression)
        {
            // Refused inputs are calls outside the allowed names, a statement separator, and empty
            // text.
            var parser = new FuncParser("f2", expression, true);

            Assert.False(parser.ParseFunction());
            Assert.Null(parser.MathFunc);
        }
    }
}
