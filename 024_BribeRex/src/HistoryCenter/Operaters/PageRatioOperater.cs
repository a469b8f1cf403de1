/*
 * Replays a change of the document's page aspect ratio. The record's NewAttribute holds the name
 * of a PageConvertRatioType. Redo converts to that type, and Undo converts to the type paired with
 * it, both passing false as the second argument.
 */
using System;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.Operaters
{
    public class PageRatioOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            // The result of Enum.TryParse is not checked. If the text does not parse, the out
            // value is the enum's default and is still passed on.
            Enum.TryParse(record.NewAttribute, out PageConvertRatioType pageConvertRatioType);
            ServiceRegistry.DocumentVM.PageControllerVM.ConvertRatio(pageConvertRatioType, false);
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                Enum.TryParse(record.NewAttribute, out PageConvertRatioType pageConvertRatioType);
                // Undo maps the recorded target to its counterpart. Ratio5To4 goes back to
                // Ratio3To4 and Ratio3To4 to Ratio5To4, while Ratio5To4V goes to Ratio4To3 and
                // Ratio4To3 to Ratio5To4V. Any other value matches no case, so nothing is
                // converted.
                switch (pageConvertRatioType)
                {
                    case PageConvertRatioType.Ratio5To4:
                        ServiceRegistry.DocumentVM.PageControllerVM.ConvertRatio(PageConvertRatioType.Ratio3To4, false);
                        break;
                    case PageConvertRatioType.Ratio5To4V:
                        ServiceRegistry.DocumentVM.PageControllerVM.ConvertRatio(PageConvertRatioType.Ratio4To3, false);
                        break;
                    case PageConvertRatioType.Ratio3To4:
                        ServiceRegistry.DocumentVM.PageControllerVM.ConvertRatio(PageConvertRatioType.Ratio5To4, false);
                        break;
                    case PageConvertRatioType.Ratio4To3:
                        ServiceRegistry.DocumentVM.PageControllerVM.ConvertRatio(PageConvertRatioType.Ratio5To4V, false);
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
