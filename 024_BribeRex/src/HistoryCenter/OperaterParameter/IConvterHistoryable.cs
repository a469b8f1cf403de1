/*
 * Declares two parameterless void methods that any implementing type must provide.
 */
namespace BribeRex.HistoryCenter.OperaterParameter
{
    public interface IConvterHistoryable
    {
        void ConvertToHistoryInfo();

        void Parse();
    }
}
