using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// The page's anchor (&lt;a&gt;) element, reached through IDispatch on the IHTMLAnchorElement
    /// interface; only its link target is read.
    /// </summary>
    [ComImport]
    [Guid("3050F1DA-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLAnchorElement
    {
        [DispId(0)]
        string href { get; set; }
    }
}
