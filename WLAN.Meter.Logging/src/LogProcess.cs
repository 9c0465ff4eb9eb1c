/*
 * Writes timestamped text entries to one log file per LoggingType, in a logs folder under the
 * current directory. WriteLogging asks GetProceeMethod for the target path. That path is empty
 * when the type is disabled in the shared LoggingParameters. Otherwise WriteLogging rotates the
 * file if it has grown past the size limit and then appends the entry. WriteErrorLogging formats
 * an exception and routes it through WriteLogging. Every file error is swallowed, so a failed
 * write just loses that entry.
 */
using System;
using System.IO;

namespace WLAN.Meter.Logging
{
    public static class LogProcess
    {
        /// <summary>
        /// 加载日志存储目录
        /// </summary>
        private static readonly string LoggingDirectoryPath = Environment.CurrentDirectory + @"\logs";

        /// <summary>
        /// 日志配置参数
        /// </summary>
        public static LoggingParameter LoggingParameters = new LoggingParameter();

        /// <summary>
        /// 返回真实操作路径
        /// </summary>
        private static string GetProceeMethod(LoggingType loggingType)
        {
            // Stays empty for a disabled type or a value outside the enum, which tells
            // WriteLogging to skip the entry.
            string proceeFilePath = string.Empty;

            switch (loggingType)
            {
                case LoggingType.Error:
                    if (LoggingParameters.ErrorLogEnable)
                    {
                        proceeFilePath = LoggingDirectoryPath + "\\" + LoggingParameters.ErrorLogPath;
                    }
                    break;
                case LoggingType.Exception:
                    if (LoggingParameters.ExceptionLogEnable)
                    {
                        proceeFilePath = LoggingDirectoryPath + "\\" + LoggingParameters.ExceptionLogPath;
                    }
                    break;
                case LoggingType.Warning:
                    if (LoggingParameters.WarningLogEnable)
                    {
                        proceeFilePath = LoggingDirectoryPath + "\\" + LoggingParameters.WarningLogPath;
                    }
                    break;
                case LoggingType.Tip:
                    if (LoggingParameters.TipLogEnable)
                    {
                        proceeFilePath = LoggingDirectoryPath + "\\" + LoggingParameters.TipLogPath;
                    }
                    break;
                case LoggingType.Record:
                    if (LoggingParameters.RecordLogEnable)
                    {
                        proceeFilePath = LoggingDirectoryPath + "\\" + LoggingParameters.RecordLogPath;
                    }
                    break;
            }

            try
            {
                // 若无此文件夹，则创建
                if (!Directory.Exists(LoggingDirectoryPath))
                {
                    Directory.CreateDirectory(LoggingDirectoryPath);
                }
            }
            catch
            {
                // 异常不做处理
            }

            return proceeFilePath;
        }

        /// <summary>
        /// 写日志功能
        /// </summary>
        /// <param name="loggingType">日志类型</param>
        /// <param name="loggingContent">日志内容</param>
        public static void WriteLogging(LoggingType loggingType, string loggingContent)
        {
            // 添加字符串日志起始头
            loggingContent = string.Format(
                "{0} {1}:{2}{3}{4}{5}", DateTime.Now.ToLongDateString(),
                DateTime.Now.ToLongTimeString(), Environment.NewLine, loggingContent,
                Environment.NewLine, Environment.NewLine);

            // 获得真实操作路径
            var proceePath = GetProceeMethod(loggingType);
            if (proceePath == string.Empty)
            {
                return;
            }

            try
            {
                // 判断文件状态
                if (File.Exists(proceePath))
                {
                    var fileStream = File.Open(proceePath, FileMode.Open);
                    var overSize = false;

                    // The limit in MB is converted to bytes: the default 2 gives 2097152, so a
                    // 2097153-byte file triggers rotation. The check runs before the append, so a
                    // file can end up above the limit by one entry.
                    if (fileStream.Length > LoggingParameters.MaxLoggingFileSize * 1024 * 1024)
                    {
                        overSize = true;
                    }

                    // File.Open with only a mode opens the file for exclusive use, so it must be
                    // closed before Copy and WriteAllText open it again.
                    fileStream.Close();

                    if (overSize)
                    {
                        // The full path is cut at its last dot and " Copy.txt" is added:
                        // logs\Errors.log is copied to logs\Errors Copy.txt. Any earlier copy is
                        // overwritten, so only one previous generation is kept, and the live file
                        // is then emptied.
                        File.Copy(proceePath, proceePath.Remove(proceePath.LastIndexOf('.')) + @" Copy.txt", true);
                        File.WriteAllText(proceePath, string.Empty);
                    }

                }

                // 写文件数据
                File.AppendAllText(proceePath, loggingContent);
            }
            catch
            {
                // 异常不做任何处理
            }
        }

        /// <summary>
        /// 写异常日志
        /// </summary>
        /// <param name="loggingType">日志类型</param>
        public static void WriteErrorLogging(LoggingType loggingType, Exception ex)
        {
            const LoggingType initType = LoggingType.Exception;

            // Only Error is kept; every other type, such as Warning or Tip, is logged as
            // Exception.
            loggingType = loggingType == LoggingType.Error ? loggingType : initType;

            // ex is dereferenced outside any try, so a null exception throws here. TargetSite and
            // StackTrace are joined with no separator between them.
            WriteLogging(
                loggingType,
                string.Format(
                    "{0}{1}{2}{3}",
                    ex.Message,
                    Environment.NewLine,
                    ex.TargetSite,
                    ex.StackTrace
                    )
                );
        }

        private static void LoggingMememryProcess(string fileName)
        {
            
        }

        /// <summary>
        /// 清除所有记录
        /// </summary>
        public static void ClearAllLogging()
        {
        }
    }
}
