using System;
using System.ComponentModel;
using System.Reflection;

namespace LANVAFEN.Service.Common.Extend
{
    /// <summary>
    /// 扩展方法
    /// </summary>
    public static class ExtendUtil
    {
        /// <summary>
        /// 获取枚举描述: the value's [Description] text, else its name.
        /// </summary>
        public static string GetEnumDesc<T>(this T value) where T : Enum
        {
            var attribute = typeof(T).GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? value.ToString();
        }
    }
}
