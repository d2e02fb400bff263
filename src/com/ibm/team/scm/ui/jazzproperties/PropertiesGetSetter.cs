/*
 * Reads and writes file-system properties of a local resource through FilesystemClient, always
 * inside a blocking OperationRunner that shows a progress viewer on a dispatcher. Each Change and
 * Replace helper builds a ParmsResourcePropertyChange with one field set and passes it to
 * SetPropertiesWithProgress. That method submits the change; when the result reports an invalid
 * MIME type, it asks the user whether to continue or fail and resubmits with that answer. The
 * static fields carry the answer into later calls, so the same bad MIME type is not asked about
 * again. GetPropertiesWithProgress fetches ResourcePropertyData and reports failure through an out
 * flag instead of throwing.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.util;
using System;
using System.Diagnostics;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui;
using System.Windows.Threading;
using System.Threading;
using System.Drawing;
using com.ibm.team.scm;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.dilemma;
using System.Windows;
using com.ibm.team.filesystem.rest.client.resource;

namespace com.ibm.team.scm.ui.jazzproperties
{
    /// <summary>
    /// All members are static, so the remembered MIME decision is shared by every caller in the
    /// process.
    /// </summary>
    public class PropertiesGetSetter
    {
        //Remember the users decision concerning MimeType exceptions
        private static string previousInvalidMime = null;
        /// <summary>
        /// Set once the user has answered the invalid MIME dialog; while it is true, the stored
        /// decision is reused for the same MIME type.
        /// </summary>
        private static bool rememberMimePreference = false;
        /// <summary>
        /// Holds "continue" or "fail" and is passed to the dilemma as its general instruction.
        /// </summary>
        private static string previousDecision = null;

        /// <summary>
        /// Encoding is sent as a generic named property in propertyChanges, not through a dedicated
        /// field of the change parameters.
        /// </summary>
        private const string ENCODING_PROPERTY = "file.encoding";

        public static ResourcePropertyChangeResultDTO ChangeLineDelimiterWithProgress(ResourcePropertyData dto, string delimiter)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();
            change.lineDelimiter = delimiter;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.LINE_DELIMITER_PROGRESS);
        }

        public static ResourcePropertyChangeResultDTO ChangeMimeTypeWithProgress(ResourcePropertyData dto, string mimeType)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();
            change.mimeType = mimeType;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.MIME_TYPE_PROGRESS);
        }

        public static ResourcePropertyChangeResultDTO ChangeEncodingWithProgress(ResourcePropertyData dto, string encoding)
        {
            var encodingProperty = new ParmsProperty { propertyName = ENCODING_PROPERTY, propertyValue = encoding };
            var change = new ParmsResourcePropertyChange { propertyChanges = new ParmsProperty[] { encodingProperty } };
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.ENCODING_PROGRESS);
        }

        public static ResourcePropertyChangeResultDTO ChangeExecutablePropertyWithProgress(ResourcePropertyData dto, bool executable)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();
            change.executable = executable;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.EXECUTABLE_PROPERTY_PROGRESS);
        }

        public static ResourcePropertyChangeResultDTO ChangeSymlinkTypeWithProgress(ResourcePropertyData dto, string type)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();
            change.linkType = type;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.SYMLINK_TYPE_CHANGE_PROGRESS);
        }

        public static ResourcePropertyChangeResultDTO ReplaceUserPropertiesWithProgress(ResourcePropertyData dto, PropertyDictionary dictionary)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();

            //Create array of property changes for each key
            ParmsProperty[] properties = new ParmsProperty[dictionary.Count];
            // The array is sized from Count and filled in the dictionary's enumeration order; an
            // empty dictionary still sends an empty replacement array.
            int index = 0;
            foreach (string key in dictionary.Keys)
            {
                ParmsProperty property = new ParmsProperty();
                property.propertyName = key;
                property.propertyValue = dictionary[key];
                properties[index] = property;
                index++;
            }
            change.replacementProperties = properties;

            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.USER_PROPERTIES_PROGRESS);
        }

        /// <summary>
        /// Works like the dictionary overload but keeps the order of the given array.
        /// </summary>
        public static ResourcePropertyChangeResultDTO ReplaceUserPropertiesWithProgress(ResourcePropertyData dto, com.ibm.team.scm.Property[] userProperties)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();

            //Create array of property changes for each key
            ParmsProperty[] properties = new ParmsProperty[userProperties.Length];
            int index = 0;
            foreach (com.ibm.team.scm.Property property in userProperties)
            {
                ParmsProperty prop = new ParmsProperty();
                prop.propertyName = property.Key;
                prop.propertyValue = property.Value;
                properties[index] = prop;
                index++;
            }
            change.replacementProperties = properties;

            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.USER_PROPERTIES_PROGRESS);
        }

        public static ResourcePropertyChangeResultDTO SetPropertiesWithProgress(ResourcePropertyData dto, ParmsResourcePropertyChange change, string progressMessage)
        {
            // Dispatcher.CurrentDispatcher belongs to the calling thread, so progress and dialogs
            // appear on the thread this is called from.
            return SetPropertiesWithProgress(dto, change, progressMessage, Dispatcher.CurrentDispatcher);
        }

        private static ResourcePropertyChangeResultDTO SetPropertiesWithProgress(ResourcePropertyData dto, ParmsResourcePropertyChange change, string progressMessage, Dispatcher dispatcher)
        {
            ResourcePropertyChangeResultDTO resultDto = null;
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, CommonMessages.OPERATION_PROGRESS_MESSAGE);
            OperationRunner<object, ResourcePropertyChangeResultDTO> runner = new OperationRunner<object, ResourcePropertyChangeResultDTO>(viewer);
            // The method returns resultDto right after Run, which relies on this blocking mode
            // having let the completion delegate run first.
            runner.IsBlocking = true;

            if (!ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI())
            {
                // With a single-threaded UI provider, errors reach the completion delegate and are
                // rethrown to the caller instead of being shown in a dialog.
                runner.ThrowExceptions = true;
            }

            runner.Run(
                 delegate(object nullObject, IProgressMonitor monitor)
                 {
                     // All five work units are handed to the sub-monitor of the server call.
                     monitor = ProgressMonitorUtil.BeginWork(monitor, progressMessage, 5);
                     try
                     {
                         FilesystemClient client = FilesystemClient.DefaultInstance;

                         //Default. The user has not chose a preference for all future InvalidMimeTypeDilemmas.
                         InvalidMimeTypeDilemma mimeTypeDilemma = new InvalidMimeTypeDilemma();
                         // A remembered decision applies only when this request carries the same
                         // MIME type. Otherwise the memory is cleared and the dilemma keeps its
                         // default instruction, so the dialog can appear again.
                         if (rememberMimePreference)
                         {
                             if (!string.IsNullOrEmpty(previousInvalidMime) && previousInvalidMime.Equals(change.mimeType))
                             {
                                 mimeTypeDilemma.InvalidMimeDilemmaGeneralInstruction = previousDecision;
                             }
                             else
                             {
                                 rememberMimePreference = false;
                                 previousInvalidMime = null;
                                 previousDecision = "continue";
                             }
                         }

                         // The dilemma carries any remembered instruction to the client together
                         // with the change.
                         return client.SetResourceProperties(dto.SandboxPath, dto.LocalFullPath, change, mimeTypeDilemma, new SubProgressMonitor(monitor, 5));
                     }
                     finally
                     {
                         // Done runs even when the call throws, so the progress display always
                         // ends.
                         monitor.Done();
                     }
                 },
                 null,
                 delegate(object nullObject, ResourcePropertyChangeResultDTO result, bool isCancelled, Exception error)
                 {
                     // A cancelled run leaves resultDto null.
                     if (isCancelled)
                         return;

                     if (error != null)
                     {
                         // With a multi-threaded UI, the error is shown through the dispatcher,
                         // because this delegate may not run on that thread.
                         if (ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI())
                         {
                             dispatcher.Invoke(
                                 (ThreadStart)delegate()
                                 {
                                     ExceptionHandler.Handle(SCMUILibraryResources.SET_PROPERTIES, SCMUILibraryResources.SET_PROPERTIES_ERROR, error);
                                 });
                         }
                         else
                         {
                             // Reached only for single-threaded providers, where ThrowExceptions
                             // was set above, so the caller sees the failure.
                             throw error;
                         }
                         // After an error, resultDto stays null.
                         return;
                     }

                     /*
                      * If a MimeTypeInvalidException has occurred, MimeTypeFailures will have its first element equal the users first bad mime type.
                      * MimeTypeFailures will be null if there was no exception on the first mime type. 
                      */
                     if ((result.MimeTypeFailures != null) && (result.MimeTypeFailures.Length != 0)
                      && (!rememberMimePreference) )
                     {
                         //Present the user with the MimeTypeInvalidException dialog
                         dispatcher.Invoke(
                             (ThreadStart)delegate()
                             {
                                 // Created and shown inside dispatcher.Invoke because it is a WPF
                                 // dialog that needs the dispatcher's thread.
                                 BasicMessageDialog dialog = new BasicMessageDialog(null, SCMUILibraryResources.InvalidMimeTitle,
                                     string.Format(SCMUILibraryResources.InvalidMimeTypeMessage, result.MimeTypeFailures[0].MimeType),
                                     SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.OK,
                                     SCMUILibraryResources.Continue, SCMUILibraryResources.Cancel);

                                 WPFUtil.ShowModalDialog(dialog);

                                 // Either answer is stored and the same change is resubmitted.
                                 // Because rememberMimePreference is now true and the MIME type
                                 // matches, the retry passes the decision to the client and skips
                                 // this dialog. Any other dialog result keeps the original result.
                                 if (dialog.Result == MessageBoxResult.OK)
                                 {
                                     //Remember the users decision for other file property modifications
                                     rememberMimePreference = true;
                                     // Only the first failing MIME type of the result is
                                     // remembered.
                                     previousInvalidMime = result.MimeTypeFailures[0].MimeType;
                                     previousDecision = "continue";

                                     //Try to resubmit the request after the user has performed the action to deal with the exception
                                     result = SetPropertiesWithProgress(dto, change, progressMessage, dispatcher);
                                 }
                                 else if (dialog.Result == MessageBoxResult.Cancel)
                                 {
                                     //Remember the users decision for other file property modifications
                                     rememberMimePreference = true;
                                     previousInvalidMime = result.MimeTypeFailures[0].MimeType;
                                     // "fail" still resubmits, so the client receives the refusal
                                     // as the dilemma's instruction.
                                     previousDecision = "fail";

                                     // The nested call runs its own blocking runner from inside
                                     // this Invoke, and its result replaces the one that triggered
                                     // the dialog.
                                     result = SetPropertiesWithProgress(dto, change, progressMessage, dispatcher);
                                 }
                             }
                             );
                     }

                     // Reached on success, after a resubmitted retry, and when a preference
                     // already stood; this is the value the outer method returns.
                     resultDto = result;
                 });

            return resultDto;
        }

        public static ResourcePropertyData GetPropertiesWithProgress(string strFullPath, bool computeFully, out bool isException)
        {
            isException = false;
            FilesystemClient client = FilesystemClient.DefaultInstance;

            // A null copy file area means the path is not in a sandbox, so null is returned with
            // isException false.
            string sandbox = client.GetCopyFileArea(strFullPath);
            if (sandbox != null)
            {
                //Make sure the sandbox exists and the load rules are valid
                //Don't create a sync client if the daemon is not running.
                FSServiceInterfaceManager manager = FSServiceInterfaceManager.DefaultInstance;
                // Properties are read only while the daemon for that sandbox is running; otherwise
                // the result is the same null with isException false.
                if (manager.IsDaemonRunning(sandbox))
                {
                    return GetPropertiesWithProgress(sandbox, strFullPath, computeFully, out isException);
                }                
            }
            return null;
        }

        public static ResourcePropertyData GetPropertiesWithProgress(string sandbox, string strFullPath, bool computeFully, out bool isException)
        {
            // Captured by the work delegate, so it holds the fetched data even though the
            // completion delegate ignores its result parameter.
            ResourcePropertyData propData = null;
            Exception exception = null;

            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, CommonMessages.OPERATION_PROGRESS_MESSAGE);
            OperationRunner<object, ResourcePropertyData> runner = new OperationRunner<object, ResourcePropertyData>(viewer);
            runner.IsBlocking = true;

            runner.Run(
                 delegate(object nullObject, IProgressMonitor monitor)
                 {
                     monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.PROPERTIES_PROGRESS, 100);
                     try
                     {
                         // 30 of the 100 units are marked at once, 50 go to the fetch, and Done
                         // closes the remainder.
                         monitor.Worked(30);
                         propData = ResourcePropertyData.GetResourceProperties(strFullPath, sandbox, computeFully, new SubProgressMonitor(monitor, 50));
                         return propData;
                     }
                     finally
                     {
                         monitor.Done();
                     }
                 },
                 null,
                 delegate(object nulObject, ResourcePropertyData result, bool isCancelled, Exception error)
                 {
                     if (isCancelled)
                         return;

                     if (error != null)
                     {
                         // The error is only traced as a warning; callers learn of it through
                         // isException, and propData stays null if the fetch threw.
                         RTCTrace.Msg(TraceLevel.Warning, error);
                         exception = error;
                         return;
                     }
                 });

            // True only for an error; a cancellation leaves it false.
            isException = (exception != null);
          
            return propData;
        }
    }
}
