/*
 * Binds the static commands in Commands, all but TestCommand, to one FormulaEditorContainer so
 * that buttons bound to them edit that container's formula. The constructor gives each command a
 * delegate: navigation and editing commands call the container's cursor, input or finish methods
 * directly, and text and characters go through InputSymbol. Structured symbols are built as model
 * trees and passed to InputSpecialSymbol, which inserts them through the private InputNormalSymbol
 * overloads and InputContainer, then puts the cursor on one of the model's caret anchors. Because
 * the command properties are static, the handler constructed last owns them all.
 */
using Microsoft.Practices.Prism.Commands;
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows;

namespace TalmeRen.FormulaEditor.Bizlogic
{
    public class CommandHandler
    {
        /// <summary>
        /// The container every command acts on. Inside the constructor, editArea and this field are
        /// the same instance, so lambdas that use either one reach the same container.
        /// </summary>
        private readonly FormulaEditorContainer formulaEditArea;

        public CommandHandler(FormulaEditorContainer editArea)
        {
            formulaEditArea = editArea;
            // The three parameterised commands take the binding's CommandParameter as object and
            // only use its ToString() result.
            Commands.StringCommand = new DelegateCommand<object>(StringCommandExecuted);
            Commands.CharCommand = new DelegateCommand<object>(CharCommandExecuted);
            Commands.SvgCommand = new DelegateCommand<object>(SvgCommandExecuted);
            Commands.PreCommand = new DelegateCommand(() =>
            {
                formulaEditArea.FormulaCursor.MoveLeft();
            });
            Commands.NextCommand = new DelegateCommand(() =>
            {
                formulaEditArea.FormulaCursor.MoveRight();
            });
            Commands.BackspaceCommand = new DelegateCommand(() =>
            {
                // Passes null sender and args, so OnBackspace must not depend on them when it is
                // reached through this command.
                formulaEditArea.Input.OnBackspace(null,null);
            });
            Commands.EnterCommand = new DelegateCommand(() =>
            {
              formulaEditArea.FinishInput();
            });
            Commands.ClearCommand = new DelegateCommand(() =>
            {
                // Clear swaps the formula text for FormulaEditorWindowBizlogic.baseStr directly,
                // without going through InputSymbol or the cursor.
                editArea.Data.FormulaText= FormulaEditorWindowBizlogic.baseStr;
            });
            Commands.SinCommand = new DelegateCommand(() =>
            {
                // Inserts the function name with empty parentheses, then steps the cursor back one
                // position from where the insertion left it. Cos, tan, ln and the absolute-value
                // bars below follow the same two steps.
                editArea.InputSymbol("sin()");
                editArea.FormulaCursor.MoveLeft();
            });
            Commands.CosCommand = new DelegateCommand(() =>
            {
                editArea.InputSymbol("cos()");
                editArea.FormulaCursor.MoveLeft();
            });
            Commands.TanCommand = new DelegateCommand(() =>
            {
                editArea.InputSymbol("tan()");
                editArea.FormulaCursor.MoveLeft();
            });
            Commands.LogCommand = new DelegateCommand(() =>
            {
                // Log is the one function that inserts its text and then a LogModel as a second,
                // structured insertion, which then takes the cursor to that model's first caret
                // anchor.
                editArea.InputSymbol("log");
                this.InputSpecialSymbol(formulaEditArea, new LogModel());
            });
            Commands.LnCommand = new DelegateCommand(() =>
            {
                editArea.InputSymbol("ln()");
                editArea.FormulaCursor.MoveLeft();
            });
            Commands.AbsoluteCommand = new DelegateCommand(() =>
            {
                editArea.InputSymbol("||");
                editArea.FormulaCursor.MoveLeft();
            });
            Commands.SupXCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new SupModel(new InsertModel(), new InsertModel(new CharModel("x"))));
            });
            Commands.XSupCommand = new DelegateCommand(() =>
            {
                // Inserts the SupModel with "x" in its first InsertModel and an empty second one,
                // sets the cursor to the model's first caret anchor, then moves right twice from
                // there.
                this.InputSpecialSymbol(formulaEditArea, new SupModel(new InsertModel(new CharModel("x")), new InsertModel()));
                editArea.FormulaCursor.MoveRight();
                editArea.FormulaCursor.MoveRight();
            });
            Commands.SqrtCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new SqrtModel());
            });
            Commands.SqrtXCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new SqrtXModel());
            });
            Commands.FractionCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new FracModel());
            });
            Commands.SubCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new SubModel());
            });
            Commands.SupCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new SupModel());
            });
            Commands.SupsubCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new SupsubModel());
            });
            Commands.TopLeftArrowCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new BottomInsertModel(new InsertModel(), new StringModel(OperatorSymbols.ArrowLeft)));
            });
            Commands.TopRightArrowCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new BottomInsertModel(new InsertModel(), new StringModel(OperatorSymbols.ArrowRight)));
            });
            Commands.TopLineCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new BottomInsertModel(new InsertModel(), new StringModel(OperatorSymbols.Average)));
            });
            Commands.TopEqualCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new BottomInsertModel(new InsertModel(), new StringModel(OperatorSymbols.Equal)));
            });
            Commands.BottomLineCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopInsertModel(new InsertModel(), new StringModel(OperatorSymbols.Average)));
            });
            Commands.BottomEqualCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopInsertModel(new InsertModel(), new StringModel(OperatorSymbols.Equal)));
            });
            Commands.IntegralCommand = new DelegateCommand(() =>
            {
                // Integral, contour integral, intersection and union without a suffix go through
                // StringCommandExecuted, so they become a single StringModel with no caret slots,
                // unlike their Custom and Bottom variants.
                StringCommandExecuted("∫ ");
            });
            Commands.IntergralSumCommand = new DelegateCommand(() =>
            {
                StringCommandExecuted("∮ ");
            });
            Commands.CustomIntergralCommand = new DelegateCommand(() =>
            {
                // The Custom variants and Sum use BaseTopInsertModel and BaseBottomInsertModel for
                // the second and third parts of TopbottomInsertModel.
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel("∫ "), new BaseTopInsertModel(), new BaseBottomInsertModel()));
            });
            Commands.SumCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel("∑ "), new BaseTopInsertModel(), new BaseBottomInsertModel()));
            });
            Commands.IntersectionCommand = new DelegateCommand(() =>
            {
                StringCommandExecuted("∩");
            });
            Commands.BottomIntersectionCommand = new DelegateCommand(() =>
            {
                // The Bottom variants leave the second part as an empty StringModel and make only
                // the third part an InsertModel.
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel("∩"), new StringModel(""),new InsertModel()));
            });
            Commands.CustomIntersectionCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel("∩"), new BaseTopInsertModel(),new BaseBottomInsertModel()));
            });
            Commands.UnionCommand = new DelegateCommand(() =>
            {
                StringCommandExecuted("∪");
            });
            Commands.BottomUnionCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel("∪"), new StringModel(""), new InsertModel()));
            });
            Commands.CustomUnionCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel("∪"), new BaseTopInsertModel(), new BaseBottomInsertModel()));
            });
            Commands.MidLeftArrowCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel(OperatorSymbols.ArrowLeft), new BaseTopInsertModel(), new BaseBottomInsertModel()));
            });
            Commands.MidRightArrowCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel(OperatorSymbols.ArrowRight), new BaseTopInsertModel(), new BaseBottomInsertModel()));
            });
            Commands.MidEqualCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel(OperatorSymbols.Equal), new BaseTopInsertModel(), new BaseBottomInsertModel()));
            });
            Commands.MidBothArrowCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel(OperatorSymbols.RightOverLeft), new BaseTopInsertModel(), new BaseBottomInsertModel()));
            });
            Commands.TopHeatingCommand = new DelegateCommand(() =>
            {
                // TopHeating places "△" in the second part next to the Equal operator.
                // BottomHeating swaps which part holds it.
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel(OperatorSymbols.Equal), new InsertModel(new CharModel("△")),new InsertModel()));
            });
            Commands.BottomHeatingCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new TopbottomInsertModel(new StringModel(OperatorSymbols.Equal), new InsertModel(),new InsertModel(new CharModel("△"))));
            });
            Commands.SubNCommand = new DelegateCommand(() =>
            {
                // SubN and SupN build the same models as SubCommand and SupCommand.
                this.InputSpecialSymbol(formulaEditArea, new SubModel());
            });
            Commands.SupNCommand = new DelegateCommand(() =>
            {
                this.InputSpecialSymbol(formulaEditArea, new SupModel());
            });
            Commands.TopNCommand = new DelegateCommand(() =>
            {
                // TopN puts a fixed "+1" CharModel inside the second part of the
                // BottomInsertModel.
                this.InputSpecialSymbol(formulaEditArea, new BottomInsertModel(new InsertModel(), new InsertModel(new CharModel("+1"))));
            });
        }

        public void StringCommandExecuted(object obj)
        {
            // Any failure, including a null parameter failing at ToString(), is replaced by an
            // InvalidOperationException, and the original exception is not attached to it.
            // CharCommandExecuted and SvgCommandExecuted handle errors the same way.
            try
            {
                InputNormalSymbol(formulaEditArea, obj.ToString());
            }
            catch (Exception)
            {
                throw new InvalidOperationException("命令参数异常!");
            }
        }

        public void CharCommandExecuted(object obj)
        {
            try
            {
                // Characters go straight to the container's string overload of InputSymbol,
                // skipping the StringModel wrapping that StringCommandExecuted uses.
                formulaEditArea.InputSymbol(obj.ToString());
            }
            catch (Exception)
            {
                throw new InvalidOperationException("命令参数异常!");
            }
        }

        public void SvgCommandExecuted(object obj)
        {
            try
            {
                // The parameter's text is used to construct an SvgModel, which is then inserted
                // like any other single symbol.
                InputNormalSymbol(formulaEditArea, new SvgModel(obj.ToString()));
            }
            catch (Exception)
            {
                throw new InvalidOperationException("命令参数异常!");
            }
        }

        #region private

        /// <summary>
        /// These three overloads only wrap their input, from string to StringModel to a one-item
        /// list, before handing it to InputContainer.
        /// </summary>
        private void InputNormalSymbol(FormulaEditorContainer editArea, string text)
        {
            this.InputNormalSymbol(editArea, new StringModel(text));
        }

        private void InputNormalSymbol(FormulaEditorContainer editArea, ISymbol symbol)
        {
            this.InputNormalSymbol(editArea, new List<ISymbol>() { symbol });
        }

        private void InputNormalSymbol(FormulaEditorContainer editArea, List<ISymbol> symbols)
        {
            this.InputContainer(editArea, symbols);
        }

        /// <summary>
        /// Every call in the constructor uses the default first = true, so the cursor lands on the
        /// first caret anchor.
        /// </summary>
        public void InputSpecialSymbol(FormulaEditorContainer editArea, ISymbol symbol,bool first=true)
        {
            // The symbol is inserted before the cursor is moved, because the caret anchors belong
            // to the symbol that was just inserted.
            this.InputNormalSymbol(editArea, new List<ISymbol>() { symbol });
            // InputContainer already falls back to formulaEditArea on null. This fallback covers
            // the cursor step below.
            if (editArea == null)
            {
                editArea = formulaEditArea;
            }

            if (first)
            {
                var position = new SymbolPosition()
                {
                    CurrentMathRow = symbol.GetCaretAnchors().First()
                };
                editArea.FormulaCursor.SetPosition(position);
            }
            else
            {
                var position = new SymbolPosition()
                {
                    CurrentMathRow = symbol.GetCaretAnchors().Last()
                };
                editArea.FormulaCursor.SetPosition(position);
            }
            
        }

        /// <summary>
        /// Every insertion in this class, apart from the direct InputSymbol calls in the
        /// constructor and CharCommandExecuted, reaches the container through this method as a
        /// list.
        /// </summary>
        private void InputContainer(FormulaEditorContainer editContainer, List<ISymbol> symbols)
        {
            if (editContainer == null)
            {
                editContainer = formulaEditArea;
            }

            editContainer.InputSymbol(symbols);
        }
        #endregion
    }
}
