namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Where the host application is installed; the host sets one in ClientEnvironment.
    /// </summary>
    public interface IApplicationInstallRegistry
    {
        string ThirdPartyFolderPath { get; }

        string InstallBinPath { get; }

        string InstallPath { get; }

        string JREBinPath { get; }

        string HelpPath { get; }
    }
}
