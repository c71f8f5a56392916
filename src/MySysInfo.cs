/*
 * Process-wide state: the signed-in operator and their flags, the box-control codes, and
 * deployment settings read from the executable's own App.config the first time the class is used.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace yStock
{
    /// <summary>
    /// 系统信息：作业人员、箱号管制与部署设定（App.config）
    /// </summary>
    public static class MySysInfo
    {
        /// <summary>
        /// Static initializers run in the order written, so settings must stay above every field
        /// that reads it, or it would still be null when they run. A missing key or a non-numeric
        /// Index or Length value makes the type initializer throw, and every later use of MySysInfo
        /// then fails.
        /// </summary>
        private static KeyValueConfigurationCollection settings =
            ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings;

        public static string UserNo;
        public static string UserName;
        public static string FlagAuthority;
        public static string FlagFunction;
        public static string Flag;

        /// <summary>
        /// 重新选择作业人员后为真，订单列表需重新加载
        /// </summary>
        public static bool IsRefresh;
        /// <summary>
        /// Starts true, the same value ShowFun sets after a change of operator.
        /// </summary>
        public static bool IsFirst = true;

        public static string strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public static string DBServer = settings["DBServer"].Value;
        public static string DBUser = settings["DBUser"].Value;
        public static string DBPassword = settings["DBPassword"].Value;
        public static string PathBoxControl = settings["PathBoxControl"].Value;
        public static string PathVersionLog = settings["PathVersionLog"].Value;
        /// <summary>
        /// Resolved against the application folder; a rooted PathLog setting is used unchanged,
        /// since Path.Combine then returns it.
        /// </summary>
        public static string PathLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["PathLog"].Value);

        /// <summary>
        /// Filled at sign-in from the first three lines of the file at PathBoxControl, in this
        /// order.
        /// </summary>
        public static string BoxOutsource;
        public static string BoxOutSelf;
        public static string BoxSelf;
        public static string FlagBoxControl = settings["FlagBoxControl"].Value;

        public static int IndexOfMfg = int.Parse(settings["IndexOfMfg"].Value);
        public static int LengthOfMfg = int.Parse(settings["LengthOfMfg"].Value);
        public static int IndexOfBox = int.Parse(settings["IndexOfBox"].Value);
        public static int LengthOfBox = int.Parse(settings["LengthOfBox"].Value);
    }
}
