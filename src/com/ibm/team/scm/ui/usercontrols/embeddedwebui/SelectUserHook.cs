/*
 * Exposes a "selectUser" scripting operation through which embedded web script asks the desktop
 * client to pick one contributor. invokeOperation queues the work on the given dispatcher and
 * returns null at once. The queued delegate shows a modal contributor selection dialog against the
 * input's repository. It then passes the mediator's callback either a JSON object with name, item
 * id and user id, or null when nothing was chosen, under the caller's request id and callback
 * method.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.foundation.json;
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.embeddedwebui;
using ContributorSelectionDialog = com.ibm.team.process.ui.dialogs.ContributorSelectionDialog;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.usercontrols.embeddedwebui
{
    internal class SelectUserHook : ScriptingHook
    {
        public const String SELECT_USER = "selectUser";

        private EmbeddedScriptingMediator mediator;

        public SelectUserHook(EmbeddedScriptingMediator mediator, ScriptingMediatorInput input)
            : base(input)
        {
            Name = SELECT_USER;
            this.mediator = mediator;
        }

        public override JSONObject invokeOperation(string requestId, object operationArgs, string callbackMethod, Dispatcher dispatcher)
        {
            // The dialog runs on the dispatcher's thread, and because BeginInvoke is asynchronous
            // the caller always receives null; the real answer arrives only through the callback.
            dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() => {
                    var contributorObj = new JSONObject();
                    ContributorWorkingCopy contributor = this.getContributor();

                    if (contributor != null)
                    {
                        contributorObj["name"] = contributor.Name;
                        contributorObj["itemId"] = contributor.ItemId;
                        contributorObj["userId"] = contributor.UserId;
                    }
                    mediator.invokeCallback(requestId, callbackMethod, contributor != null ? contributorObj : null);
                }));
            return null;
        }

        private ContributorWorkingCopy getContributor()
        {
            var contributorDialog = new ContributorSelectionDialog(null, Input.Repository, false,
                SCMUILibraryResources.SelectUsers, SCMUILibraryResources.SelectUsersForSearch, "");
            WPFUtil.ShowModalDialog(contributorDialog);
            var gotResult = contributorDialog.DialogResult;
            // DialogResult is a nullable bool, so only an explicit true counts as confirmation; a
            // cancelled dialog, or one closed without a result, yields null.
            if (gotResult != null && gotResult.Value == true)
            {
                return contributorDialog.GetSingleSelectedContributor();
            }
            else
            {
                return null;
            }
        }
    }
}
