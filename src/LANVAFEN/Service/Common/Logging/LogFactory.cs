using Microsoft.Extensions.Logging;
using System;

namespace LANVAFEN.Service.Common.Logging
{
    /// <summary>
    /// 日志工厂
    /// </summary>
    public static class LogFactory
    {
        /// <summary>
        /// One factory for the whole process; it writes to the console's error stream, so a
        /// program's own output stays apart.
        /// </summary>
        private static readonly ILoggerFactory factory = LoggerFactory.Create(builder =>
            builder.AddConsole(options => options.LogToStandardErrorThreshold = LogLevel.Trace));

        /// <summary>
        /// 创建日志
        /// </summary>
        /// <param name="type">日志所属类型</param>
        /// <returns></returns>
        public static ILogger BuildLogger(Type type)
        {
            return factory.CreateLogger(type);
        }
    }
}
