/*
 * Helpers for deciding how to treat a browser URL. UrlFilter checks whether the address ends in
 * one of a fixed list of suffixes. IsExist probes the address with an HTTP HEAD request under the
 * configured proxy and timeout. UrlExistsUsingSockets only checks that the host name resolves in
 * DNS.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Diagnostics;
using System.Net.Sockets;

namespace talsaVia
{
    class IEFileDownloadHook
    {
        public static bool UrlFilter(string url)
        {
            bool isMatch = false;
            // Lowercasing makes the match case-insensitive, so "a.ZIP" ends with ".zip" and
            // returns true; a query string after the extension, as in "a.zip?x=1", makes it return
            // false.
            url = url.ToLower();
            // 过滤指定扩展名的文件
            string[] downloadFileExtFilter = { ".msi", ".msi", ".rar", ".zip",".7z",".cab",".pdfx",".txt",".xls",".xlsx",".pptx",".ppt",".doc",".docx","RAILERROR", "A deadlock victimStored" };
            foreach (string filter in downloadFileExtFilter)
            {
                if (url.EndsWith(filter))
                {
                    isMatch = true;
                    break;
                }
            }
            return isMatch;
        }

        public static bool IsExist(string uri)
        {
            HttpWebRequest req = null;
            HttpWebResponse res = null;
            try
            {
                req = (HttpWebRequest)HttpWebRequest.Create(uri);

                if (!System.Convert.ToBoolean(publicDataArea.baseConfig.autoCheck))
                {
                    req.Proxy = null;
                }
                else
                {
                    req.Proxy = WebRequest.GetSystemWebProxy();
                }

                // HEAD asks only for headers, so no body is downloaded; a WebException from an
                // error status or a timeout lands in the catch and yields false.
                req.Method = "HEAD";
                // tThresholds is the request timeout in milliseconds, as for CheckUrlContentType.
                req.Timeout = System.Convert.ToInt32(publicDataArea.baseConfig.tThresholds);
                res = (HttpWebResponse)req.GetResponse();
                return (res.StatusCode == HttpStatusCode.OK);
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs on every path, including the returns above, closing the response and
                // aborting the request.
                if (res != null)
                {
                    res.Close();
                    res = null;
                }
                if (req != null)
                {
                    req.Abort();
                    req = null;
                }
            }
        }

        private bool UrlExistsUsingSockets(string url)
        {
            if (url.StartsWith("http://"))
                url = url.Remove(0,"http://".Length);

            
            try
            {
                System.Net.Dns.GetHostEntry(url);
                return true;
            }
            catch (SocketException ex)
            {
                Trace.Write(ex.Message);
                return false;
            }
        }
    }
}
