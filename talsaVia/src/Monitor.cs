/*
 * Watches a WebBrowser's HTML document for edits. MonitorTextChangedAlways obtains the document's
 * IMarkupContainer2 and registers this object as its change sink. MSHTML then calls Notify on each
 * change, and Notify raises HtmlEditorEvent. StopMonitorTextChanged unregisters using the cookie
 * saved at registration.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using mshtml;


namespace talsaVia
{
    class Monitor : IHTMLChangeSink
    {
        public event Action HtmlEditorEvent;

        //fields

        private uint cookie;
        private IMarkupContainer2 markupContainer;

        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Guid IMarkupContainer2GUID = typeof(IMarkupContainer2).GUID;

        //constructor

        public Monitor(System.Windows.Forms.WebBrowser webControl)
        {
            webBrowser = webControl;
        }

        //methods

        private IMarkupContainer2 GetMarkupContainer()
        {
            object htmlDocument = webBrowser.Document.DomDocument;
            // Queries the document's IUnknown for IMarkupContainer2 directly. Both raw pointers
            // are released afterwards because GetIUnknownForObject and QueryInterface each add a
            // reference.
            IntPtr docPtr = Marshal.GetIUnknownForObject(htmlDocument);
            IntPtr outPtr = IntPtr.Zero;
            Marshal.QueryInterface(docPtr, ref IMarkupContainer2GUID, out outPtr);
            IMarkupContainer2 markupContainer2 = (IMarkupContainer2)Marshal.GetUniqueObjectForIUnknown(outPtr);
            Marshal.Release(docPtr);
            Marshal.Release(outPtr);
            return markupContainer2;
        }

        private IMarkupContainer2 GetMarkupContainer2()
        {
            return (IMarkupContainer2)webBrowser.Document.DomDocument;
        }

        public void MonitorTextChangedAlways()
        {
            markupContainer = GetMarkupContainer();
            markupContainer.RegisterForDirtyRange(this, out cookie);
        }

        public void StopMonitorTextChanged()
        {
            // Does nothing if monitoring was never started; otherwise it unregisters with the
            // cookie from RegisterForDirtyRange.
            if (markupContainer != null)
                markupContainer.UnRegisterForDirtyRange(cookie);
        }

        public void Notify()
        {
            if (HtmlEditorEvent != null)
            {
                HtmlEditorEvent();
            }
        }
    }
}
