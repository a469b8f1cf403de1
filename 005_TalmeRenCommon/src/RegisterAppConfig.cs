/*
 * Holds one process-wide AppConfig, built from a fixed identifier and display name, created on the
 * first access to Instance.
 */
namespace TalmeRen.Common
{
    using TalmeRen.Utilities;

    /// <summary>
    ///     重启程序简单类
    /// </summary>
    public class RegisterAppConfig
    {
        /// <summary>
        ///     标志
        /// </summary>
        public const string Unique = "TalmeRen";

        /// <summary>
        ///     名字
        /// </summary>
        private const string ProgramName = "创维优课";

        /// <summary>
        ///     实例
        /// </summary>
        private static RegisterAppConfig _instance;

        /// <summary>
        ///     AppConfig
        /// </summary>
        public AppConfig AppConfig { get; private set; }

        /// <summary>
        ///     构造函数
        /// </summary>
        private RegisterAppConfig()
        {
            // The AppConfig is built once here and exposed with a private setter, so every caller
            // shares the same configuration object.
            AppConfig = new AppConfig(Unique, ProgramName);
        }

        /// <summary>
        ///     实例
        /// </summary>
        public static RegisterAppConfig Instance
        {
            get
            {
                // The first read constructs the instance; later reads return the same one.
                if (_instance == null)
                {
                    _instance = new RegisterAppConfig();
                }
                return _instance;
            }
        }
    }
}
