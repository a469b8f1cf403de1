/*
 * Sets the text of a game element back or forward and keeps the page's answer data in step with
 * it. Redo and Undo pass the raw new or old attribute string to one shared handler, with no
 * parsing step. The handler finds the item on the designer canvas. Depending on the element's
 * answer type, it also copies the text into the linked question or into the page's
 * fill-in-the-blank game data.
 */
using System;
using System.Linq;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game.FillBlank;

namespace BribeRex.HistoryCenter.Operaters.Game
{
    public class ChangeGameDIContentOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            ChangeContentHandle(record.ID, record.NewAttribute);
        }

        public override void Undo(OperaterParamBase record)
        {
            ChangeContentHandle(record.ID, record.OldAttribute);
        }


        private void ChangeContentHandle(Guid id, string content)
        {
            DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            // An ID that no longer matches an item on the canvas makes the step a no-op.
            if (item == null)
            {
                return;
            }

            SWClassifyAnswer swClassifyAnswer = item.SwElement as SWClassifyAnswer;
            if (swClassifyAnswer != null)
            {
                swClassifyAnswer.StrContent = content;

                // The owning question is looked up among the page's elements by the answer's
                // QuestionId. A match of another type gives null and is skipped.
                SWClassifyQuestion question = ServiceRegistry.DesignerPage.SwPage.LstSwElement.FirstOrDefault(p => p.ID == swClassifyAnswer.QuestionId) as SWClassifyQuestion;
                // The key check means the question's entry for this answer is only rewritten,
                // never added.
                if (question != null && question.DicAnswer.Keys.Contains(swClassifyAnswer.ID))
                {
                    question.DicAnswer[swClassifyAnswer.ID] = swClassifyAnswer.StrContent;
                }
            }
            else
            {
                SWPairAnswer swPairAnswer = item.SwElement as SWPairAnswer;
                if (swPairAnswer != null)
                {
                    swPairAnswer.StrContent = content;
                    SWPairQuestion question = ServiceRegistry.DesignerPage.SwPage.LstSwElement.FirstOrDefault(p => p.ID == swPairAnswer.QuestionId) as SWPairQuestion;
                    if (question != null)
                    {
                        // A pair question holds a single answer string, so the pair answer's text
                        // replaces it outright.
                        question.StrAnswer = swPairAnswer.StrContent;
                    }
                }
                else
                {
                    SWFillBlankAnswer swFillBlankAnswer = item.SwElement as SWFillBlankAnswer;
                    if (swFillBlankAnswer != null)
                    {
                        swFillBlankAnswer.StrContent = content;
                        SWFillBlankGameData gameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWFillBlankGameData;
                        if (gameData != null)
                        {
                            // Fill-in-the-blank answers are matched to game data entries by
                            // StrKey, not by element ID, and only the first entry with that key is
                            // updated.
                            SWFillBlankItem answer = gameData.LstAnswer.FirstOrDefault(p => p.StrKey == swFillBlankAnswer.StrKey);
                            if (answer != null)
                            {
                                answer.StrValue = swFillBlankAnswer.StrContent;
                            }
                        }
                    }
                    else
                    {
                        // Reached only when none of the three answer types matched; here just the
                        // element's own text changes and no linked data is touched.
                        SWGameItemBase swGameItemBase = item.SwElement as SWGameItemBase;
                        if (swGameItemBase != null)
                        {
                            swGameItemBase.StrContent = content;
                        }
                    }
                }
            }
        }
    }
}
