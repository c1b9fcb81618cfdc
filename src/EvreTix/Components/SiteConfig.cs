/*
 * Reads the site's options from appSettings each time a property is read, with no caching, so an
 * edited web.config is seen on the next read.
 */
using System;
using System.Configuration;

namespace EvreTix.Components
{
    public static class SiteConfig
    {
        /// <summary>
        /// 站点的设置，在 web.config 的 appSettings 里
        /// </summary>
        public static class SiteOption
        {
            public static string UploadPicExts
            {
                get { return ConfigurationManager.AppSettings["UploadPicExts"]; }
            }

            public static string UploadPicMaxSize
            {
                // Comes back as text; a missing key gives null.
                get { return ConfigurationManager.AppSettings["UploadPicMaxSize"]; }
            }

            /// <summary>
            /// 禁止访问的地址，以逗号分隔
            /// </summary>
            public static string ForbidIPs
            {
                // The empty default lets callers split the list without a null check.
                get { return ConfigurationManager.AppSettings["ForbidIPs"] ?? ""; }
            }
        }
    }
}
