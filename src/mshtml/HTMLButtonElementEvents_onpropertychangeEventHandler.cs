/*
 * Parameterless delegate type identified by TypeIdentifier as the MSHTML button property-change
 * event handler.
 */
using System.Runtime.InteropServices;

namespace mshtml
{
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLButtonElementEvents_onpropertychangeEventHandler")]
    public delegate void HTMLButtonElementEvents_onpropertychangeEventHandler();
}
