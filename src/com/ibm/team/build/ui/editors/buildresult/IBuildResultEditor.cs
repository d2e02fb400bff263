using System.Windows.Threading;
using com.ibm.team.build.data;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// What a build result editor offers the parts that add rows to its overview (they get it as
    /// the sender of BuildsEventMediator.RequestBuildContributionEvent): its UI dispatcher and a
    /// way to add a contribution row.
    /// </summary>
    public interface IBuildResultEditor
    {
        Dispatcher GetDispatcher();

        void AddBuildContributionViewObject(BuildContributionViewObject obj);
    }
}
