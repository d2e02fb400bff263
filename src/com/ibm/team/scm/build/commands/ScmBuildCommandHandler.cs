/*
 * Binds build-result commands to WPF handlers that turn a selected build into source-control
 * views: change-set comparisons, new repository workspaces or streams, and the build's workspace
 * or snapshot. Every command follows one pattern. A Create...CommandBinding factory pairs a
 * CanExecute check with an Executed handler, and the Executed handler repeats the check before
 * handing the build to an OperationRunner with a progress dialog. A worker then refetches the
 * build record and its snapshot from the repository, and a completion handler reports a cancel, an
 * exception or a null result, or else opens the view. The comparison workers all build their input
 * through GetCEConfig, and their completion handlers show it through ChangeSetView; no instance
 * state is kept.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.ui;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newstream;
using com.ibm.team.filesystem.changeset.ui;
using ChangeSetExplorer = com.ibm.team.filesystem.changeset.ui.ChangeSetExplorerView;

namespace com.ibm.team.scm.build.commands
{
    /// <summary>
    /// Holds only static members. Each #region owns one command: its binding factory, its enable
    /// test, its launcher, a worker that receives an IProgressMonitor, and a completion callback
    /// whose parameters carry the argument, the worker's result, a cancel flag and any exception.
    /// </summary>
    public class ScmBuildCommandHandler
    {
        #region Show Changes for Build

        /// <summary>
        /// The returned binding routes ScmBuildCommands.ShowChangesForBuild to the Executed and
        /// CanExecute handlers below; whoever registers it decides where the command is available.
        /// </summary>
        public static CommandBinding CreateShowChangesCommandBinding()
        {
            return new CommandBinding(ScmBuildCommands.ShowChangesForBuild,
                                      CmdExecuted_ShowChangesForBuild,
                                      CmdCanExecute_ShowChangesForBuild);
        }

        /// <summary>
        /// Enables Show Changes only for a completed build result that names a previous build to
        /// compare against. Unlike most other commands here, it does not exclude personal builds. A
        /// parameter of another type, including an array of wrappers, makes the as-cast yield null
        /// and leaves the command disabled.
        /// </summary>
        private static void CmdCanExecute_ShowChangesForBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            e.CanExecute = (wrapper != null) &&
                           BuildResultWrapper.IsCompleted(wrapper) &&
                           (wrapper.PreviousBuild != null);
        }

        /// <summary>
        /// Handler for the ShowChangesForBuild Command
        /// </summary>
        private static void CmdExecuted_ShowChangesForBuild(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is cast again here, because Executed receives its own event arguments
            // and can be raised without a preceding CanExecute query.
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            // Repeats the CanExecute test so that an unfit parameter starts no work. This is the
            // only launcher that leaves e.Handled untouched.
            if ((wrapper == null) ||
                !BuildResultWrapper.IsCompleted(wrapper) ||
                (wrapper.PreviousBuild == null))
            {
                return;
            }

            // The progress dialog has no owner window (null) and is titled with the command name.
            // The worker builds the comparison input, and the completion callback reports the
            // outcome or opens the explorer.
            new OperationRunner<BuildResultWrapper, ChangeSetConfigInput>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.ShowChangesForBuild))
            .Run(
                new OperationRunner<BuildResultWrapper, ChangeSetConfigInput>.RunWithProgress(WorkerRunShowChanges),
                wrapper,
                new OperationRunner<BuildResultWrapper, ChangeSetConfigInput>.RunCompleted(WorkerCompletedShowChanges)
                );
        }

        /// <summary>
        /// Builds a baseline-to-baseline comparison between this build's snapshot and the previous
        /// build's snapshot. It returns null, which the completion handler turns into an error
        /// dialog, when the records, the previous contributions ID or either snapshot cannot be
        /// obtained.
        /// </summary>
        private static ChangeSetConfigInput WorkerRunShowChanges(BuildResultWrapper argument,
                                                                 IProgressMonitor monitor)
        {
            try
            {
                // A null argument skips all work and falls through to the final return null. The
                // finally block then calls Done on the monitor as passed in, because BeginWork
                // never ran.
                if (argument != null)
                {
                    // The total of 160 units is used up as 10 for the connection, 50 for the build
                    // records and 50 for each of the two snapshots, so a full run reaches exactly
                    // 160.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 160);

                    // Get repo connection
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                        GetTeamRepository(argument.RepositoryURL);
                    monitor.Worked(10);

                    // Get snapshot wrappers
                    List<BuildResultWrapper> results = BuildClient.GetBuildResults(repo,
                                                                 argument.BuildDefinitonItemId,
                                                                 new string[] { argument.ItemId, argument.PreviousBuild },
                                                                 null);
                    // The previous build's record was fetched in the same query just above,
                    // together with this build's, under this build's definition.
                    monitor.Worked(50);

                    // Exactly two records must come back, one per requested ID. A missing record,
                    // or an extra one, abandons the comparison with null.
                    if ((results == null) || (2 != results.Count))
                    {
                        return null;
                    }

                    // Index 0 is treated as the current build and index 1 as the previous build,
                    // matching the order of the requested IDs. The fresh current record replaces
                    // the argument, and it is given the previous build's contributions ID so the
                    // second snapshot can be loaded below.
                    argument = results[0];
                    argument.PreviousBuildResultContributionsItemId = results[1].BuildResultContributionsItemId;

                    // Without the previous build's contributions ID there is no second snapshot to
                    // load, so no comparison is possible.
                    if (string.IsNullOrEmpty(argument.PreviousBuildResultContributionsItemId))
                    {
                        return null;
                    }

                    // Get build snapshot data
                    BuildSnapshotWrapper snapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo,
                                                                                                argument.BuildResultContributionsItemId);
                    // The current build's snapshot is loaded first; a null here stops the work
                    // before the second snapshot request is made.
                    monitor.Worked(50);

                    if (snapshot == null)
                    {
                        return null;
                    }

                    // The previous build's snapshot is loaded through the contributions ID copied
                    // from results[1].
                    BuildSnapshotWrapper previousSnapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo,
                                                                                                        argument.PreviousBuildResultContributionsItemId);
                    monitor.Worked(50);

                    if (previousSnapshot == null)
                    {
                        return null;
                    }

                    // Context A is this build's snapshot and context B the previous build's
                    // snapshot, both typed as baselinesets, with this snapshot as ContextID. Null
                    // labels become the unlabeled text through ExtractSnapshotName. When both
                    // snapshots share an owning workspace, GetCEConfig also sets that workspace as
                    // the stream context.
                    return GetCEConfig(argument.RepositoryURL,
                        snapshot.ItemId,
                        "baselineset",
                        ExtractSnapshotName(snapshot.Label),
                        ExtractSnapshotName(previousSnapshot.Label),
                        new ParmsContext { itemId = snapshot.ItemId, repositoryUrl = snapshot.RepositoryURL, type = "baselineset" },
                        new ParmsContext { itemId = previousSnapshot.ItemId, repositoryUrl = previousSnapshot.RepositoryURL, type = "baselineset" },
                        snapshot.OwningWorkspaceItemId,
                        previousSnapshot.OwningWorkspaceItemId);
                }
                // Reached only when the argument is null.
                return null;

            }
            finally
            {
                // Runs on every exit, including the early null returns and thrown exceptions, so
                // the monitor is always closed.
                monitor.Done();
            }

        }

        /// <summary>
        /// Handles the outcome in a fixed order: a cancel ends silently, and an exception goes to
        /// ExceptionHandler under the Show Changes title. A null result shows the
        /// ErrorShowingChanges error, and anything else opens the change set explorer.
        /// </summary>
        private static void WorkerCompletedShowChanges(BuildResultWrapper argument,
                                                       ChangeSetConfigInput result,
                                                       bool isCanceled,
                                                       Exception exception)
        {
            try
            {
                // A cancel is checked before the exception, so a cancelled run never shows an
                // error even if an exception also came back.
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.ShowChangesForBuild, BuildUIResourceUtil.ErrorShowingChanges, exception);
                    return;
                }
                // A null result covers every early return in the worker: missing records, a
                // missing previous contributions ID or a missing snapshot. All of these share one
                // generic error message.
                if (result == null)
                {
                    MessageDetails details = new MessageDetails(BuildUIResourceUtil.ErrorShowingChanges);
                    MessageDialog.Error(null, BuildUIResourceUtil.ShowChangesForBuild, details);
                    return;
                }

                // ChangeSetView looks the explorer up through the global service on each access.
                // If the lookup yields null, this call throws and the catch below reports the
                // failure.
                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                // Failures while showing the view are reported with the same title and message as
                // worker exceptions.
                ExceptionHandler.Handle(BuildUIResourceUtil.ShowChangesForBuild, BuildUIResourceUtil.ErrorShowingChanges, e);
            }
        }

        #endregion

        //
        // New Repo Workspace from Build Command
        //
        #region New Repo Workspace

        public static CommandBinding CreateNewWorkspaceCommandBinding()
        {
            // Binds NewWorksapceFromBuild. Its worker is shared with the new-stream command, but
            // its completion handler opens the repository workspace wizard.
            return new CommandBinding(ScmBuildCommands.NewWorksapceFromBuild,
                                      CmdExecuted_NewWorksapceFromBuild,
                                      CmdCanExecute_NewWorksapceFromBuild);
        }

        /// <summary>
        /// Enables the command only for a completed build result that is not a personal build.
        /// </summary>
        private static void CmdCanExecute_NewWorksapceFromBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            // Each of the three conditions disables the command on its own. For example, a
            // completed personal build fails the PersonalBuild test.
            if ((wrapper == null) ||
                wrapper.PersonalBuild ||
                !BuildResultWrapper.IsCompleted(wrapper))
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        private static void CmdExecuted_NewWorksapceFromBuild(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

                // Repeats the CanExecute conditions so a direct invocation with an unfit parameter
                // does nothing.
                if ((wrapper == null) ||
                    wrapper.PersonalBuild ||
                    !BuildResultWrapper.IsCompleted(wrapper))
                {
                    return;
                }

                // The worker is shared with the new-stream command.
                new OperationRunner<BuildResultWrapper, BaselineSet>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.NewWorksapceFromBuild))
                .Run(
                    new OperationRunner<BuildResultWrapper, BaselineSet>.RunWithProgress(WorkerRunGetBuildSnapshot),
                    wrapper,
                    new OperationRunner<BuildResultWrapper, BaselineSet>.RunCompleted(WorkerCompletedCreateNewWorksapce)
                    );
            }
            finally
            {
                // Marks the routed command handled on every path, including the early return for
                // an unfit parameter and any exception thrown while starting the runner.
                e.Handled = true;
            }

        }

        /// <summary>
        /// Completion for the new-workspace command. A null result means that no baseline set
        /// matching the build snapshot was found, and it is shown as a warning rather than an
        /// error.
        /// </summary>
        private static void WorkerCompletedCreateNewWorksapce(BuildResultWrapper argument,
                                                              BaselineSet result,
                                                              bool isCanceled,
                                                              Exception exception)
        {
            try
            {
                // A cancelled run exits before the exception and result checks.
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.NewWorksapceFromBuild, BuildUIResourceUtil.ErrorCreatingWorkspace, exception);
                    return;
                }
                // The worker returns null when a record or snapshot is missing or when no baseline
                // set matches, and each of these ends here with the
                // CannotCreateNewWorkspaceFromBuild warning.
                if (result == null)
                {
                    MessageDialog.Warn(null,
                                       BuildUIResourceUtil.NewWorksapceFromBuild,
                                       BuildUIResourceUtil.CannotCreateNewWorkspaceFromBuild);
                    return;
                }

                // run the new repo workspace wizard
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                                                    GetTeamRepository(argument.RepositoryURL);

                // The connection is looked up again from the original argument's repository URL
                // and passed to the wizard with the found baseline set, so the wizard starts from
                // the build's snapshot. The wizard has no owner window (null).
                WizardController wizard = new NewRepositoryWorkspaceWizardController(null, repo, result);
                wizard.Show();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.NewWorksapceFromBuild, BuildUIResourceUtil.ErrorCreatingWorkspace, e);
            }
        }

        #endregion

        //
        // New Stream from Build Command
        //
        #region New Stream from Build

        public static CommandBinding CreateNewStreamCommandBinding()
        {
            // Binds CreateNewStream to the new-stream handlers. The CanExecute rule is the same as
            // for the new-workspace command.
            return new CommandBinding(ScmBuildCommands.CreateNewStream,
                                      CmdExecuted_NewStreamFromBuild,
                                      CmdCanExecute_NewStreamFromBuild);
        }

        /// <summary>
        /// Enables the command only for a completed, non-personal build result, the same test as
        /// for a new repository workspace.
        /// </summary>
        private static void CmdCanExecute_NewStreamFromBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            if ((wrapper == null) ||
                wrapper.PersonalBuild ||
                !BuildResultWrapper.IsCompleted(wrapper))
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        private static void CmdExecuted_NewStreamFromBuild(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

                // The CanExecute conditions are repeated because Executed may be raised without
                // them being checked.
                if ((wrapper == null) ||
                    wrapper.PersonalBuild ||
                    !BuildResultWrapper.IsCompleted(wrapper))
                {
                    return;
                }

                // Uses the same worker as the new-workspace command, so both commands resolve the
                // build to an identical BaselineSet and differ only in the completion callback.
                new OperationRunner<BuildResultWrapper, BaselineSet>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.NewStreamFromBuild))
                .Run(
                    new OperationRunner<BuildResultWrapper, BaselineSet>.RunWithProgress(WorkerRunGetBuildSnapshot),
                    wrapper,
                    new OperationRunner<BuildResultWrapper, BaselineSet>.RunCompleted(WorkerCompletedCreateNewStream)
                    );
            }
            finally
            {
                // Handled is set in finally, so even an unfit parameter consumes the command.
                e.Handled = true;
            }

        }

        /// <summary>
        /// Finds the BaselineSet whose ItemId equals the build snapshot's ItemId among the baseline
        /// sets of the snapshot's owning workspace. It returns null when the record, the snapshot,
        /// the snapshot's ItemId or its owning workspace ID is missing, or when no set matches.
        /// </summary>
        private static BaselineSet WorkerRunGetBuildSnapshot(BuildResultWrapper resultWrapper,
                                             IProgressMonitor monitor)
        {
            try
            {
                // The units are 10 for the connection, 50 for the record, 50 for the snapshot and
                // a 30-unit sub-monitor handed to the baseline query.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 160);

                // Get repo connection
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                                                    GetTeamRepository(resultWrapper.RepositoryURL);
                monitor.Worked(10);

                // Get snapshot wrappers
                List<BuildResultWrapper> results = BuildClient.GetBuildResults(repo,
                                                                               resultWrapper.BuildDefinitonItemId,
                                                                               new string[] { resultWrapper.ItemId },
                                                                               null);
                monitor.Worked(50);

                // Exactly one record is requested, and anything other than exactly one coming back
                // ends the work with null.
                if ((results == null) || (1 != results.Count))
                {
                    return null;
                }

                // The fresh record replaces the local parameter, so the snapshot is read through
                // its current contributions ID.
                resultWrapper = results[0];

                // Get build snapshot data and corresponding baseline set
                BuildSnapshotWrapper snapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo,
                    resultWrapper.BuildResultContributionsItemId);
                monitor.Worked(50);

                // Both IDs are required: ItemId for matching the baseline set and
                // OwningWorkspaceItemId for the baseline query.
                if ((snapshot == null)
                    || (snapshot.ItemId == null)
                    || (snapshot.OwningWorkspaceItemId == null))
                {
                    return null;
                }

                // look for the baseline set of the owning repo workspace that matches the build snapshot
                IList<BaselineSet> baselineSets = ScmClient.DefaultInstance.
                                                                GetBaselines(repo, snapshot.
                                                                             OwningWorkspaceItemId,
                                                                             new SubProgressMonitor(monitor, 30));
                // A linear search that returns the first set whose ItemId equals the snapshot's
                // ItemId. The comparison runs as snapshot.ItemId.Equals(...), which the check
                // above guarantees is non-null.
                foreach (BaselineSet set in baselineSets)
                {
                    if (snapshot.ItemId.Equals(set.ItemId))
                    {
                        return set;
                    }
                }

                // Could not find a corresponding baseline
                return null;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The argument is typed as the base Wrapper and is not read. The stream wizard receives
        /// only the baseline set, with no repository connection.
        /// </summary>
        private static void WorkerCompletedCreateNewStream(Wrapper argument, BaselineSet result, bool isCanceled, Exception exception)
        {
            try
            {
                // A cancel ends quietly, an exception goes to ExceptionHandler with
                // ErrorCreatingStream, and a null result shows a warning.
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.NewStreamFromBuild, BuildUIResourceUtil.ErrorCreatingStream, exception);
                    return;
                }
                if (result == null)
                {
                    // Reached when the shared worker found no record, no snapshot or no baseline
                    // set matching the snapshot.
                    MessageDialog.Warn(null, BuildUIResourceUtil.NewStreamFromBuild, BuildUIResourceUtil.CannotCreateNewStreamFromBuild);
                    return;
                }

                //run the new stream wizard
                WizardController wizard = new NewStreamWizardController(null, result);
                // The wizard has no owner window and starts from the found baseline set.
                wizard.Show();
            }
            catch (Exception e)
            {
                // Errors thrown while building or showing the wizard are reported with the same
                // title and message as worker exceptions.
                ExceptionHandler.Handle(BuildUIResourceUtil.NewStreamFromBuild, BuildUIResourceUtil.ErrorCreatingStream, e);
            }
        }

        #endregion

        //
        // Compare Build with Repo Workspace or Stream Command
        //
        #region Compare Build with Repo Workspace or Stream

        public static CommandBinding CreateCompareWithWorkspaceOrStreamCommandBinding()
        {
            // Binds CompareWithWorkspaceOrStream. The user picks the target before any background
            // work starts.
            return new CommandBinding(ScmBuildCommands.CompareWithWorkspaceOrStream,
                                      CmdExecuted_CompareWithWorksapceOrStream,
                                      CmdCanExecute_CompareWithWorksapceOrStream);
        }

        /// <summary>
        /// Enables the command only for a completed, non-personal build result.
        /// </summary>
        private static void CmdCanExecute_CompareWithWorksapceOrStream(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            if ((wrapper == null) || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        private static void CmdExecuted_CompareWithWorksapceOrStream(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

                // The conditions are rechecked before any dialog is shown, so an unfit parameter
                // never reaches the selection prompt.
                if ((wrapper == null) || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
                {
                    return;
                }

                // Let the user select a workspace or stream for the repository
                // that contains this build.
                BasicWorkspaceDetails workspaceDetails = Util.GetSelectedWorkspaceOrStream(wrapper, false);

                // When no workspace or stream comes back from the selection, the command ends
                // without starting the runner.
                if (workspaceDetails == null)
                {
                    return;
                }

                // Create parameters to pass to worker function.
                object[] arguments = { wrapper, workspaceDetails };

                // The build and the selected workspace travel together as a two-entry object[].
                // The worker unpacks them by position: index 0 is the build and index 1 the
                // workspace details.
                new OperationRunner<object[], ChangeSetConfigInput>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.CompareWithWorkspaceOrStream))
                .Run(
                    new OperationRunner<object[], ChangeSetConfigInput>.RunWithProgress(WorkerRunCompareWithWorksapce),
                    arguments,
                    new OperationRunner<object[], ChangeSetConfigInput>.RunCompleted(WorkerCompletedCompareWithWorksapce)
                    );
            }
            finally
            {
                // Marks the command handled even when the selection is dismissed.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Compares the build's snapshot (context A, a baselineset) with the selected workspace or
        /// stream (context B, a workspace). It returns null when the build record or snapshot
        /// cannot be loaded, or when the workspace entry fails its cast.
        /// </summary>
        private static ChangeSetConfigInput WorkerRunCompareWithWorksapce(object[] argument,
                                                         IProgressMonitor monitor)
        {
            try
            {
                // Get the arguments
                BuildResultWrapper resultWrapper = argument[0] as BuildResultWrapper;
                // An as-cast yields null for an entry of the wrong type. A null workspace entry
                // skips the comparison block below and ends with null.
                BasicWorkspaceDetails workspaceDetails = argument[1] as BasicWorkspaceDetails;

                // The units are 10 for the connection, 50 for the record and 50 for the snapshot,
                // which adds up to the 110 total.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 110);

                // Get repo connection
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                                                    GetTeamRepository(resultWrapper.RepositoryURL);
                monitor.Worked(10);

                if (resultWrapper != null)
                {
                    // Get snapshot wrappers
                    List<BuildResultWrapper> results = BuildClient.GetBuildResults(repo,
                                                                                   resultWrapper.BuildDefinitonItemId,
                                                                                   new string[] { resultWrapper.ItemId },
                                                                                   null);
                    monitor.Worked(50);

                    // The single requested record must come back alone. Otherwise null is
                    // returned, after which the completion handler shows ErrorCompareBuilds.
                    if ((results == null) || (1 != results.Count))
                    {
                        return null;
                    }

                    // The fresh record replaces the local reference, so the snapshot is read
                    // through its current contributions ID.
                    resultWrapper = results[0];
                }

                if ((resultWrapper != null) && (workspaceDetails != null))
                {
                    // Get build snapshot data
                    BuildSnapshotWrapper snapshot = BuildClient.DefaultInstance.
                                                                GetBuildSnapshotWrapper(repo, resultWrapper.BuildResultContributionsItemId);
                    monitor.Worked(50);

                    // A build without a loadable snapshot has nothing to compare.
                    if (snapshot == null)
                    {
                        return null;
                    }

                    // The left group is named by the snapshot label and the right group by the
                    // workspace's Name. The container IDs are the snapshot's owning workspace and
                    // the selected workspace, so when the snapshot was taken in the chosen
                    // workspace, that workspace also becomes the stream context.
                    return GetCEConfig(resultWrapper.RepositoryURL,
                        snapshot.ItemId,
                        "baselineset",
                        ExtractSnapshotName(snapshot.Label),
                        workspaceDetails.Name,
                        new ParmsContext { itemId = snapshot.ItemId, repositoryUrl = resultWrapper.RepositoryURL, type = "baselineset" },
                        new ParmsContext { itemId = workspaceDetails.ItemId, repositoryUrl = workspaceDetails.repositoryUrl, type = "workspace" },
                        snapshot.OwningWorkspaceItemId,
                        workspaceDetails.ItemId);
                }
                // Reached when the build or the workspace entry is null after the casts.
                return null;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for the workspace comparison: a cancel ends quietly, an exception is handled
        /// under the CompareWithWorkspaceOrStream title, and a null result shows
        /// ErrorCompareBuilds.
        /// </summary>
        private static void WorkerCompletedCompareWithWorksapce(object[] argument,
                                                                ChangeSetConfigInput result,
                                                                bool isCanceled,
                                                                Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithWorkspaceOrStream, BuildUIResourceUtil.ErrorCompareBuilds, exception);
                    return;
                }
                if (result == null)
                {
                    MessageDetails details = new MessageDetails(BuildUIResourceUtil.ErrorCompareBuilds);
                    MessageDialog.Error(null, BuildUIResourceUtil.CompareWithWorkspaceOrStream, details);
                    return;
                }

                // Opens the change set explorer with the comparison input. If the view lookup
                // returns null, the resulting exception is reported by the catch.
                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithWorkspaceOrStream, BuildUIResourceUtil.ErrorCompareBuilds, e);
            }
        }

        #endregion

        //
        // Compare Build with Snapshot Command
        //
        #region Compare Build with Snapshot

        public static CommandBinding CreateCompareWithSnapshotCommandBinding()
        {
            // Binds CompareWithSnapshot. The user picks the snapshot before any background work
            // starts.
            return new CommandBinding(ScmBuildCommands.CompareWithSnapshot,
                                      CmdExecuted_CompareWithSnapshot,
                                      CmdCanExecute_CompareWithSnapshot);
        }

        /// <summary>
        /// Enables the command only for a completed, non-personal build result.
        /// </summary>
        private static void CmdCanExecute_CompareWithSnapshot(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            if ((wrapper == null) || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        private static void CmdExecuted_CompareWithSnapshot(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

                // Repeats the CanExecute conditions for a direct invocation.
                if ((wrapper == null) || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
                {
                    return;
                }

                // Let the user select a snapshot (probably inside a workspace or stream for the repository
                // that contains this build.)
                SnapshotWrapper snapshot = Util.GetSelectedSnapshot(wrapper);

                // When the selection returns no snapshot, the command ends without starting work.
                if (snapshot == null)
                {
                    return;
                }

                // Create parameters to pass to worker function.
                object[] arguments = { wrapper, snapshot };

                // Packs the build at index 0 and the chosen snapshot at index 1.
                // WorkerRunCompareWithSnapshot reads them back in that order.
                new OperationRunner<object[], ChangeSetConfigInput>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.CompareWithSnapshot))
                .Run(
                    new OperationRunner<object[], ChangeSetConfigInput>.RunWithProgress(WorkerRunCompareWithSnapshot),
                    arguments,
                    new OperationRunner<object[], ChangeSetConfigInput>.RunCompleted(WorkerCompletedCompareWithSnapshot)
                    );
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Follows the same flow as the workspace comparison. Context B is the chosen snapshot,
        /// typed as a baselineset with its own repository URL, and its WorkspaceID is the second
        /// container ID.
        /// </summary>
        private static ChangeSetConfigInput WorkerRunCompareWithSnapshot(object[] argument,
                                                       IProgressMonitor monitor)
        {
            try
            {
                // Get the arguments
                BuildResultWrapper resultWrapper = argument[0] as BuildResultWrapper;
                SnapshotWrapper snapshot = argument[1] as SnapshotWrapper;

                // The units are 10 for the connection, 50 for the record and 50 for the build
                // snapshot, out of 110.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 110);

                // Get repo connection
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                                                    GetTeamRepository(resultWrapper.RepositoryURL);
                monitor.Worked(10);

                if (resultWrapper != null)
                {
                    // Get snapshot wrappers
                    List<BuildResultWrapper> results = BuildClient.GetBuildResults(repo,
                                                                                   resultWrapper.BuildDefinitonItemId,
                                                                                   new string[] { resultWrapper.ItemId },
                                                                                   null);
                    monitor.Worked(50);

                    // Anything other than exactly one returned record ends the work with null.
                    if ((results == null) || (1 != results.Count))
                    {
                        return null;
                    }

                    resultWrapper = results[0];
                }

                // A snapshot entry that failed its cast skips the comparison and returns null.
                if ((resultWrapper != null) && (snapshot != null))
                {
                    // Get build snapshot data
                    BuildSnapshotWrapper snapshotWrapper = BuildClient.DefaultInstance.
                                                                                GetBuildSnapshotWrapper(repo, resultWrapper.
                                                                                                        BuildResultContributionsItemId);
                    monitor.Worked(50);

                    if (snapshotWrapper == null)
                    {
                        return null;
                    }

                    // Context A is the build's snapshot and context B the chosen snapshot. When
                    // both belong to the same workspace, for example two snapshots of one stream,
                    // that workspace becomes the stream context.
                    return GetCEConfig(resultWrapper.RepositoryURL,
                        snapshotWrapper.ItemId,
                        "baselineset",
                        ExtractSnapshotName(snapshotWrapper.Label),
                        snapshot.Name,
                        new ParmsContext { itemId = snapshotWrapper.ItemId, repositoryUrl = resultWrapper.RepositoryURL, type = "baselineset" },
                        new ParmsContext { itemId = snapshot.ItemId, repositoryUrl = snapshot.RepositoryURL, type = "baselineset" },
                        snapshotWrapper.OwningWorkspaceItemId,
                        snapshot.WorkspaceID);
                }
                // Reached when the build or the snapshot entry is null.
                return null;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for the snapshot comparison. It differs from the workspace comparison only in
        /// the dialog title.
        /// </summary>
        private static void WorkerCompletedCompareWithSnapshot(object[] argument,
                                                               ChangeSetConfigInput result,
                                                               bool isCanceled,
                                                               Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithSnapshot, BuildUIResourceUtil.ErrorCompareBuilds, exception);
                    return;
                }
                if (result == null)
                {
                    MessageDetails details = new MessageDetails(BuildUIResourceUtil.ErrorCompareBuilds);
                    MessageDialog.Error(null, BuildUIResourceUtil.CompareWithSnapshot, details);
                    return;
                }

                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithSnapshot, BuildUIResourceUtil.ErrorCompareBuilds, e);
            }
        }

        #endregion

        //
        // Compare Build Command
        //
        #region Compare Build

        public static CommandBinding CreateCompareBuildResultCommandBinding()
        {
            // Binds CompareBuilds, whose parameter is an array of build results rather than a
            // single wrapper.
            return new CommandBinding(ScmBuildCommands.CompareBuilds,
                                      CmdExecuted_CompareBuilds,
                                      CmdCanExecute_CompareBuilds);
        }

        /// <summary>
        /// Expects a BuildResultWrapper[] of exactly two entries, both non-null, non-personal and
        /// completed. A single wrapper, or an array of one or three entries, disables the command.
        /// </summary>
        private static void CmdCanExecute_CompareBuilds(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper[] wrapper = e.Parameter as BuildResultWrapper[];

            // The length is checked before either index is read, so a one-entry array is rejected
            // without an index error.
            if ((wrapper == null) ||
                (2 != wrapper.Length) ||
                (wrapper[0] == null) ||
                (wrapper[1] == null) ||
                wrapper[0].PersonalBuild ||
                wrapper[1].PersonalBuild ||
                !BuildResultWrapper.IsCompleted(wrapper[0]) ||
                !BuildResultWrapper.IsCompleted(wrapper[1]))
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        private static void CmdExecuted_CompareBuilds(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                BuildResultWrapper[] wrappers = e.Parameter as BuildResultWrapper[];

                // The same eight conditions as in CanExecute, in the same order, guard the
                // indexing below.
                if ((wrappers == null) ||
                    (2 != wrappers.Length) ||
                    (wrappers[0] == null) ||
                    (wrappers[1] == null) ||
                    wrappers[0].PersonalBuild ||
                    wrappers[1].PersonalBuild ||
                    !BuildResultWrapper.IsCompleted(wrappers[0]) ||
                    !BuildResultWrapper.IsCompleted(wrappers[1]))
                {
                    return;
                }

                // The array itself is the worker's argument. The worker writes fresh records back
                // into it.
                new OperationRunner<BuildResultWrapper[], ChangeSetConfigInput>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.CompareBuilds))
                .Run(
                    new OperationRunner<BuildResultWrapper[], ChangeSetConfigInput>.RunWithProgress(WorkerRunCompareBuilds),
                    wrappers,
                    new OperationRunner<BuildResultWrapper[], ChangeSetConfigInput>.RunCompleted(WorkerCompletedCompareBuilds)
                    );
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Compares the snapshots of two builds. Both records are queried under the first build's
        /// definition. The second snapshot is read through a connection for the second build's
        /// repository URL, while the comparison's main repository URL is the first build's.
        /// </summary>
        private static ChangeSetConfigInput WorkerRunCompareBuilds(BuildResultWrapper[] argument,
                                                  IProgressMonitor monitor)
        {
            try
            {
                // The units are 10 for the first connection, 50 for the first snapshot, 10 for the
                // second connection and 50 for the second snapshot, which totals 120; the records
                // query itself reports no progress.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 120);

                // Get repo connection
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                                                    GetTeamRepository(argument[0].RepositoryURL);
                monitor.Worked(10);

                // Get snapshot wrappers
                List<BuildResultWrapper> results = BuildClient.GetBuildResults(repo,
                                                                               argument[0].BuildDefinitonItemId,
                                                                               new string[] { argument[0].ItemId, argument[1].ItemId },
                                                                               null);
                // Both requested records must return. A build outside the first build's definition
                // would not come back, and the comparison would end with null.
                if ((results == null) || (2 != results.Count))
                {
                    return null;
                }

                // The fresh records overwrite both entries of the argument array in request order,
                // so later reads use their current contributions IDs.
                argument[0] = results[0];
                argument[1] = results[1];

                // Get build snapshot data
                BuildSnapshotWrapper snapshot1 = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo,
                                                                                                     argument[0].BuildResultContributionsItemId);
                monitor.Worked(50);

                // repo is reassigned so that the second snapshot is read from the repository that
                // holds the second build.
                repo = TeamPlatform.GetTeamRepositoryClient().
                                                    GetTeamRepository(argument[1].RepositoryURL);
                monitor.Worked(10);

                BuildSnapshotWrapper snapshot2 = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo,
                                                                                                     argument[1].BuildResultContributionsItemId);
                monitor.Worked(50);

                // Both snapshots are fetched before this check, so a missing first snapshot is
                // only noticed after the second request.
                if ((snapshot1 == null) || (snapshot2 == null))
                {
                    return null;
                }

                // Context A is the first build's snapshot and context B the second's. Each is tied
                // to its own build's repository URL, so two builds in different repositories keep
                // separate contexts.
                return GetCEConfig(argument[0].RepositoryURL,
                    snapshot1.ItemId,
                    "baselineset",
                    ExtractSnapshotName(snapshot1.Label),
                    ExtractSnapshotName(snapshot2.Label),
                    new ParmsContext { itemId = snapshot1.ItemId, repositoryUrl = argument[0].RepositoryURL, type = "baselineset" },
                    new ParmsContext { itemId = snapshot2.ItemId, repositoryUrl = argument[1].RepositoryURL, type = "baselineset" },
                    snapshot1.OwningWorkspaceItemId,
                    snapshot2.OwningWorkspaceItemId);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for the build comparison, handled in the same order as the other comparison
        /// commands.
        /// </summary>
        private static void WorkerCompletedCompareBuilds(BuildResultWrapper[] argument,
                                                         ChangeSetConfigInput result,
                                                         bool isCanceled,
                                                         Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.CompareBuilds, BuildUIResourceUtil.ErrorCompareBuilds, exception);
                    return;
                }
                if (result == null)
                {
                    MessageDetails details = new MessageDetails(BuildUIResourceUtil.ErrorCompareBuilds);
                    MessageDialog.Error(null, BuildUIResourceUtil.CompareBuilds, details);
                    return;
                }

                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CompareBuilds, BuildUIResourceUtil.ErrorCompareBuilds, e);
            }
        }

        #endregion

        // Builds the change set explorer input that compares the two given contexts.
        private static ChangeSetConfigInput GetCEConfig(string repoURL,
                                                        string contextID,
                                                        string contextIdType,
                                                        string workspaceNameA,
                                                        string workspaceNameB,
                                                        ParmsContext contextA,
                                                        ParmsContext contextB,
                                                        string owningRepoObjA,
                                                        string owningRepoObjB)
        {

            // Every comparison uses CompareBaselines mode, with no preset change set or component
            // IDs and IsInComing false. workspaceNameA and workspaceNameB are display names for
            // the two sides, taken by callers from snapshot labels or from workspace, stream or
            // snapshot names.
            ChangeSetConfigInput inConfig = new ChangeSetConfigInput
            {
                ChangeSetIDs = null,
                ComponentID = null,
                IsInComing = false,
                Mode = ChangeSetConfigInput.OpenMode.CompareBaselines,
                RepositoryURL = repoURL,
                ContextID = contextID,
                ContextIDType = contextIdType,
                OnlyInGroupNameA = workspaceNameA,
                OnlyInGroupNameB = workspaceNameB,
                ContextA= contextA,
                ContextB= contextB
            };

            // WorkspaceStreamContextID is set only when both owning objects are non-empty and
            // equal. For example, "W1" and "W1" set it to "W1", while "W1" and "W2", or a null on
            // either side, leave it unset.
            if (!string.IsNullOrEmpty(owningRepoObjA) &&
                     !string.IsNullOrEmpty(owningRepoObjB) &&
                     owningRepoObjA.Equals(owningRepoObjB))
            {
                inConfig.WorkspaceStreamContextID = owningRepoObjA;
            }

            // The container IDs are assigned in every case, so a null owner is passed through
            // unchanged.
            inConfig.ComponentContainerItemIdA = owningRepoObjA;
            inConfig.ComponentContainerItemIdB = owningRepoObjB;

            return inConfig;
        }

        /// <summary>
        /// Resolves the change set explorer afresh on each access instead of caching it, so every
        /// completion handler sees the current view.
        /// </summary>
        private static ChangeSetExplorer ChangeSetView
        {
            get
            {
                // The result is null when the global service is not registered or is not an
                // SccProviderService.
                SccProviderService service = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SccProviderService)) as SccProviderService;
                if (service != null)
                {
                    return service.GetChangeSetExplorerView();
                }
                return null;
            }
        }

        /// <summary>
        /// Ensures that even if a snapshot and/or workspace are unlabeled,
        /// the Change Set editor will get a meaningful string value to associate
        /// with the label. Such a string value is required to ensure the correct operation
        /// of the Change Set editor.
        /// </summary>
        /// <param name="label"></param>
        /// <returns>extracted label or, the unlabeled text if the provided string is null</returns>
        private static string ExtractSnapshotName(string label)
        {
            // Only null is replaced. Any non-null label is returned exactly as given.
            string snapshotName = label;

            if (label == null)
            {
                snapshotName = BuildUIResourceUtil.Unlabeled;
            }

            return snapshotName;
        }

        #region Compare Build with Latest in Stream

        public static CommandBinding CreateCompareWithLatestInStreamCommandBinding()
        {
            // Binds CompareWithLatestInStream. The stream to compare against is found by the
            // worker, not chosen by the user.
            return new CommandBinding(ScmBuildCommands.CompareWithLatestInStream,
                                      CmdExecuted_CompareWithLatestInStream,
                                      CmdCanExecute_CompareWithLatestInStream);
        }

        /// <summary>
        /// Enables the command only for a completed, non-personal build result.
        /// </summary>
        private static void CmdCanExecute_CompareWithLatestInStream(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            if ((wrapper == null) || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        private static void CmdExecuted_CompareWithLatestInStream(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

                // Repeats the CanExecute conditions so a direct invocation with an unfit parameter
                // does nothing.
                if ((wrapper == null) || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
                {
                    return;
                }

                // Get streams and flows until an input stream is found.
                new OperationRunner<BuildResultWrapper, ChangeSetConfigInput>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.CompareWithLatestInStream))
               .Run(
                    new OperationRunner<BuildResultWrapper, ChangeSetConfigInput>.RunWithProgress(WorkerRunBuildStream),
                    wrapper,
                    new OperationRunner<BuildResultWrapper, ChangeSetConfigInput>.RunCompleted(WorkerCompletedCompareWithStream)
                    );
            }
            finally
            {
                // Marks the command handled on every path out of the launcher.
                e.Handled = true;
            }

        }

        /// <summary>
        /// Compares a stream or workspace with the build's snapshot. It reads the details of the
        /// snapshot's owning workspace. If that workspace is itself a stream, the comparison uses
        /// it directly; otherwise it uses the target of the workspace's current incoming flow.
        /// Context A is that target, typed as a workspace, and context B is the build snapshot,
        /// typed as a baselineset.
        /// </summary>
        private static ChangeSetConfigInput WorkerRunBuildStream(BuildResultWrapper resultWrapper,
                                                                                            IProgressMonitor monitor)
        {
            try
            {
                // A null argument skips the whole lookup and returns null. Done still runs on the
                // monitor as passed in.
                if (resultWrapper != null)
                {
                    // The units are 10 for the connection, 50 for the record, 50 for the snapshot,
                    // a 22-unit sub-monitor for the owning workspace's details, and 20 more for
                    // each current incoming flow that is looked up.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 160);

                    // Get repo connection
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                                                        GetTeamRepository(resultWrapper.RepositoryURL);
                    monitor.Worked(10);

                    // Get snapshot wrappers
                    List<BuildResultWrapper> results = BuildClient.GetBuildResults(repo,
                                                                                   resultWrapper.BuildDefinitonItemId,
                                                                                   new string[] { resultWrapper.ItemId },
                                                                                   null);
                    monitor.Worked(50);

                    // Exactly one record must come back, or the work ends with null.
                    if ((results == null) || (1 != results.Count))
                    {
                        return null;
                    }

                    resultWrapper = results[0];

                    // Get build snapshot data
                    BuildSnapshotWrapper snapshot = BuildClient.DefaultInstance.
                                                                GetBuildSnapshotWrapper(repo, resultWrapper.BuildResultContributionsItemId);
                    monitor.Worked(50);

                    // The snapshot's ItemId becomes context B, and its owning workspace is the
                    // starting point for finding the stream.
                    if ((snapshot == null) || (snapshot.ItemId == null) || (snapshot.OwningWorkspaceItemId == null))
                    {
                        return null;
                    }

                    // Do we have a valid workspace? Get this workspace's flows/streams
                    WorkspaceDetailsDTO workspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(resultWrapper.RepositoryURL, snapshot.OwningWorkspaceItemId, false, true, new SubProgressMonitor(monitor, 22));

                    // A workspace with no flow entries yields null even when it is itself a
                    // stream, because this test runs before the stream check.
                    if (workspaceDetails == null || workspaceDetails.FlowEntries == null || workspaceDetails.FlowEntries.Length == 0)
                    {
                        return null;
                    }

                    //Get the input stream first if avaialble else check through the flows from the workspace to get the next input stream
                    string currentIncomingFlowEntry = null;
                    string streamName = null;

                    // A stream owner is its own comparison target and is named by its own name, so
                    // no further lookup is needed.
                    if (true == workspaceDetails.Stream)
                    {
                        currentIncomingFlowEntry = workspaceDetails.ItemId;
                        streamName = workspaceDetails.Name;
                    }
                    else
                    {
                        // Every flow entry is visited without stopping at the first match. If
                        // several entries are marked as the current incoming flow, the last one
                        // wins, and each match costs its own details lookup.
                        foreach (WorkspaceFlowEntryDTO entry in workspaceDetails.FlowEntries)
                        {
                            if (entry.CurrentIncomingFlow == true)
                            {
                                currentIncomingFlowEntry = entry.WorkspaceItemId;
                                // streamName is reset to empty before the lookup. If the details
                                // come back null, the whole comparison is abandoned instead of
                                // trying another entry.
                                streamName = string.Empty;
                                // Unlike the first details call, which passes the repository URL
                                // string, this one passes the connection.
                                WorkspaceDetailsDTO componentWorkspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repo, currentIncomingFlowEntry, false, false, new SubProgressMonitor(monitor, 20));
                                if (null != componentWorkspaceDetails)
                                {
                                    streamName = componentWorkspaceDetails.Name;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                    }

                    //if no valid stream is found then return
                    if (currentIncomingFlowEntry == null || streamName == null)
                    {
                        return null;
                    }

                    // The stream's ID serves as ContextID and as container A, and the snapshot's
                    // owning workspace serves as container B. The stream context is therefore set
                    // only when the build snapshot's owner is that same stream.
                    return GetCEConfig(resultWrapper.RepositoryURL,
                                           currentIncomingFlowEntry,
                                           "workspace",
                                           streamName,
                                           ExtractSnapshotName(snapshot.Label),
                                           new ParmsContext { itemId = currentIncomingFlowEntry, repositoryUrl = resultWrapper.RepositoryURL, type = "workspace" },
                                           new ParmsContext { itemId = snapshot.ItemId, repositoryUrl = resultWrapper.RepositoryURL, type = "baselineset" },
                                           currentIncomingFlowEntry,
                                           snapshot.OwningWorkspaceItemId);
                }
                return null;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for the latest-in-stream comparison. Here a null result shows a warning that
        /// no workspace was found, where the other comparisons show an error.
        /// </summary>
        private static void WorkerCompletedCompareWithStream(BuildResultWrapper argument, ChangeSetConfigInput result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithLatestInStream, BuildUIResourceUtil.ErrorCompareBuilds, exception);
                    return;
                }
                // A null result covers every early return of WorkerRunBuildStream, including a
                // workspace without flows and one with no current incoming flow.
                if (result == null)
                {
                    MessageDialog.Warn(null,
                                       BuildUIResourceUtil.CompareWithLatestInStream,
                                       BuildUIResourceUtil.CannotCompareBuildsNoWorkspace);
                    return;
                }

                // Opens the explorer with the stream on the A side and the build snapshot on the B
                // side.
                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithLatestInStream, BuildUIResourceUtil.ErrorCompareBuilds, e);
            }
        }

        #endregion




        //
        // Open Build Repo Workspace
        //
        #region Open Build Repo Workspace

        public static CommandBinding CreateOpenRepoWorkspaceCommandBinding()
        {
            // Binds OpenRepoWorkspace. It has the loosest enable rule of all the commands.
            return new CommandBinding(ScmBuildCommands.OpenRepoWorkspace,
                                      CmdExecuted_OpenRepoWorkspace,
                                      CmdCanExecute_OpenRepoWorkspace);
        }

        /// <summary>
        /// Enables the command for any build result wrapper, with no completed or personal-build
        /// test.
        /// </summary>
        private static void CmdCanExecute_OpenRepoWorkspace(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            e.CanExecute = (wrapper != null);
        }

        private static void CmdExecuted_OpenRepoWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

                // Only a parameter of the wrong type stops the command here.
                if (wrapper == null)
                {
                    return;
                }

                // The worker resolves the build's workspace, and the completion callback opens it
                // through the standard workspace command.
                new OperationRunner<BuildResultWrapper, WorkspaceWrapper>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.OpenRepoWorkspace))
                .Run(
                    new OperationRunner<BuildResultWrapper, WorkspaceWrapper>.RunWithProgress(WorkerGetRepoWorksapce),
                    wrapper,
                    new OperationRunner<BuildResultWrapper, WorkspaceWrapper>.RunCompleted(WorkerCompletedOpenRepoWorkspaceWorksapce)
                    );
            }
            finally
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Resolves the build's own repository workspace. It reads the refreshed record, asks
        /// BuildClient for the workspace ID from the build's contributions item, loads that
        /// workspace and wraps it. It returns null when the record or the workspace is missing.
        /// </summary>
        private static WorkspaceWrapper WorkerGetRepoWorksapce(BuildResultWrapper resultWrapper,
                                                   IProgressMonitor monitor)
        {
            try
            {
                // The units are 10 for the connection, 50 for the record, a 25-unit sub-monitor
                // for the workspace fetch and a further 25 once the fetch returns.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 100);

                // Get repo connection
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                                                    GetTeamRepository(resultWrapper.RepositoryURL);
                monitor.Worked(10);

                // Get build record
                List<BuildResultWrapper> results = BuildClient.GetBuildResults(repo,
                                                                               resultWrapper.BuildDefinitonItemId,
                                                                               new string[] { resultWrapper.ItemId },
                                                                               null);
                monitor.Worked(50);

                // Exactly one record must come back, or null is returned and the completion
                // handler reports that no workspace is attached.
                if ((results == null) || (1 != results.Count))
                {
                    return null;
                }

                resultWrapper = results[0];

                // The fresh record is checked because the query result list may hold a null entry.
                if (resultWrapper != null)
                {
                    // Get build workspace data
                    string itemId = BuildClient.DefaultInstance.
                                           GetBuildWorkspace(repo, resultWrapper.BuildResultContributionsItemId);

                    // Get the wrapper for the build workspace
                    WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(repo, itemId, new SubProgressMonitor(monitor, 25));
                    monitor.Worked(25);

                    // A null DTO ends with null, which the completion handler shows as the
                    // no-workspace message.
                    if (workspaceDTO != null)
                    {
                        // The wrapper takes its URI from the live connection rather than from the
                        // build record's URL. Its name, item and Stream flag come from the fetched
                        // workspace, and its ID from the build's contributions.
                        return new WorkspaceWrapper(repo.ConnectionInfo.RepositoryURI,
                                        itemId,
                                        workspaceDTO.Workspace.Name,
                                        workspaceDTO.Workspace,
                                        workspaceDTO,
                                        workspaceDTO.Workspace.Stream);
                    }
                }
                return null;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for opening the build workspace. A not-found error from the server gets its
        /// own dialog, other exceptions go to ExceptionHandler, and a null wrapper shows an
        /// information message.
        /// </summary>
        private static void WorkerCompletedOpenRepoWorkspaceWorksapce(BuildResultWrapper argument, WorkspaceWrapper workspaceWrapper, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }

                if (exception != null)
                {
                    // The remote exception type name is compared as a string. A
                    // TeamRepositoryException without a remote type falls through to the generic
                    // handler.
                    if ((exception is TeamRepositoryException) && ((exception as TeamRepositoryException).RemoteExceptionType != null) && (exception as TeamRepositoryException).RemoteExceptionType.Equals("com.ibm.team.repository.common.ItemNotFoundException"))
                    {
                        // The dialog carries a message, message ID, user action, explanation and
                        // the original exception, so the user sees why the workspace could not be
                        // opened.
                        MessageDetails details = new MessageDetails(
                             BuildUIResourceUtil.WorkspaceNotFound,
                             BuildUIResourceUtil.WorkspaceNotFound_MessageId,
                             BuildUIResourceUtil.WorkspaceNotFound_UserAction,
                             BuildUIResourceUtil.WorkspaceNotFound_UserExplanation,
                             exception);
                        MessageDialog.Error(BuildUIResourceUtil.OpenRepoWorkspace, details);
                    }
                    else
                    {
                        // Any other failure, including one that is not a TeamRepositoryException,
                        // is reported with ErrorOpeningWorkspace.
                        ExceptionHandler.Handle(BuildUIResourceUtil.OpenRepoWorkspace, BuildUIResourceUtil.ErrorOpeningWorkspace, exception);
                    }

                    return;
                }

                //if no valid workspace is found then return
                if (workspaceWrapper == null)
                {
                    // A missing record or missing workspace is reported as information, not as an
                    // error.
                    MessageDialog.Info(null, BuildUIResourceUtil.OpenRepoWorkspace, BuildUIResourceUtil.NoWorksapceAttached);
                    return;
                }

                //Invoke the respective command
                new OpenWorkspaceCommandHandler(workspaceWrapper, null).ExecuteCommandExplicitly(workspaceWrapper);
            }
            catch (Exception e)
            {
                // Exceptions thrown by the workspace command handler itself are reported with the
                // same title and message.
                ExceptionHandler.Handle(BuildUIResourceUtil.OpenRepoWorkspace, BuildUIResourceUtil.ErrorOpeningWorkspace, e);
            }
        }

        #endregion

        //
        // Open Build Repo Snapshot
        //
        #region Open Build Snapshot

        public static CommandBinding CreateOpenBuildSnapshotCommandBinding()
        {
            // Binds OpenBuildSnapshot, which opens the build's snapshot through the standard
            // snapshot command.
            return new CommandBinding(ScmBuildCommands.OpenBuildSnapshot,
                                      CmdExecuted_OpenBuildSnapshot,
                                      CmdCanExecute_OpenBuildSnapshot);
        }

        /// <summary>
        /// Enables the command for any non-personal build result, whether completed or not.
        /// </summary>
        private static void CmdCanExecute_OpenBuildSnapshot(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

            e.CanExecute = (wrapper != null) && !wrapper.PersonalBuild;
        }

        private static void CmdExecuted_OpenBuildSnapshot(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper wrapper = e.Parameter as BuildResultWrapper;

                // Repeats the CanExecute conditions; completion is not checked here either.
                if ((wrapper == null) || wrapper.PersonalBuild)
                {
                    return;
                }

                new OperationRunner<BuildResultWrapper, ScmSnapshot>(
                new ProgressMonitorDialog(null, BuildUIResourceUtil.OpenBuildSnapshot))
                .Run(
                    new OperationRunner<BuildResultWrapper, ScmSnapshot>.RunWithProgress(WorkerGetBuildSnapshot),
                    wrapper,
                    new OperationRunner<BuildResultWrapper, ScmSnapshot>.RunCompleted(WorkerCompletedOpenBuildSnapshot)
                    );
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Turns the build into its source-control snapshot. It refreshes the record, loads the
        /// build snapshot, and then fetches the ScmSnapshot whose ItemId matches the build
        /// snapshot's ItemId. It returns null when any step finds nothing.
        /// </summary>
        private static ScmSnapshot WorkerGetBuildSnapshot(BuildResultWrapper resultWrapper,
                                   IProgressMonitor monitor)
        {
            try
            {
                // The units are 10 for the connection, 30 for the record, 20 for the build
                // snapshot and a 30-unit sub-monitor for the snapshot fetch.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 100);

                // Get repo connection
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().
                                                    GetTeamRepository(resultWrapper.RepositoryURL);

                monitor.Worked(10);

                // Get build record
                List<BuildResultWrapper> results = BuildClient.GetBuildResults(repo,
                                                                               resultWrapper.BuildDefinitonItemId,
                                                                               new string[] { resultWrapper.ItemId },
                                                                               null);
                monitor.Worked(30);

                // Exactly one record must come back, or the work ends with null.
                if ((results == null) || (1 != results.Count))
                {
                    return null;
                }

                resultWrapper = results[0];

                if (resultWrapper != null)
                {
                    // Get build snapshot data
                    BuildSnapshotWrapper lastSnapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, resultWrapper.BuildResultContributionsItemId);
                    monitor.Worked(20);

                    // A null build snapshot skips the source-control fetch and falls through to
                    // the final return null.
                    if (lastSnapshot != null)
                    {
                        // Get the Scm snapshot from the build snapshot.
                        return ScmClient.DefaultInstance.GetSnapshot(repo, lastSnapshot.ItemId, new SubProgressMonitor(monitor, 30));
                    }
                }
                return null;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for opening the build's snapshot. It wraps the returned ScmSnapshot for the
        /// snapshot command, reading the repository URL from the argument passed to the runner.
        /// </summary>
        private static void WorkerCompletedOpenBuildSnapshot(BuildResultWrapper resultWrapper, ScmSnapshot result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }
                // A worker exception is handled with ErrorOpeningSnapshot and stops before any
                // wrapper is built.
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.OpenBuildSnapshot, BuildUIResourceUtil.ErrorOpeningSnapshot, exception);
                    return;
                }

                //Create the Workspace Wrapper required to create the Snapshot Wrapper
                WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(resultWrapper.RepositoryURL,
                                                                         result.Owner.ItemId,
                                                                         result.Name,
                                                                         null,
                                                                         null,
                                                                         false);

                //Invoke the respective command
                new OpenSnapshotCommandHandler(new SnapshotWrapper(resultWrapper.RepositoryURL, workspaceWrapper, result), null).
                                                    ExecuteCommandExplicitly(null);

            }
            catch (Exception e)
            {
                // Errors while building the wrappers or running the snapshot command are reported
                // with ErrorOpeningSnapshot.
                ExceptionHandler.Handle(BuildUIResourceUtil.OpenBuildSnapshot, BuildUIResourceUtil.ErrorOpeningSnapshot, e);
            }
        }

        /// <summary>
        /// Hands the given URI to the current web client UI provider, which opens it.
        /// </summary>
        private static void OpenBuildSnapshotWebUI(string snapshotURI)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(snapshotURI);
        }

        #endregion
    }
}
