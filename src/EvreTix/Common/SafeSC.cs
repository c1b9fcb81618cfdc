/*
 * Sends bytes to the current response as a download named fileName, dropping anything already
 * buffered.
 */
using System;
using System.Web;

namespace EvreTix.Common
{
    public static class SafeSC
    {
        /// <summary>
        /// 以附件的形式下载文件并结束输出
        /// </summary>
        public static void DownFile(byte[] bytes, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/octet-stream";
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            response.BinaryWrite(bytes);
            // End stops the page, so nothing after this call runs.
            response.End();
        }
    }
}
