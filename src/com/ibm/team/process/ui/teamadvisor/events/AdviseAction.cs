using System;

namespace com.ibm.team.process.ui.teamadvisor.events
{
    /// <summary>
    /// An action offered on an advice: called with the repository URI and the advice's XML data.
    /// </summary>
    public delegate void AdviseAction(String repositoryURI, String xmlData);
}
