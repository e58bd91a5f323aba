/*
 * Decides how a link should be opened. CheckUrlContentType sorts a URL into a numeric code, first
 * by its text and then by the Content-Type of an HTTP response, and calls AdobeReaderIsInstall
 * when that type is a PDF. GetUrlInsideIframe finds the href of the focused link inside nested
 * frames. When the frames can't be read it returns the Url_Error_Code sentinel, which
 * CheckUrlContentType maps to 3 without making a request. The private methods walk nested frame
 * collections depth-first.
 */
using System;
using System.Windows.Forms;

namespace talsaVia
{
    class ApplicatinInstallCheck
    {
        private const string Url_Error_Code = "UrlErrorCode201311040120";
        /// <summary>
        /// 判断本机是否安装有Adobe Reader
        /// </summary>
        /// <returns></returns>
        public static bool AdobeReaderIsInstall()
        {
            // Looks under HKLM\Software\Adobe first and falls back to HKLM\Software\Policies\Adobe
            // only when that key is missing. If Software\Adobe exists without an Acrobat Reader
            // subkey, the policies branch is never tried.
            Microsoft.Win32.RegistryKey adobeKey = Microsoft.Win32.Registry
                .LocalMachine.OpenSubKey(@"Software\Adobe");
            if (adobeKey == null)
            {
                Microsoft.Win32.RegistryKey policiesKey = Microsoft.Win32.Registry
                    .LocalMachine.OpenSubKey(@"Software\Policies");
                if (policiesKey == null)
                {
                    return false;
                }
                else
                {
                    adobeKey = policiesKey.OpenSubKey("Adobe");
                    policiesKey.Close();
                }
            }
            if (adobeKey != null)
            {
                Microsoft.Win32.RegistryKey readerKey = adobeKey.OpenSubKey("Acrobat Reader");
                adobeKey.Close();
                if (readerKey != null)
                {
                    readerKey.Close();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns 4 for script links, "#" and the empty string. Returns 3 for text and
        /// non-application types, a blank Content-Type, a PDF when Reader is found, the sentinel,
        /// and a URL that fails outside HTTP. Returns 2 for other application types or a PDF
        /// without Reader, 1 when the request got no response, and 0 after an HTTP failure has been
        /// shown.
        /// </summary>
        public static int CheckUrlContentType(string url)
        {
            // These checks run before the try, so url must not be null. A whitespace-only url
            // passes them, fails in new Uri and lands in the general catch.
            if (url.ToLower().StartsWith("javascript:") || url.Trim().Equals("#") || url.ToLower().StartsWith("javascript:void(0)"))
            {
                return 4;
            }
            if (url == string.Empty)
            {
                return 4;
            }
            if (url.Trim().Equals(Url_Error_Code))
            {
                return 3;
            }
            System.Net.HttpWebRequest request = null;
            System.Net.HttpWebResponse response = null;
            try
            {
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
                // With autoCheck off the request ignores any proxy and connects directly; with it
                // on, it uses the system proxy settings.
                if (!Convert.ToBoolean(publicDataArea.baseConfig.autoCheck))
                {
                    request.Proxy = null;
                }
                else
                {
                    request.Proxy = System.Net.WebRequest.GetSystemWebProxy();
                }
                request.Timeout = Convert.ToInt32(publicDataArea.baseConfig.tThresholds);
                // GetResponse throws WebException for error statuses such as 404 as well as for
                // timeouts and connection failures, so all of these end in the message box and
                // code 0.
                response = (System.Net.HttpWebResponse)request.GetResponse();
                if (request.HaveResponse)
                {
                    // Example: "application/pdf" gives 3 with Reader installed and 2 without,
                    // "application/zip" gives 2, and "image/png" and "text/html; charset=utf-8"
                    // give 3.
                    string type = response.ContentType.ToLower();
                    request.Abort();
                    if (string.IsNullOrWhiteSpace(type))
                    {
                        return 3;
                    }
                    if (!type.StartsWith("text/"))
                    {
                        if (type.StartsWith("application/"))
                        {
                            if (type.IndexOf("pdf") >= 0)
                            {
                                if (!AdobeReaderIsInstall())
                                {
                                    return 2;
                                }
                                return 3;
                            }
                            return 2;
                        }
                        return 3;
                    }
                    return 3;
                }
                else
                {
                    return 1;
                }
            }
            catch (System.Net.WebException ex)
            {
                request.Abort();
                System.Windows.Forms.MessageBox.Show(ex.Message, "出错啦",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return 0;
            }
            catch (Exception)
            {
                // A link that can't be requested over HTTP (mail, file or ftp address, malformed
                // href) is left to the browser, like a page whose frames can't be read.
                return 3;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
            }
        }
        /// <summary>
        /// If the focused frame's active element is an anchor, its href is returned; if it is a
        /// frame or iframe, the search repeats on the window of the document holding it. An empty
        /// string means no frames, no focused frame, or some other focused element, and any
        /// exception gives the sentinel.
        /// </summary>
        public static string GetUrlInsideIframe(HtmlWindow window)
        {
            string frames_url = string.Empty;
            try
            {
                if (window.Frames.Count > 0)
                {
                    // Only the first focused frame with an anchor or frame active decides the
                    // result; a focused frame with another element active lets the loop go on.
                    foreach (HtmlWindow frame in window.Frames)
                    {
                        if (frame.Document.Focused)
                        {
                            if (frame.Document.ActiveElement.TagName.ToUpper().Equals("A"))
                            {
                                frames_url = frame.Document.ActiveElement.GetAttribute("href");
                                return frames_url;
                            }
                            else if (frame.Document.ActiveElement.TagName.ToUpper().Equals("IFRAME") || frame.Document.ActiveElement.TagName.ToUpper().Equals("FRAME"))
                            {
                                return GetUrlInsideIframe(frame.Document.ActiveElement.Document.Window);
                            }
                        }
                    }
                    return frames_url;
                }
                else
                {
                    return frames_url;
                }
            }
            catch (Exception)
            {
                return Url_Error_Code;
            }
        }
        /// <summary> 【遍历页面中的所有iframe】
        /// </summary>
        private void GetFrame(HtmlWindowCollection hwc)
        {
            // Depth-first walk over every nested frame collection; a null collection ends that
            // branch.
            if (hwc == null)
            {
                return;
            }
            else
            {
                foreach (HtmlWindow frame in hwc)
                {
                    if (frame.Frames.Count > 0)
                    {
                        GetFrame(frame.Frames);
                    }
                }
            }
        }

        /// <summary>
        /// Searches frames depth-first for the element with that id. The break ends only the loop
        /// at the level where the element was found, so calling levels go on to their remaining
        /// sibling frames.
        /// </summary>
        private void FillFrame(HtmlWindowCollection hwc)
        {
            if (hwc == null)
            {
                return;
            }
            else
            {
                foreach (HtmlWindow frame in hwc)
                {
                    HtmlElement countLabel = frame.Document.GetElementById("mDisplayCiteList_ctl00_mResultCountLabel");
                    if (countLabel != null)
                    {
                        // "Documents" is removed before "Document", so "12 Documents" becomes "12"
                        // rather than "12 s".
                        countLabel.InnerText.Replace("Documents", "").Replace("Document", "").Trim();
                        break;
                    }
                    if (frame.Frames.Count > 0)
                    {
                        FillFrame(frame.Frames);
                    }
                }
            }
        }
    }
}
