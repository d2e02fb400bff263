/*
 * Exposes build UI strings as static read-only properties, so callers can name a message without
 * reaching into the resource class. All but one getter forwards to a BuildUIResources entry;
 * GenericErrorExecutingOperation reads a message from the foundation CommonMessages class instead.
 * Nothing is cached or formatted here, so each access returns whatever the resource class supplies
 * at that moment. Several actions come as a plain string plus a _Menu variant, and the
 * workspace-not-found text is split into separate parts for the message, message id, user action
 * and explanation.
 */
using com.ibm.team.build.resources;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Has no fields, so every property is a pass-through with no side effects of its own.
    /// </summary>
    public class BuildUIResourceUtil
    {
        public static string TagBuildResult_Menu
        {
            get { return BuildUIResources.TagBuildResult_Menu; }
        }
        /// <summary>
        /// The property name differs from its source: it returns the resource named
        /// TaggingbuildresultMsg.
        /// </summary>
        public static string TagBuildResultMsg
        {
            get { return BuildUIResources.TaggingbuildresultMsg; }
        }
        public static string TaggingBuild
        {
            get { return BuildUIResources.TaggingBuild; }
        }
        public static string ErrorTaggingBuildResult
        {
            get { return BuildUIResources.ErrorTaggingBuildResult; }
        }
        /// <summary>
        /// Returns the DeleteResult_Menu resource, not one named DeleteBuildResult_Menu.
        /// </summary>
        public static string DeleteBuildResult_Menu
        {
            get { return BuildUIResources.DeleteResult_Menu; }
        }

        public static string DeleteBuildResultTitle
        {
            get { return BuildUIResources.DeleteBuildResultTitle; }
        }
        public static string DeletingBuildResultMsg
        {
            get { return BuildUIResources.DeletingBuildResultMsg; }
        }
        public static string ErrorDeletingBuildResult
        {
            get { return BuildUIResources.ErrorDeletingBuildResult; }
        }

        /// <summary>
        /// Unlike every other getter here, this reads from CommonMessages rather than
        /// BuildUIResources, so editing the build resources will not change this text.
        /// </summary>
        public static string GenericErrorExecutingOperation
        {
            get
            {
                return foundation.ui.util.CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE;
            }
        }

        /// <summary>
        /// Returns the resource named ConfirmDelete under a build-specific property name.
        /// </summary>
        public static string ConfirmDeleteBuildResult
        {
            get { return BuildUIResources.ConfirmDelete; }
        }

        #region Operation Labels
        /// <summary>
        /// Groups the operation strings: error texts, labels, messages and confirmations, with each
        /// _Menu variant kept next to its plain form.
        /// </summary>
        public static string ErrorCancelBuild
        {
            get { return BuildUIResources.ErrorCancelBuild; }
        }
        public static string ErrorAbandonBuild
        {
            get { return BuildUIResources.ErrorAbandonBuild; }
        }

        /// <summary>
        /// Each compare action has a plain getter followed by its _Menu counterpart, which reads
        /// the matching _Menu resource.
        /// </summary>
        public static string CompareWithLatestInStream
        {
            get { return BuildUIResources.CompareWithLatestInStream; }
        }
        public static string CompareWithLatestInStream_Menu
        {
            get { return BuildUIResources.CompareWithLatestInStream_Menu; }
        }
        public static string CompareWithSnapshot
        {
            get { return BuildUIResources.CompareWithSnapshot; }
        }
        public static string CompareWithSnapshot_Menu
        {
            get { return BuildUIResources.CompareWithSnapshot_Menu; }
        }
        /// <summary>
        /// Reads ErrorShowingBuildChanges; the property name leaves out the word Build.
        /// </summary>
        public static string ErrorShowingChanges
        {
            get { return BuildUIResources.ErrorShowingBuildChanges; }
        }
        public static string ErrorCreatingStream
        {
            get { return BuildUIResources.ErrorCreatingStream; }
        }
        public static string ErrorCreatingWorkspace
        {
            get { return BuildUIResources.ErrorCreatingWorkspace; }
        }

        public static string RequestingBuildFor
        {
            get { return BuildUIResources.RequestingBuildFor; }
        }

        public static string ErrorRequestingBuild
        {
            get { return BuildUIResources.ErrorRequestingBuild; }
        }

        public static string ShowChangesForBuild
        {
            get { return BuildUIResources.ShowChangesForBuild; }
        }
        public static string ShowChangesForBuild_Menu
        {
            get { return BuildUIResources.ShowChangesForBuild_Menu; }
        }
        public static string NewStreamFromBuild
        {
            get { return BuildUIResources.NewStreamFromBuild; }
        }
        public static string NewStreamFromBuild_Menu
        {
            get { return BuildUIResources.NewStreamFromBuild_Menu; }
        }
        /// <summary>
        /// The property names read NewWorksapceFromBuild and NewWorksapceFromBuild_Menu, while the
        /// resources behind them are NewWorkspaceFromBuild and NewWorkspaceFromBuild_Menu; callers
        /// bind to the property names as written.
        /// </summary>
        public static string NewWorksapceFromBuild
        {
            get { return BuildUIResources.NewWorkspaceFromBuild; }
        }
        public static string NewWorksapceFromBuild_Menu
        {
            get { return BuildUIResources.NewWorkspaceFromBuild_Menu; }
        }
        public static string CompareWithWorkspaceOrStream
        {
            get { return BuildUIResources.CompareWithWorkspaceOrStream; }
        }
        public static string CompareWithWorkspaceOrStream_Menu
        {
            get { return BuildUIResources.CompareWithWorkspaceOrStream_Menu; }
        }

        /// <summary>
        /// Abandon has plain, _Menu and message getters, but cancel has no plain label getter here,
        /// only _Menu, message, confirm and error texts.
        /// </summary>
        public static string AbandonBuild
        {
            get { return BuildUIResources.AbandonBuild; }
        }
        public static string AbandonBuild_Menu
        {
            get { return BuildUIResources.AbandonBuild_Menu; }
        }
        public static string AbandonBuildMsg
        {
            get { return BuildUIResources.AbandonBuildMsg; }
        }
        public static string CancelBuild_Menu
        {
            get { return BuildUIResources.CancelBuild_Menu; }
        }
        public static string CancelBuildMsg
        {
            get { return BuildUIResources.CancelBuildMsg; }
        }
        /// <summary>
        /// AbandonBuildMsg, AbandonBuildMsg1 and AbandonBuildMsg2 are three distinct resources,
        /// each read by its own getter, so they can hold different texts.
        /// </summary>
        public static string AbandonBuildMsg1
        {
            get { return BuildUIResources.AbandonBuildMsg1; }
        }
        public static string AbandonBuildMsg2
        {
            get { return BuildUIResources.AbandonBuildMsg2; }
        }

        public static string ConfirmActionTitle
        {
            get { return BuildUIResources.ConfirmActionTitle; }
        }

        public static string CancelBuildConfirm
        {
            get { return BuildUIResources.CancelBuildConfirm; }
        }
        public static string FetchingBuildData
        {
            get { return BuildUIResources.FetchingBuildData; }
        }
        public static string CompareBuilds
        {
            get { return BuildUIResources.CompareBuilds; }
        }
        public static string CompareBuilds_Menu
        {
            get { return BuildUIResources.CompareBuilds_Menu; }
        }
        public static string ErrorCompareBuilds
        {
            get { return BuildUIResources.ErrorCompareBuilds; }
        }
        public static string RequestBuild
        {
            get { return BuildUIResources.RequestBuild; }
        }
        public static string RequestBuild_Menu
        {
            get { return BuildUIResources.RequestBuild_Menu; }
        }
        public static string RequestBuildTitle
        {
            get { return BuildUIResources.RequestBuildTitle; }
        }
        public static string FetchingBuildDef
        {
            get { return BuildUIResources.FetchingBuildDef; }
        }
        /// <summary>
        /// Open workspace and open snapshot each have a plain and a _Menu getter, plus their own
        /// error and not-attached texts further down.
        /// </summary>
        public static string OpenRepoWorkspace
        {
            get { return BuildUIResources.OpenRepoWorkspace; }
        }
        public static string OpenRepoWorkspace_Menu
        {
            get
            {
                return BuildUIResources.OpenRepoWorkspace_Menu;
            }
        }
        public static string OpenBuildSnapshot
        {
            get { return BuildUIResources.OpenBuildSnapshot; }
        }
        public static string OpenBuildSnapshot_Menu
        {
            get
            {
                return BuildUIResources.OpenBuildSnapshot_Menu;
            }
        }
        public static string ErrorOpeningWorkspace
        {
            get
            {
                return BuildUIResources.ErrorOpeningWorkspace;
            }
        }
        public static string WorkspaceNotFound
        {
            get
            {
                return BuildUIResources.WorkspaceNotFound;
            }
        }
        /// <summary>
        /// The workspace-not-found text is spread over four resources, the main text, a message id,
        /// a user action and an explanation, each with its own getter.
        /// </summary>
        public static string WorkspaceNotFound_MessageId
        {
            get
            {
                return BuildUIResources.WorkspaceNotFound_MessageId;
            }
        }
        public static string WorkspaceNotFound_UserAction
        {
            get
            {
                return BuildUIResources.WorkspaceNotFound_UserAction;
            }
        }
        public static string WorkspaceNotFound_UserExplanation
        {
            get
            {
                return BuildUIResources.WorkspaceNotFound_UserExplanation;
            }
        }
        /// <summary>
        /// Returns NoWorkspaceAttached; only the property name uses the NoWorksapce spelling.
        /// </summary>
        public static string NoWorksapceAttached
        {
            get
            {
                return BuildUIResources.NoWorkspaceAttached;
            }
        }
        public static string ErrorOpeningSnapshot
        {
            get
            {
                return BuildUIResources.ErrorOpeningSnapshot;
            }
        }
        public static string NoSnapshotAttached { get { return BuildUIResources.NoSnapshotAttached; } }

        /// <summary>
        /// These one-line getters keep the upper-case names of the resources they read.
        /// </summary>
        public static string ENGINES_NOT_PROCESSING { get { return BuildUIResources.ENGINES_NOT_PROCESSING; } }
        public static string REQUEST_ALREADY_IN_QUEUE { get { return BuildUIResources.REQUEST_ALREADY_IN_QUEUE; } }
        public static string BUILD_ALREADY_IN_PROGRESS { get { return BuildUIResources.BUILD_ALREADY_IN_PROGRESS; } }
        public static string NO_SUPPORTING_ENGINES { get { return BuildUIResources.NO_SUPPORTING_ENGINES; } }
        public static string NO_ENGINES_SUPPORT_REQUESTS { get { return BuildUIResources.NO_ENGINES_SUPPORT_REQUESTS; } }

        /// <summary>
        /// Each of these one-line getters reads the resource of the same name.
        /// </summary>
        public static string CannotCompareBuildsNoWorkspace { get { return BuildUIResources.CannotCompareBuildsNoWorkspace; } }
        public static string CannotCreateNewStreamFromBuild { get { return BuildUIResources.CannotCreateNewStreamFromBuild; } }
        public static string CannotCreateNewWorkspaceFromBuild { get { return BuildUIResources.CannotCreateNewWorkspaceFromBuild; } }
        #endregion

        /// <summary>
        /// Sits outside the Operation Labels region and reads the Unlabeled resource.
        /// </summary>
        public static string Unlabeled { get { return BuildUIResources.Unlabeled; } }
    }
}
