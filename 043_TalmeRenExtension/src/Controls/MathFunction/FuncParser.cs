/*
 * Turns a formula in the single variable x into a callable Func<double, double> by generating C#
 * source and compiling it at run time. When its flag is false, the constructor reads formula
 * markup in XML form. The recursive Process*Model helpers flatten the tree into text such as
 * "pow(x,2)". Division and multiplication signs are then normalised, integers gain ".0", implicit
 * products gain "*", and the lowercase names become System.Math calls. The resulting expression is
 * wrapped in a static method of a generated class whose source is stored in fields. ParseFunction
 * must be called next: it validates, compiles in memory and binds MathFunc, which stays null until
 * such a call returns true.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Text.RegularExpressions;
using Microsoft.CSharp;

namespace TalmeRen.Extension.Controls.MathFunction
{
    public class FuncParser
    {
        /// <summary>
        /// Name of the generated class, always the function name plus "_func". ParseFunction
        /// instantiates the class by this name, so it must be a valid identifier.
        /// </summary>
        private string instanceName;
        private string functionName;
        private string functionContent;
        private MethodInfo functionInfo;
        private object functionInstance;
        /// <summary>
        /// Null until ParseFunction returns true. It then evaluates the compiled formula for a
        /// given x.
        /// </summary>
        public Func<double, double> MathFunc => funcDelegate;

        private string funcStr;
        /// <summary>
        /// The exact expression placed in the generated return statement, which is the converted
        /// text when markup was given. It is null when the conversion rejected the markup.
        /// </summary>
        public string MathFuncStr => funcStr;

        private Func<double, double> funcDelegate;

        /// <summary>
        /// When bFlag is true, szFuncString is taken verbatim as a C# expression in x. When it is
        /// false, it is treated as formula markup and converted first. Nothing is compiled here.
        /// </summary>
        public FuncParser(string szFuncName, string szFuncString, bool bFlag)
        {
            string szConvertedStr = szFuncString;

            if (!bFlag)
            {
                // This is a plain text replacement over the whole markup, so every CharModel tag
                // name becomes StringModel and its content is later read as literal text.
                if (szFuncString.Contains(szCharModel))
                {
                    szFuncString = szFuncString.Replace(szCharModel, szStringModel);
                }

                szConvertedStr = ConvertMathStringToFuncString(szFuncString);
            }

            if (string.IsNullOrEmpty(szConvertedStr))
            {
                functionName = null;
                instanceName = null;
            }

            functionName = szFuncName;
            instanceName = functionName + "_func";
            funcStr = szConvertedStr;

            // The pieces are joined with no separators, which C# accepts. For example, name "f"
            // with expression "x*x" yields "using System;public class f_func{public static double
            // f(double x){return (x*x);}}".
            List<string> szContentList = new List<string>();
            szContentList.Add("using System;");
            szContentList.Add("public class " + instanceName);
            szContentList.Add("{");
            szContentList.Add("public static double " + functionName + "(double x)");
            szContentList.Add("{");
            // The parameter is named x, so every x in the expression binds to the delegate's
            // argument.
            szContentList.Add("return (" + szConvertedStr + ");");
            szContentList.Add("}");
            szContentList.Add("}");

            functionContent = "";
            foreach (var szContent in szContentList)
            {
                functionContent += szContent;
            }
        }
        /// <summary>
        /// Returns false without throwing for an empty name or source, invalid identifiers, an
        /// expression outside the allowed token set, or compile errors. The compiled method and the
        /// delegate are stored only on the path that returns true. Each call compiles a new
        /// assembly.
        /// </summary>
        public bool ParseFunction()
        {
            if (string.IsNullOrEmpty(functionName) || string.IsNullOrEmpty(instanceName) || string.IsNullOrEmpty(functionContent))
            {
                return false;
            }
            CSharpCodeProvider provider = new CSharpCodeProvider();
            // Both generated names must be identifier-shaped, and funcStr must pass
            // IsMathExpression, before any source is compiled. Because funcStr is the same text as
            // the expression in functionContent, this check covers everything that is inserted
            // into the source apart from the names.
            if (!provider.IsValidIdentifier(functionName) || !provider.IsValidIdentifier(instanceName) || !IsMathExpression(funcStr))
            {
                return false;
            }
            CompilerParameters param = new CompilerParameters();
            param.ReferencedAssemblies.Add("System.dll");
            param.GenerateExecutable = false;
            // The assembly is loaded into the running process and no output file is written.
            // CompiledAssembly below depends on this.
            param.GenerateInMemory = true;
            CompilerResults compileResult = provider.CompileAssemblyFromSource(param,functionContent);
            // Any error fails the parse, for example unbalanced parentheses or an empty call such
            // as "Math.Pow()". Warnings alone do not.
            if (compileResult.Errors.HasErrors)
            {
                return false;
            }
            Assembly objectInstance = compileResult.CompiledAssembly;
            // The class is generated without a namespace, so its plain name is enough here. The
            // instance serves only to reach its Type.
            functionInstance = objectInstance.CreateInstance(instanceName);
            functionInfo = functionInstance.GetType().GetMethod(functionName);
            // The method is static, so the delegate is created without a target. Its
            // double(double) signature matches Func<double, double>.
            funcDelegate = (Func<double, double>)Delegate.CreateDelegate(typeof(Func<double, double>), functionInfo);
            return true;
        }
        private static bool IsMathExpression(string szExpr)
        {
            // The regex must match the whole string, anchored by ^ and \z. It accepts any
            // repetition of the listed Math members or of single characters: digits, x, '.', + - *
            // /, parentheses, comma and whitespace. "Math.Pow(x,2.0)*Math.PI" passes.
            // "Math.Sqrt(x)" fails because Sqrt is not listed. "Math.Exp" also fails, because \b
            // forbids reading it as Math.E followed by more letters. Any lowercase name left
            // unconverted, such as "sin(", fails as well.
            return !string.IsNullOrEmpty(szExpr)
                && Regex.IsMatch(szExpr, @"^(?:Math\.(?:PI|E|Sin|Cos|Tan|Log|Pow|Abs)\b|[0-9x.+\-*/(),\s])*\z");
        }
        private string ConvertMathStringToFuncString(string szMath)
        {
            string szConvert = null;

            XmlDocument xmlDoc = new XmlDocument();
            // No external resources are resolved while the markup loads.
            xmlDoc.XmlResolver = null;
            // Malformed markup makes LoadXml throw. A root that is not MainModel, or a missing
            // InsertModel child, leaves a null node, and the next member access throws.
            xmlDoc.LoadXml(szMath);

            XmlNode xnMainModel = xmlDoc.SelectSingleNode(szMainModel);
            XmlNode xnInsertModel = xnMainModel.SelectSingleNode(szInsertModel);

            szConvert = "";
            // Each top-level child is handled by ProcessNode. Children with other names, including
            // bare text nodes (named "#text"), contribute an empty string.
            foreach (XmlNode xn in xnInsertModel.ChildNodes)
            {
                szConvert = szConvert + ProcessNode(xn);
            }

            if (szConvert.Contains("%"))
            {
                // A percent sign means "divide by 100". For example, "50%" becomes "50/100.00",
                // which normalisation later turns into "50.0/100.00".
                szConvert = szConvert.Replace("%", "/100.00");
            }

            // Only a single pair of bars is supported. After the bars are swapped for "@", exactly
            // two must remain, otherwise null is returned. The first becomes "abs(" and the second
            // ")", so "|x-1|+2" becomes "abs(x-1)+2". If the "|" at the start of "abs(" is left
            // untouched, it maps to Math.Abs below.
            if (szConvert.Contains(szKeyAbs))
            {
                szConvert = szConvert.Replace(szKeyAbs, "@");

                int iValue = Regex.Matches(szConvert, "@").Count;
                if (iValue != 2)
                {
                    return null;
                }

                int iIndex = szConvert.IndexOf("@");
                szConvert = szConvert.Substring(0, iIndex) + szAbs + szConvert.Substring(iIndex + 1);
                szConvert = szConvert.Replace("@", ")");
            }

            if (string.IsNullOrEmpty(szConvert))
            {
                // An empty result is returned unchanged, and ParseFunction later rejects it
                // through IsMathExpression.
                return szConvert;
            }

            //数学公式规范化处理
            if (szConvert.Contains(szKeyDiv))
            {
                szConvert = szConvert.Replace(szKeyDiv, "/");
            }
            if (szConvert.Contains(szKeyMul))
            {
                szConvert = szConvert.Replace(szKeyMul, "*");
            }

            // This step runs on the lowercase names, whose letters are all in szFuncCharacters.
            // For example, "2sin(x)" becomes "2.0*sin(x)" before sin is mapped to Math.Sin.
            szConvert = ConvertFuncString(szConvert);

            if (string.IsNullOrEmpty(szConvert))
            {
                return szConvert;
            }

            //数学公式符号替换处理
            if (szConvert.Contains(szKeyPi))
            {
                // π is replaced first. The next step replaces every lowercase 'e', and neither the
                // inserted "Math.PI" nor any of the lowercase names handled below contains one.
                szConvert = szConvert.Replace(szKeyPi, "Math.PI");
            }
            if (szConvert.Contains("e"))
            {
                szConvert = szConvert.Replace("e", "Math.E");
            }
            if (szConvert.Contains(szSin))
            {
                szConvert = szConvert.Replace(szSin, "Math.Sin(");
            }
            if (szConvert.Contains(szCos))
            {
                szConvert = szConvert.Replace(szCos, "Math.Cos(");
            }
            if (szConvert.Contains(szTan))
            {
                szConvert = szConvert.Replace(szTan, "Math.Tan(");
            }
            // Both ln and log map to Math.Log. "ln(" with one argument becomes the natural
            // logarithm. A "log(" followed by value then base, the order ProcessLogModel emits,
            // becomes the two-argument overload. ln is replaced first, and the inserted "Log(" is
            // uppercase, so the log replacement cannot match it again.
            if (szConvert.Contains(szLn))
            {
                szConvert = szConvert.Replace(szLn, "Math.Log(");
            }
            if (szConvert.Contains(szLog))
            {
                szConvert = szConvert.Replace(szLog, "Math.Log(");
            }
            if (szConvert.Contains(szPow))
            {
                szConvert = szConvert.Replace(szPow, "Math.Pow(");
            }
            if (szConvert.Contains(szAbs))
            {
                szConvert = szConvert.Replace(szAbs, "Math.Abs(");
            }

            return szConvert;
        }
        /// <summary>
        /// Dispatches on element name and returns one node's text, recursing through the
        /// Process*Model helpers as deep as the markup nests. Any other name yields an empty
        /// string. When a helper returns null because of a wrong child count, string concatenation
        /// treats it as empty, so a bad SupModel gives "pow()", which then fails to compile.
        /// </summary>
        private string ProcessNode(XmlNode xn)
        {
            string szName = xn.Name;
            string szRet = "";
            switch (szName)
            {
                case szInsertModel:
                    {
                        szRet = ProcessInsertModel(xn);
                    }
                    break;
                case szStringModel:
                    {
                        szRet = xn.InnerText.Trim();
                    }
                    break;
                case szLogModel:
                    {
                        string szValue = ProcessLogModel(xn);
                        // Only the parenthesised argument list "(value,base)" is produced here; no
                        // function name is added.
                        szRet = "(" + szValue + ")";
                    }
                    break;
                case szSupModel:
                    {
                        string szValue = ProcessSupModel(xn);
                        // Becomes "pow(base,exponent)". For example, base x with exponent 2 gives
                        // "pow(x,2)", which ends up as "Math.Pow(x,2.0)".
                        szRet = szPow + szValue + ")";
                    }
                    break;
                case szSqrtModel:
                    {
                        string szValue = ProcessSqrtModel(xn);
                        // A square root is written as the power one half, so x gives
                        // "pow(x,1.0/2.0)".
                        szRet = szPow + szValue + ")";
                    }
                    break;
                case szFracModel:
                    {
                        szRet = ProcessFracModel(xn);
                    }
                    break;
                case szSqrtXModel:
                    {
                        string szValue = ProcessSqrtXModel(xn);
                        szRet = szPow + szValue + ")";
                    }
                    break;
            }
            return szRet;
        }

        /// <summary>
        /// Concatenates all children in order. StringModel children add their trimmed text
        /// directly, and other elements recurse through ProcessNode. A node with no children
        /// returns null, which the caller's concatenation treats as empty.
        /// </summary>
        private string ProcessInsertModel(XmlNode xn)
        {
            string szRet = null;
            if (xn.ChildNodes != null && xn.ChildNodes.Count > 0)
            {
                szRet = "";
                foreach (XmlNode xnChildNode in xn.ChildNodes)
                {
                    if (xnChildNode.Name == szStringModel)
                    {
                        szRet = szRet + xnChildNode.InnerText.Trim();
                    }
                    else
                    {
                        szRet = szRet + ProcessNode(xnChildNode);
                    }
                }
            }
            return szRet;
        }
        /// <summary>
        /// Requires exactly two children, base first and value second, and returns null for any
        /// other count. The output is emitted as "value,base" to fit Math.Log(value, base), so base
        /// 2 and value x give "x,2". Each of the two nodes is read through its child elements.
        /// </summary>
        private string ProcessLogModel(XmlNode xn)
        {
            string szRet = null;
            if (xn.ChildNodes != null && xn.ChildNodes.Count == 2)
            {
                szRet = "";
                XmlNode xnBase = xn.ChildNodes[0];
                XmlNode xnValue = xn.ChildNodes[1];
                foreach (XmlNode xnValueChild in xnValue.ChildNodes)
                {
                    szRet = szRet + ProcessNode(xnValueChild);
                }
                szRet = szRet + ",";
                foreach (XmlNode xnBaseChild in xnBase.ChildNodes)
                {
                    szRet = szRet + ProcessNode(xnBaseChild);
                }
            }
            return szRet;
        }
        /// <summary>
        /// Requires exactly two children, base then exponent, and returns "base,exponent". A
        /// StringModel child contributes its trimmed text, and any other child contributes its
        /// processed children.
        /// </summary>
        private string ProcessSupModel(XmlNode xn)
        {
            string szRet = null;
            if (xn.ChildNodes != null && xn.ChildNodes.Count == 2)
            {
                szRet = "";
                XmlNode xnBase = xn.ChildNodes[0];
                XmlNode xnSup = xn.ChildNodes[1];
                if (xnBase.Name == szStringModel)
                {
                    szRet = szRet + xnBase.InnerText.Trim() + ",";
                }
                else
                {
                    foreach (XmlNode xnBaseChild in xnBase.ChildNodes)
                    {
                        szRet = szRet + ProcessNode(xnBaseChild);
                    }
                    szRet = szRet + ",";
                }
                if (xnSup.Name == szStringModel)
                {
                    szRet = szRet + xnSup.InnerText.Trim();
                }
                else
                {
                    foreach (XmlNode xnSupChild in xnSup.ChildNodes)
                    {
                        szRet = szRet + ProcessNode(xnSupChild);
                    }
                }
            }
            return szRet;
        }
        /// <summary>
        /// Requires exactly one child, the radicand, and appends the exponent ",1.0/2.0" after it.
        /// </summary>
        private string ProcessSqrtModel(XmlNode xn)
        {
            string szRet = null;
            if (xn.ChildNodes != null && xn.ChildNodes.Count == 1)
            {
                szRet = "";
                XmlNode xnValue = xn.ChildNodes[0];
                if (xnValue.Name == szStringModel)
                {
                    szRet = szRet + xnValue.InnerText.Trim();
                }
                else
                {
                    foreach (XmlNode xnValueChild in xnValue.ChildNodes)
                    {
                        szRet = szRet + ProcessNode(xnValueChild);
                    }
                }
                szRet = szRet + ",1.0/2.0";
            }
            return szRet;
        }

        /// <summary>
        /// Requires exactly two children, numerator then denominator, and returns null otherwise. A
        /// denominator built from elements is also parenthesised, so x+1 over x-1 gives
        /// "(x+1)/(x-1)", and the division cannot bind to only part of either side.
        /// </summary>
        private string ProcessFracModel(XmlNode xn)
        {
            string szRet = null;
            if (xn.ChildNodes != null && xn.ChildNodes.Count == 2)
            {
                szRet = "";
                XmlNode xnor = xn.ChildNodes[0];
                XmlNode xnCharacter = xn.ChildNodes[1];
                if (xnor.Name == szStringModel)
                {
                    szRet = szRet + xnor.InnerText.Trim();
                }
                else
                {
                    foreach (XmlNode xnorChild in xnor.ChildNodes)
                    {
                        szRet = szRet + ProcessNode(xnorChild);
                    }
                }
                // The numerator is always wrapped in parentheses; a plain-text denominator is too,
                // so "x+1" under "2" gives "(x+1)/(2)".
                szRet = "(" + szRet + ")";
                if (xnCharacter.Name == szStringModel)
                {
                    szRet = szRet + "/(" + xnCharacter.InnerText.Trim() + ")";
                }
                else
                {
                    string szValue = "";
                    foreach (XmlNode xnCharacterChild in xnCharacter.ChildNodes)
                    {
                        szValue = szValue + ProcessNode(xnCharacterChild);
                    }
                    szRet = szRet + "/(" + szValue + ")";
                }
            }
            return szRet;
        }

        /// <summary>
        /// Requires exactly two children, radicand then root index, and returns
        /// "radicand,1.0/index". For example, x and 3 give "x,1.0/3", which normalisation turns
        /// into "pow(x,1.0/3.0)".
        /// </summary>
        private string ProcessSqrtXModel(XmlNode xn)
        {
            string szRet = null;
            if (xn.ChildNodes != null && xn.ChildNodes.Count == 2)
            {
                szRet = "";
                XmlNode xnNum = xn.ChildNodes[0];
                XmlNode xnPower = xn.ChildNodes[1];
                if (xnNum.Name == szStringModel)
                {
                    szRet = szRet + xnNum.InnerText.Trim() + ",";
                }
                else
                {
                    string szValue = "";
                    foreach (XmlNode xnNumChild in xnNum.ChildNodes)
                    {
                        szValue = szValue + ProcessNode(xnNumChild);
                    }
                    szRet = szRet + szValue + ",";
                }
                if (xnPower.Name == szStringModel)
                {
                    szRet = szRet + "1.0/" + xnPower.InnerText.Trim();
                }
                else
                {
                    string szValue = "";
                    foreach (XmlNode xnPowerChild in xnPower.ChildNodes)
                    {
                        szValue = szValue + ProcessNode(xnPowerChild);
                    }
                    szRet = szRet + "1.0/" + szValue;
                }
            }
            return szRet;
        }
        /*
        * 处理数学公式规范化
        * (1)<整数>转换为<整数>.0
        * (2)<数字,e,π>后接<e,π,左括号>时插入*
        * (3)<数字,e,π,变量>后接<字母>时插入*
        * (4)<变量>前不是运算符、左括号、逗号或开头时插入*
        */
        private string ConvertFuncString(string szInput)
        {
            // Each input character is copied after an optional ".0", which closes an integer, and
            // an optional "*", which makes an implicit product explicit. Both depend only on the
            // previous character's type. Because chartypeLast starts as CHAR_INVALID, the first
            // character never gets a "*". For example, "2x(x+1)" becomes "2.0*x*(x+1.0)".
            string szOuput = "";
            // Records whether the current number has already had a '.', so "1.5" is kept while
            // "15" becomes "15.0". Every character except a digit or '.' resets it.
            bool bDotFlag = false;
            CHARTYPE chartypeLast = CHARTYPE.CHAR_INVALID;

            for (int i = 0; i < szInput.Length; i++)
            {
                CHARTYPE type = GetCharType(szInput[i]);
                switch (type)
                {
                    case CHARTYPE.CHAR_NUM:
                        // Digits only extend the current number; nothing is inserted between them.
                        break;
                    case CHARTYPE.CHAR_NUM_E:
                    case CHARTYPE.CHAR_NUM_PAI:
                        // An e or π after a digit, e or π becomes a product: "2e" becomes "2.0*e"
                        // and "ππ" becomes "π*π".
                        if ((chartypeLast == CHARTYPE.CHAR_NUM) && !bDotFlag)
                        {
                            szOuput = szOuput + ".0";
                        }
                        bDotFlag = false;
                        if (chartypeLast == CHARTYPE.CHAR_NUM || chartypeLast == CHARTYPE.CHAR_NUM_E
                            || chartypeLast == CHARTYPE.CHAR_NUM_PAI)
                        {
                            szOuput = szOuput + "*";
                        }
                        break;
                    case CHARTYPE.CHAR_NUM_POINT:
                        bDotFlag = true;
                        break;
                    // A '(' after a number, e, π, x or ')' starts a product, so "(x)(x)" becomes
                    // "(x)*(x)". After a letter no "*" is added, which keeps "sin(" a call.
                    case CHARTYPE.CHAR_LEFTPARE:
                        if ((chartypeLast == CHARTYPE.CHAR_NUM) && !bDotFlag)
                        {
                            szOuput = szOuput + ".0";
                        }
                        bDotFlag = false;
                        if (chartypeLast == CHARTYPE.CHAR_NUM || chartypeLast == CHARTYPE.CHAR_NUM_E
                           || chartypeLast == CHARTYPE.CHAR_NUM_PAI || chartypeLast == CHARTYPE.CHAR_VAR
                           || chartypeLast == CHARTYPE.CHAR_RIGHTPARE)
                        {
                            szOuput = szOuput + "*";
                        }
                        break;
                    case CHARTYPE.CHAR_RIGHTPARE:
                        if ((chartypeLast == CHARTYPE.CHAR_NUM) && !bDotFlag)
                        {
                            szOuput = szOuput + ".0";
                        }
                        bDotFlag = false;
                        break;
                    // A function-name letter after a number, e, π or x starts a product, so
                    // "xsin(x)" becomes "x*sin(x)". Letters inside a name follow CHAR_CHAR and
                    // stay together.
                    case CHARTYPE.CHAR_CHAR:
                        if ((chartypeLast == CHARTYPE.CHAR_NUM) && !bDotFlag)
                        {
                            szOuput = szOuput + ".0";
                        }
                        bDotFlag = false;
                        if (chartypeLast == CHARTYPE.CHAR_NUM || chartypeLast == CHARTYPE.CHAR_NUM_E
                            || chartypeLast == CHARTYPE.CHAR_NUM_PAI || chartypeLast == CHARTYPE.CHAR_VAR)
                        {
                            szOuput = szOuput + "*";
                        }
                        break;
                    case CHARTYPE.CHAR_OP:
                        if ((chartypeLast == CHARTYPE.CHAR_NUM) && !bDotFlag)
                        {
                            szOuput = szOuput + ".0";
                        }
                        bDotFlag = false;
                        break;
                    case CHARTYPE.CHAR_VAR:
                        if (chartypeLast == CHARTYPE.CHAR_NUM && !bDotFlag)
                        {
                            szOuput = szOuput + ".0";
                        }
                        bDotFlag = false;
                        // An x gets a "*" except at the start or after an operator, '(' or comma.
                        // CHAR_INVALID also covers unclassified characters such as spaces, so " x"
                        // gets none, while "πx", ")x" and "xx" become "π*x", ")*x" and "x*x".
                        if (chartypeLast != CHARTYPE.CHAR_OP && chartypeLast != CHARTYPE.CHAR_LEFTPARE
                            && chartypeLast != CHARTYPE.CHAR_COMMA && chartypeLast != CHARTYPE.CHAR_INVALID)
                        {
                            szOuput = szOuput + "*";
                        }
                        break;
                    case CHARTYPE.CHAR_COMMA:
                        // A comma closes a number but adds no product, so "pow(2,x)" becomes
                        // "pow(2.0,x)".
                        if ((chartypeLast == CHARTYPE.CHAR_NUM) && !bDotFlag)
                        {
                            szOuput = szOuput + ".0";
                        }
                        bDotFlag = false;
                        break;
                    default:
                        // Unclassified characters such as spaces close a pending integer but never
                        // add a "*".
                        if ((chartypeLast == CHARTYPE.CHAR_NUM) && !bDotFlag)
                        {
                            szOuput = szOuput + ".0";
                        }
                        bDotFlag = false;
                        break;
                }
                chartypeLast = type;
                szOuput = szOuput + szInput[i];
            }
            // A number at the very end is closed too, so "x+1" becomes "x+1.0".
            if ((chartypeLast == CHARTYPE.CHAR_NUM) && !bDotFlag)
            {
                szOuput = szOuput + ".0";
            }
            return szOuput;
        }
        /// <summary>
        /// Classifies a single character for ConvertFuncString. The order matters: digits are
        /// checked first, then function-name letters, then the switch.
        /// </summary>
        private CHARTYPE GetCharType(char ch)
        {
            if ((ch >= '0') && (ch <= '9'))
            {
                return CHARTYPE.CHAR_NUM;
            }
            // Lowercase letters of the supported names are matched here. 'e' and 'x' are not in
            // the set, so they reach the switch and get their own types.
            if (szFuncCharacters.Contains(ch))
            {
                return CHARTYPE.CHAR_CHAR;
            }
            switch (ch)
            {
                case 'e':
                    return CHARTYPE.CHAR_NUM_E;
                case '*':
                    break;
                case '+':
                    break;
                case ',':
                    return CHARTYPE.CHAR_COMMA;
                case '-':
                    break;
                case '.':
                    return CHARTYPE.CHAR_NUM_POINT;
                case '/':
                    break;
                case 'x':
                    return CHARTYPE.CHAR_VAR;
                case 'π':
                    return CHARTYPE.CHAR_NUM_PAI;
                case '(':
                    return CHARTYPE.CHAR_LEFTPARE;
                case ')':
                    return CHARTYPE.CHAR_RIGHTPARE;
                default:
                    return CHARTYPE.CHAR_INVALID;
            }
            // Only '*', '+', '-' and '/' break out of the switch to reach this return. Every
            // unlisted character has already returned CHAR_INVALID.
            return CHARTYPE.CHAR_OP;
        }
        #region 成员变量

        //数学公式字符定义
        private string szFuncCharacters = "abcgilnopstw";

        //字符类型定义
        public enum CHARTYPE
        {
            CHAR_NUM = 0,     //数字
            CHAR_NUM_E = 1,   //自然常数
            CHAR_NUM_PAI = 2, //圆周率
            CHAR_NUM_POINT = 3,   //数字小数点
            CHAR_LEFTPARE = 4,    //左括号
            CHAR_RIGHTPARE = 5,   //右括号
            CHAR_CHAR = 6,        //字母
            CHAR_OP = 7,          //运算符
            CHAR_VAR = 8,          //x
            CHAR_COMMA = 9,       //逗号
            CHAR_INVALID = -1     //无效字符
        }

        // 数学公式模板字符
        private const string szMainModel = "MainModel";
        private const string szInsertModel = "InsertModel";
        private const string szStringModel = "StringModel";
        private const string szLogModel = "LogModel";
        private const string szSupModel = "SupModel";
        /// <summary>
        /// Appears only in the constructor's text replacement. ProcessNode has no case for it.
        /// </summary>
        private const string szCharModel = "CharModel";
        private const string szSqrtModel = "SqrtModel";
        private const string szFracModel = "FracModel";
        private const string szSqrtXModel = "SqrtXModel";

        // 数学公式规范化数据字符
        private const string szKeyDiv = "÷";
        /// <summary>
        /// Typed as CHAR_NUM_PAI during normalisation and mapped to "Math.PI" afterwards.
        /// </summary>
        private const string szKeyPi = "π";
        private const string szKeyMul = "×";
        /// <summary>
        /// Marks absolute value in pairs. ConvertMathStringToFuncString accepts exactly two bars.
        /// </summary>
        private const string szKeyAbs = "|";

        //数学公式计算包含的模板函数
        private const string szSin = "sin(";
        private const string szCos = "cos(";
        private const string szTan = "tan(";
        private const string szLn = "ln(";
        private const string szLog = "log(";
        /// <summary>
        /// Emitted by ProcessNode for SupModel, SqrtModel and SqrtXModel, and mapped to Math.Pow
        /// later.
        /// </summary>
        private const string szPow = "pow(";
        /// <summary>
        /// Also inserted in place of the first "|" before being mapped to Math.Abs.
        /// </summary>
        private const string szAbs = "abs(";
        #endregion
    }
}
