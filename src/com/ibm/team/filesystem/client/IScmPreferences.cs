/*
 * Declares two parameterless preference queries, each answered with a boolean by whatever
 * implements it.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using System.Xml.Serialization;


namespace com.ibm.team.filesystem.client
{
    public interface IScmPreferences
    {
        bool ShouldEnableSandboxListening();
        bool AllowPinningOfHistoryView();
    }
}
