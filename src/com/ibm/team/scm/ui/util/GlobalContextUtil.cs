/*
 * Keeps a short list of global contexts for a combo box, backed by a preference manager.
 * FetchGlobalContexts loads the stored contexts plus a trailing null prompt entry and reports
 * which one is current. SelectGlobalContext logs in, asks the server for a global configuration
 * dialog, shows it as an OSLC picker, and merges the picked results into that list. Already-known
 * results are only selected; new ones are inserted at the front and saved. The stored entries just
 * before the prompt entry are dropped from both list and preferences so that at most five remain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Threading;
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.gc;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.ui.util
{
    public class GlobalContextUtil
    {
        /// <summary>
        /// Upper limit on stored contexts, not counting the null prompt entry.
        /// </summary>
        private const int MAX_STORED_GC_CONTEXT = 5;
        /// <summary>
        /// Appended to the dialog URI before it is opened in the picker.
        /// </summary>
        private const string RICH_CLIENT_PARAMETER = "?richclient=true";

        public static ObservableCollection<GlobalContextComboData> FetchGlobalContexts(GlobalContextPreferenceManager gcPreferenceManager, out GlobalContextComboData gcSelected)
        {
            gcSelected = null;
            ObservableCollection<GlobalContextComboData> globalContextData = new ObservableCollection<GlobalContextComboData>();
            List<GlobalContext> globalContexts = gcPreferenceManager.GetGlobalContexts();
            if (globalContexts != null)
            {
                foreach (GlobalContext context in globalContexts)
                {
                    GlobalContextComboData globalContextComboData = new GlobalContextComboData(context);
                    globalContextData.Add(globalContextComboData);
                    if (gcPreferenceManager.IsCurrentGlobalContext(context)) { gcSelected = globalContextComboData; }
                }
            }

            // The null entry goes last. SelectGlobalContext relies on this when it counts stored
            // entries as Count - 1 and trims from just before the end.
            globalContextData.Add(new GlobalContextComboData(null));
            return globalContextData;
        }

        /// <summary>
        /// Selects a Global Context
        /// </summary>
        public static GlobalContextComboData SelectGlobalContext(ITeamRepository repository, string sandboxPath, GlobalContextPreferenceManager gcPreferenceManager, ref ObservableCollection<GlobalContextComboData> globalContextData, IFilesystemRestClient client, Dispatcher dispatcher)
        {         
            // The ref call may replace repository with the validated connection used below. A
            // failed login returns null without showing any dialog.
            if(!LoginToRepository(ref repository, dispatcher)){
                return null;
            }

            ParmsGlobalConfigurationDialog parms = new ParmsGlobalConfigurationDialog();
            parms.repositoryUris = new string[1] { repository.ConnectionInfo.RepositoryURI };
            OslcDialog_DTO[] dialog = client.getGlobalConfigurationDialogs(parms, new NullProgressMonitor());
            // When the server returns no dialog, the error names the repository host, and nothing
            // is selected.
            if (dialog == null || dialog.Length == 0)
            {
                Uri repositoryUri = new Uri(repository.ConnectionInfo.RepositoryURI);                
                MessageDialog.SimpleErrorMessage(
                    null,
                    SCMUILibraryResources.SearchingForGlobalContexts,
                    String.Format(SCMUILibraryResources.GlobalContextConfiguration_Error, repositoryUri.Host));
                    
                return null;
            }

            // Only the first returned dialog is used.
            StringBuilder sb = new StringBuilder(dialog[0].DialogUri).Append(RICH_CLIENT_PARAMETER);
            OslcUtil.OslcDataInput input = new OslcUtil.OslcDataInput()
            {
                ConsumerRepoUri = repository.ConnectionInfo.RepositoryURI,
                IsCreateRequestTrue = false
            };

            PickerDescriptionDTO pickerDescription = new PickerDescriptionDTO()
            {
                Url = sb.ToString(),
                WidthHint = dialog[0].HintWidth,
                HeightHint = dialog[0].HintHeight,
                Title = dialog[0].Title,
                Label = dialog[0].Label
            };

            // Sets the repository session cookies before the picker is opened.
            OslcUtil.SetSessionCookies(repository);

            List<OslcUtil.OslcDataResult> results = OslcUtil.ProcessOslcPicker(input, pickerDescription, false, null);
            // No picked results leave the list and preferences unchanged.
            if (results.Count == 0)
            {
                return null;
            }
            
            // Remove elements that are already contained in the global context combo data
            GlobalContextComboData gcSelected = null;
            // Walks backwards so that RemoveAt(i) does not shift results not yet visited. Each
            // result already in the list is dropped and its entry becomes the selection, so the
            // lowest-index match wins because it is visited last.
            for (int i = results.Count - 1; i >= 0; i--)
            {
                OslcUtil.OslcDataResult result = results[i];
                foreach (GlobalContextComboData gcComboData in globalContextData)
                {
                    if (gcComboData.Context != null)
                    {
                        GlobalContext context = new GlobalContext(sandboxPath, result.LinkUri, result.LinkLabel);
                        if (gcComboData.Context.IsEqual(context))
                        {
                            results.RemoveAt(i);
                            gcSelected = gcComboData;
                            break;
                        }
                    }
                }
            }
            
            // If we have elements that are already stored in our list finish process
            if (results.Count == 0)
            {
                // Every picked result was already stored, so only the selection changes.
                return gcSelected;
            }

            // Make sure we can save 5 global contexts before removing the existing ones
            List<GlobalContextComboData> removeFromPreferences = new List<GlobalContextComboData>();
            // support counts stored entries plus new results, and needToRemove is the excess over
            // five. j walks back from the null entry, so the entries removed are those just before
            // it. For example, 4 stored (Count 5) and 3 new gives support 7 and needToRemove 2,
            // taking indexes 3 and 2.
            for (int i = 0, support = (globalContextData.Count - 1 + results.Count), needToRemove = (support > MAX_STORED_GC_CONTEXT ? support - MAX_STORED_GC_CONTEXT : 0),
                j = globalContextData.Count - 1; i < needToRemove && j > 0; i++)
            {
                removeFromPreferences.Add(globalContextData[j - 1]);
                j--;
            }

            // Remove from preferences and globalContextComboData the objects that are no longer needed
            foreach(GlobalContextComboData gcComboData in removeFromPreferences){
                gcPreferenceManager.RemoveGlobalContext(gcComboData.Context);
                globalContextData.Remove(gcComboData);
            }

            // After trimming, this count drives the cap check. For example, 4 stored and 3 new
            // leaves 2 stored, which allows 3 inserts.
            int storedCount = globalContextData.Count - 1;
            foreach (OslcUtil.OslcDataResult result in results)
            {
                // Caps insertion when many results come back. With none stored and 7 picked, the
                // trim loop removes nothing and only the first five are added.
                if (storedCount >= MAX_STORED_GC_CONTEXT) { break; }
                GlobalContext context = new GlobalContext(sandboxPath, result.LinkUri, result.LinkLabel);
                // Each new entry is inserted at index 0 and saved, so the last one inserted is
                // both at the top and the returned selection.
                gcSelected = new GlobalContextComboData(context);

                // We need to introduce the element before the null element
                globalContextData.Insert(0, gcSelected);

                //Save in preferences
                gcPreferenceManager.SaveGlobalContext(context);
                storedCount++;
            }
            return gcSelected;            
        }

        /// <summary>
        /// Passes the current connection's URI, or null if there is none, to the connection check.
        /// It writes the resulting repository back through ref before testing login.
        /// </summary>
        public static bool LoginToRepository(ref ITeamRepository repository, Dispatcher dispatcher)
        {
            string repositoryURI = repository != null && repository.ConnectionInfo != null ? repository.ConnectionInfo.RepositoryURI : null;
            repository = RepositoryConnectionUtils.ValidateRepositoryConnection(dispatcher, repositoryURI);
            return CommonLoginUtils.IsRepoLoggedIn(repository);
        }
    }
}
