namespace TalmeRen.FormulaEditor.Utility
{
    /// <summary>
    ///     The operator symbols enumeration.
    /// </summary>
    public static class OperatorSymbols
    {
        /// <summary>
        ///     The plus symbols.
        /// </summary>
        public static readonly string PlusCommand = "+";

        /// <summary>
        ///     The minus.
        /// </summary>
        public static readonly string MinusCommand = "-";

        /// <summary>
        ///     The times.
        /// </summary>
        public static readonly string TimesCommand = "\uF0B4";

        /// <summary>
        ///     The divide.
        /// </summary>
        public static readonly string DivideCommand = "\uF0B8";

        /// <summary>
        ///     The plus or minus.
        /// </summary>
        public static readonly string PlusMinusCommand = "\uF0B1";

        /// <summary>
        ///     The percent symbol.
        /// </summary>
        public static readonly string PercentCommand = "\uF025";

        /// <summary>
        ///     The approximately equal.
        /// </summary>
        public static readonly string ApproEqualCommand = "\uF0BB";

        /// <summary>
        ///     The not equal.
        /// </summary>
        public static readonly string NotEqualCommand = "\uF0B9";

        /// <summary>
        ///     The larger than.
        /// </summary>
        public static readonly string LargerThanCommand = ">";

        /// <summary>
        ///     The less than.
        /// </summary>
        public static readonly string LessThanCommand = "<";

        /// <summary>
        ///     The larger or equal.
        /// </summary>
        public static readonly string LargerOrEqualCommand = "≥";

        /// <summary>
        ///     The less or equal.
        /// </summary>
        public static readonly string LessOrEqualCommand = "≤";

        /// <summary>
        ///     The union.
        /// </summary>
        public static readonly string UnionCommand = "∪";

        /// <summary>
        ///     The intersection.
        /// </summary>
        public static readonly string IntersectionCommand = "∩";

        /// <summary>
        ///     The belong to.
        /// </summary>
        public static readonly string BelongToCommand = "\uF0CE";

        /// <summary>
        ///     The not belong to.
        /// </summary>
        public static readonly string NotBelongToCommand = "\uF0CF";

        /// <summary>
        ///     The equal.
        /// </summary>
        public static readonly string EqualCommand = "\uF03D";

        /// <summary>
        ///     The empty set.
        /// </summary>
        public static readonly string EmptySetCommand = "∅";

        /// <summary>
        ///     The pi.
        /// </summary>
        public static readonly string PiCommand = "\uF070";

        /// <summary>
        ///     The s alpha.
        /// </summary>
        public static readonly string AlphaCommand = "\uF061";

        /// <summary>
        ///     The s beta.
        /// </summary>
        public static readonly string BetaCommand = "\uF062";

        /// <summary>
        ///     The gamma.
        /// </summary>
        public static readonly string GammaCommand = "\uF067";

        /// <summary>
        ///     The theta.
        /// </summary>
        public static readonly string ThetaCommand = "\uF071";

        /// <summary>
        ///     The mu.
        /// </summary>
        public static readonly string MuCommand = "\uF06D";

        /// <summary>
        ///     The delta.
        /// </summary>
        public static readonly string DeltaCommand = "\uF044";

        /// <summary>
        ///     The phi.
        /// </summary>
        public static readonly string PhiCommand = "\uF06A";

        /// <summary>
        ///     The omega.
        /// </summary>
        public static readonly string OmegaCommand = "\uF077";

        /// <summary>
        ///     The degree.
        /// </summary>
        public static readonly string DegreeCommand = "\uF0B0";

        /// <summary>
        ///     The angle.
        /// </summary>
        public static readonly string AngleCommand = "∠";

        /// <summary>
        ///     The infinity.
        /// </summary>
        public static readonly string InfinityCommand = "\uF0A5";

        /// <summary>
        ///     The identically equal.
        /// </summary>
        public static readonly string IdenticallyEqualCommand = "\uF0BA";

        /// <summary>
        ///     The contain.
        /// </summary>
        public static readonly string IncludeCommand = "\uF0CD";

        /// <summary>
        ///     The not contain.
        /// </summary>
        public static readonly string NotIncludeComand = "\uF0CB";

        /// <summary>
        ///     The dot multiply.
        /// </summary>
        public static readonly string DotMultiplyCommand = "\uF0D7";

        /// <summary>
        ///     The full equal.
        /// </summary>
        public static readonly string FullEqualCommand = "≌";

        /// <summary>
        ///     The vertical.
        /// </summary>
        public static readonly string VerticalCommand = "\uF05E";

        /// <summary>
        ///     The suo yi.
        /// </summary>
        public static readonly string SuoYiCommand = "\uF05C";

        /// <summary>
        ///     The similar.
        /// </summary>
        public static readonly string SimilarCommand = "∽";

        /// <summary>
        ///     The sum symbol.
        /// </summary>
        public static readonly string SumCommand = "\uF0E5";

        /// <summary>
        ///     The product symbol.
        /// </summary>
        public static readonly string ProductCommand = "\uF0D5";

        /// <summary>
        ///     The integrate symbol.
        /// </summary>
        public static readonly string IntegrateCommand = "\uF0F2";

        /// <summary>
        ///     The single horizontal dot for omitting numbers.
        /// </summary>
        public static readonly string Dot = "˙";

        /// <summary>
        ///     The arrow left.
        /// </summary>
        public static readonly string ArrowLeft = "\uF0AC";

        /// <summary>
        ///     The arrow right.
        /// </summary>
        public static readonly string ArrowRight = "\uF0AE";

        /// <summary>
        ///     The average symbol for an expression group.
        /// </summary>
        public static readonly string Average = "̅";

        /// <summary>
        ///     The semicircle symbol for an expression group.
        /// </summary>
        public static readonly string Semicircle = "͡";

        /// <summary>
        ///     The hat epression for symbol A.
        /// </summary>
        public static readonly string Hat = "̂";

        /// <summary>
        ///     The left semicircle symbol ︠for an expression group.
        /// </summary>
        public static readonly string LeftSemicircle = "︠";

        /// <summary>
        ///     The right semicircle symbol ︡for an expression group.
        /// </summary>
        public static readonly string RightSemicircle = "︡";

        /// <summary>
        ///     The vertical line |.
        /// </summary>
        public static readonly string VerticalLine = "\uF07C";

        /// <summary>
        ///     The right-over-left arrow.
        /// </summary>
        public static readonly string RightOverLeft = "⇌";

        /// <summary>
        ///     The double horizontal lines.
        /// </summary>
        public static readonly string Equal = "₌";

        /// <summary>
        ///     The left parenthesis.
        /// </summary>
        public static readonly string LeftParenthesis = "(";

        /// <summary>
        ///     The right parenthesis.
        /// </summary>
        public static readonly string RightParenthesis = ")";

        /// <summary>
        ///     The double head arrow.
        /// </summary>
        public static readonly string DoubleHeadArror = "\uF0AB";

        /// <summary>
        ///     The right hollow arrow.
        /// </summary>
        public static readonly string RightHollowArror = "\uF0DE";

        /// <summary>
        ///     The left and right hollow arrow.
        /// </summary>
        public static readonly string DoubleHeadHollowArror = "\uF0DB";

        /// <summary>
        ///     The exist symbol.
        /// </summary>
        public static readonly string ExistSymbol = "\uF024";

        /// <summary>
        ///     The arbitrary symbol.
        /// </summary>
        public static readonly string AnySymbol = "\uF022";

        /// <summary>
        ///     The negation logical operator.
        /// </summary>
        public static readonly string Negation = "\uF0D8";

        /// <summary>
        ///     The and logical operator.
        /// </summary>
        public static readonly string LogicalConjunction = "\uF0D9";

        /// <summary>
        ///     The or logical operator.
        /// </summary>
        public static readonly string LogicalDisjunction = "\uF0DA";

        /// <summary>
        ///     The proper subset operator.
        /// </summary>
        public static readonly string ProperSubset = "⫋";

        /// <summary>
        /// The lowercase Greek letters below are private-use code points. They depend on a font
        /// that maps those positions; under a font that does not, they render as missing glyphs.
        /// </summary>
        public static readonly string LambdaLowCase = "\uF06C";

        public static readonly string XiLowCase = "\uF078";

        public static readonly string RhoLowCase = "\uF072";

        public static readonly string EtaLowCase = "\uF068";

        public static readonly string SigmaLowCase = "\uF073";

        public static readonly string EpsilonLowCase = "\uF065";

        /// <summary>
        /// Uppercase counterpart, in the same private-use range as the entries above.
        /// </summary>
        public static readonly string OmegaUpCase = "\uF057";

        /// <summary>
        /// Plain Unicode characters, not private-use code points.
        /// </summary>
        public static readonly string Triangle = "△";

        public static readonly string Parallelogram = "□";
    }
}
