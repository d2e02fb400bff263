/*
 * Declares an empty class with no members; it uses none of the imported namespaces.
 */
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.utils
{
    public class AnalysisAndTestUtil
    {
    }
}
