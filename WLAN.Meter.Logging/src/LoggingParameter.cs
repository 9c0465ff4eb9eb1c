/*
 * Holds the settings LogProcess reads on each write: a file name per log type, which is joined to
 * the logs folder, a rotation size in megabytes and an on/off flag per type. Values are stored as
 * given, with no checks. CopyFrom updates an existing instance in place, which lets the shared
 * LogProcess.LoggingParameters object be reconfigured without being replaced.
 */
namespace WLAN.Meter.Logging
{
    public class LoggingParameter
    {
        // 异常日志路径
        private string m_exceptionLogPath = @"Exceptions.log";

        // 错误日志路径
        private string m_errorLogPath = @"Errors.log";

        // 提示日志路径
        private string m_tipLogPath = @"Tips.log";

        // 记录日志路径
        private string m_recordLogPath = @"Records.log";

        // 警告日志路径
        private string m_warningLogPath = @"Warnings.log";

        // 最大日志文件大小
        private int m_maxLoggingSize = 2;

        /// <summary>
        /// Only exception and error logging start enabled. The other three flags default to false,
        /// so warning, tip and record entries are dropped until they are turned on.
        /// </summary>
        private bool m_exceptionLogEnable = true;
        private bool m_errorLogEnable = true;
        private bool m_warningLogEnable;
        private bool m_tipLogEnable;
        private bool m_recordLogEnable;

        /// <summary>
        /// 异常日志路径
        /// </summary>
        public string ExceptionLogPath
        {
            get { return m_exceptionLogPath; }
            set { m_exceptionLogPath = value; }
        }

        /// <summary>
        /// 错误日志路径
        /// </summary>
        public string ErrorLogPath
        {
            get { return m_errorLogPath; }
            set { m_errorLogPath = value; }
        }

        /// <summary>
        /// 提示日志存储路径
        /// </summary>
        public string TipLogPath
        {
            get { return m_tipLogPath; }
            set { m_tipLogPath = value; }
        }

        /// <summary>
        /// 记录日志存储路径
        /// </summary>
        public string RecordLogPath
        {
            get { return m_recordLogPath; }
            set { m_recordLogPath = value; }
        }

        /// <summary>
        /// 警告日志存储路径
        /// </summary>
        public string WarningLogPath
        {
            get { return m_warningLogPath; }
            set { m_warningLogPath = value; }
        }

        /// <summary>
        /// 最大日志文件大小 (MB)
        /// </summary>
        public int MaxLoggingFileSize
        {
            get { return m_maxLoggingSize; }
            set { m_maxLoggingSize = value; }
        }

        /// <summary>
        /// 异常日志使能
        /// </summary>
        public bool ExceptionLogEnable
        {
            get { return m_exceptionLogEnable; }
            set { m_exceptionLogEnable = value; }
        }

        /// <summary>
        /// 错误日志使能
        /// </summary>
        public bool ErrorLogEnable
        {
            get { return m_errorLogEnable; }
            set { m_errorLogEnable = value; }
        }

        /// <summary>
        /// 警告日志使能
        /// </summary>
        public bool WarningLogEnable
        {
            get { return m_warningLogEnable; }
            set { m_warningLogEnable = value; }
        }

        /// <summary>
        /// 提示日志使能
        /// </summary>
        public bool TipLogEnable
        {
            get { return m_tipLogEnable; }
            set { m_tipLogEnable = value; }
        }

        /// <summary>
        /// 记录日志使能
        /// </summary>
        public bool RecordLogEnable
        {
            get { return m_recordLogEnable; }
            set { m_recordLogEnable = value; }
        }

        /// <summary>
        /// 复制信息
        /// </summary>
        public bool CopyFrom(LoggingParameter desParam)
        {
            // A null source leaves every setting unchanged and returns false; otherwise all eleven
            // settings are copied and true is returned.
            if (desParam != null)
            {
                ExceptionLogPath = desParam.ExceptionLogPath;
                ErrorLogPath = desParam.ErrorLogPath;
                TipLogPath = desParam.TipLogPath;
                RecordLogPath = desParam.RecordLogPath;
                WarningLogPath = desParam.WarningLogPath;
                // Copied as is, so a zero or negative limit from the source makes any existing
                // file rotate on each write.
                MaxLoggingFileSize = desParam.MaxLoggingFileSize;
                ExceptionLogEnable = desParam.ExceptionLogEnable;
                ErrorLogEnable = desParam.ErrorLogEnable;
                WarningLogEnable = desParam.WarningLogEnable;
                TipLogEnable = desParam.TipLogEnable;
                RecordLogEnable = desParam.RecordLogEnable;
                return true;
            }

            return false;
        }
    }
}
