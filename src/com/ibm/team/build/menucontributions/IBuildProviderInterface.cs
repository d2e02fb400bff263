using System.Windows;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.menucontributions
{
    /// <summary>
    /// What the request-build dialog asks of its host: the dialog itself, and a richer editor for
    /// property kinds the host can pick values for (e.g. a workspace).
    /// </summary>
    public interface IBuildProviderInterface
    {
        RequestBuild GetRequestBuild(DependencyObject parent, BuildDefinitionWrapper wrapper);

        bool IsProprtyRichEditable(string propertyType);

        void GetPropertyFromUser(DependencyObject parent, ITeamRepository repository, out string internalValue, out string displayValue);
    }
}
