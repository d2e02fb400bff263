using com.ibm.team.filesystem.client.rest.parameters;
using System.Xml.Serialization;
using Eclipse = com.ibm.team.filesystem.client.internal_.eclipse;


namespace com.ibm.team.filesystem.client
{
    public interface IScmPreferences
    {
        bool ShouldEnableSandboxListening();
        bool AllowPinningOfHistoryView();
    }
}
