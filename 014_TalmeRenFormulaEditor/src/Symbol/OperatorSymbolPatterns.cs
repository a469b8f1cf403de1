/*
 * Provides regular-expression character-class strings, each matching one character. Most are built
 * by wrapping operator constants in brackets; the others are literal classes. They group
 * characters into kinds: calculation operators, plain alphabet characters, text-style symbols,
 * bold operators and a Greek range.
 */
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
    internal static class OperatorSymbolPatterns
    {
        /// <summary>
        /// 计算类
        /// </summary>
        public static string SymbolPattern { get; } =
            string.Concat("[", OperatorSymbols.IntegrateCommand, OperatorSymbols.SumCommand,
                          OperatorSymbols.ProductCommand, "]");

        /// <summary>
        /// A literal character class made of ASCII ranges and single characters. It matches one
        /// character from them.
        /// </summary>
        public static string AlphabetPattern { get; } = "[!-'*,.-<>-~]";

        /// <summary>
        /// 文本
        /// </summary>
        public static string ChineseTextPattern { get; } =
            string.Concat(new[]
            {
                "[", OperatorSymbols.ProperSubset,
                OperatorSymbols.FullEqualCommand, OperatorSymbols.EmptySetCommand, OperatorSymbols.SimilarCommand,
                OperatorSymbols.UnionCommand, OperatorSymbols.IntersectionCommand, OperatorSymbols.AngleCommand,
                OperatorSymbols.Triangle, OperatorSymbols.Parallelogram,
                OperatorSymbols.LessOrEqualCommand, OperatorSymbols.LargerOrEqualCommand, "]"
            });

        /// <summary>
        /// 粗体索引
        /// </summary>
        public static string BoldOperatorPattern { get; } =
            string.Concat("[", OperatorSymbols.AnySymbol, OperatorSymbols.ExistSymbol, "]");

        /// <summary>
        /// 希腊索引
        /// </summary>
        public static string GreekAlphabetPattern { get; } = "[\uF061-\uF07A]";
    }
}
