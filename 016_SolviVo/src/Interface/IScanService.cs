namespace SolviVo.Interface
{
    /// <summary>
    /// A service that watches for a program on its own thread until the process ends.
    /// </summary>
    public interface IScanService
    {
        void Scan();
    }
}
