/*
 * Two string helpers: the Chinese weekday name of a date, and a file name without its folder or
 * extension.
 */
using System;

namespace SYTERIA.Data
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static class CommonMethod
    {
        private static readonly string[] weekDays = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };

        /// <summary>
        /// 取得中文星期
        /// </summary>
        public static string DayOfWeek(DateTime date)
        {
            return weekDays[(int)date.DayOfWeek];
        }

        /// <summary>
        /// 取得不含目录与扩展名的文件名，目录分隔符可为\或/
        /// </summary>
        public static string GetFileNameNoExtend(string fileName)
        {
            // With no separator, LastIndexOfAny gives -1, so the whole string is kept.
            string name = fileName.Substring(fileName.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            int dot = name.LastIndexOf('.');
            // Only the last dot splits, and a leading dot is kept: "a.b.grf" gives "a.b", while
            // ".cfg" stays ".cfg".
            return dot > 0 ? name.Substring(0, dot) : name;
        }
    }
}
