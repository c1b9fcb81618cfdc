/*
 * Holds a helper that builds random strings from one generator shared under a lock, and an access
 * check that answers 403 and ends requests whose client address is in ForbidIPs.
 */
using System;
using System.Web;
using EvreTix.Components;

namespace EvreTix.Common
{
    public static class function
    {
        /// <summary>
        /// One instance serves all requests; Random is not thread-safe, hence the lock.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// n 个随机的字母和数字
        /// </summary>
        public static string GetRandomString(int n)
        {
            // 62 characters, so random.Next(62) picks each one with equal chance.
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            // A negative n throws here; n = 0 gives an empty string.
            char[] result = new char[n];
            lock (random)
            {
                for (int i = 0; i < n; i++)
                    result[i] = chars[random.Next(chars.Length)];
            }
            return new string(result);
        }

        /// <summary>
        /// 访问规则：禁止访问的地址得到 403 并结束输出
        /// </summary>
        public static void AccessRule()
        {
            HttpContext context = HttpContext.Current;
            string ip = context.Request.UserHostAddress;
            // Entries are compared whole and untrimmed, so a space after a comma stays part of the
            // next entry; an empty setting splits into one empty entry.
            if (Array.IndexOf(SiteConfig.SiteOption.ForbidIPs.Split(','), ip) >= 0)
            {
                context.Response.StatusCode = 403;
                // Ending here keeps the page itself from running.
                context.Response.End();
            }
        }
    }
}
