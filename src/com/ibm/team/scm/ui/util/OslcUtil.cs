using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.web;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.scm.ui.util
{
    public class OslcUtil
    {
        /// <summary>
        /// BRIDGE: InternetGetCookie
        /// Retrieves the cookie for a given Url.
        ///</summary>
        /// <param name="url">url for the cookie</param>
        /// <param name="cookieName">cookie name</param>
        /// <param name="cookieData">cookie data</param>
        /// <param name="size">data size</param>
        /// <returns>bool flag</returns>
        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool InternetGetCookie(string url, string cookieName, StringBuilder cookieData, ref int size);

        /// <summary>
        /// BRIDGE: InternetSetCookie
        /// sets the cookie for the given Url.
        /// </summary>
        /// <param name="lpszUrlName">Url for the cookie</param>
        /// <param name="lbszCookieName">Cookie name</param>
        /// <param name="lpszCookieData">Cookie data</param>
        /// <returns></returns>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        public const string FILE_TO_REQUIREMENT_LINKTYPE_ID = "com.ibm.team.scm.service.file.implements.requirement.link";
        public const string FILE_IMPLEMENTS_FILE_LINKTYPE_ID = "com.ibm.team.scm.service.file.implements.file.link";
        public const string FILE_TRACKS_FILE_LINKTYPE_ID = "com.ibm.team.scm.service.file.tracks.file.link";
        public const string FILE_AFFECTS_FILE_LINKTYPE_ID = "com.ibm.team.scm.service.file.affects.file.link";
        public const string FILE_REFERENCES_FILE_LINKTYPE_ID = "com.ibm.team.scm.service.file.references.file.link";
        public const string FILE_IMPLEMENTS_TESTSCRIPT_LINKTYPE_ID = "com.ibm.team.scm.service.file.implements.testscript.link";
        public const string FILE_REFERENCES_TESTCASE_RESULT_LINKTYPE_ID = "com.ibm.team.scm.service.file.references.testcase.result.link";
        public const string FILE_REFERENCES_TESTSUITE_RESULT_LINKTYPE_ID = "com.ibm.team.scm.service.file.references.testsuite.result.link";
        public const string OSLC_CONFIG_CONTEXT = "?oslc_config.context=";
       
        /// <summary>
        /// Helper class to pass the necessary params to fetch CA/CR/QM/RQM artifacts
        /// </summary>
        public struct OslcRequest
        {
            public string RepositoryUri { get; set; }
            public string ProjectAreaId { get; set; }
            public string LinkTypeID { get; set; }
            public string LinkTypeInstance { get; set; }
            public string GlobalContextUri { get; set; }
            public Dispatcher Dispatcher { get; set; }
        }

        /// <summary>
        /// Helper calss to store the Oslc result after the user had selected a CA|CR|QM|RQM artifact
        /// </summary>
        public struct OslcDataResult
        {
            public string LinkUri { get; set; }
            public string LinkLabel { get; set; }
        }

        /// <summary>
        /// Helper struct to store the inputs to complete Oslc data fetch
        /// </summary>
        public struct OslcDataInput
        {
            public string ConsumerRepoUri { get; set; }
            public bool IsCreateRequestTrue { get; set; } // true - it's create, false - it's only fetch the existing CA|CR|QM|RQM artifact
            public string GlobalContextUri { get; set; }
        }
       
        /// <summary>
        /// Helper class to server as protocal between methods
        /// </summary>
        public class OslcPickerInfo
        {
            public OslcDataInput OslcDataInput { get; set; }
            public Dispatcher Dispatcher { get; set; }
            public String LinkTypeID { get; set; }
            public String LinkTypeInstance { get; set; }
            public String LinkUri { get; set; }
        }
        
        /// <summary>
        /// Entry method to Fetch Oslc provider information from the remote server
        /// 
        /// <param name="request">request info</param>
        /// <returns>An array of AssociateChangeRequestInfoDTO</returns>
        /// </summary>
        public static AssociateChangeRequestInfoDTO[] GetOslcRequestInfo(OslcRequest request, IProgressMonitor monitor)
        {
            AssociateChangeRequestInfoDTO[] result = null;
            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingOslcProviders, 100);

                var restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));
                // Worked is called on the outer monitor after each sub monitor has used its share,
                // so 20 and 80 add up to the 100 units begun above.
                monitor.Worked(20);
                var pickerInfo = new ParmsProjectPickerInfo();
                pickerInfo.repositoryUrl = request.RepositoryUri;
                pickerInfo.projectAreaItemId = request.ProjectAreaId;
                pickerInfo.linkTypeID = request.LinkTypeID; 
                pickerInfo.linkTypeInstance = request.LinkTypeInstance;
                result = restClient.getProjectPickerInfo(pickerInfo, new SubProgressMonitor(monitor, 80));
                monitor.Worked(80);
            }
            finally
            {
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Entry method to Processing the result we got from GetOslcRequestInfo
        /// This method open a dialog box for the selected providers to select from
        /// 
        /// <param name="request">request info</param>
        /// <returns>An array of OslcDataResult ie. a URI and a LinkLabel</returns>
        /// </summary>
        public static List<OslcDataResult> ProcessOslcRequestInfo(OslcRequest request, AssociateChangeRequestInfoDTO[] result, bool iscanceled, System.Exception exception)
        {
            if (iscanceled)
            {
                return null;
            }

            string noProviderErrorText = string.Format(SCMUILibraryResources.NoOlscProviderFound, request.LinkTypeID);
            if (exception != null)
            {
                ExceptionHandler.HandleException(SCMUILibraryResources.FetchingOslcProviders, noProviderErrorText, exception);
                return null;
            }

            if (result == null || result.Length == 0)
            {
                MessageDialog.Info(null, SCMUILibraryResources.FetchingOslcProviders, noProviderErrorText);
                return null;
            }

            List<SelectionListItem> items = new List<SelectionListItem>();

            foreach (var info in result)
            {
                // if we don't have the URI the picker for a particular provider cannot show up. As such no point adding the provider
                if (info.ProjectLinkTargetServiceUrl != null)
                {
                    OslcPickerInfo oslcPickerInfo = new OslcPickerInfo();
                    oslcPickerInfo.LinkTypeID = request.LinkTypeID;
                    oslcPickerInfo.LinkUri = info.ProjectLinkTargetServiceUrl;
                    oslcPickerInfo.LinkTypeInstance = request.LinkTypeInstance;
                    items.Add(new SelectionListItem(info.ProjectLinkLabel, oslcPickerInfo));
                }
            }

            // if there are no usable providers avoid showing the select provider dialog. That would be pointless for the user to pick and choose from
            if (items.Count == 0)
            {
                MessageDialog.Info(null, SCMUILibraryResources.FetchingOslcProviders, noProviderErrorText);
                return null;
            }

            ProjectAreaSelectionDialog projectAreaSelectionDialog = new ProjectAreaSelectionDialog(null,
                                                                                SCMUILibraryResources.ArtifactLinkDlgTitle,
                                                                                items, GetPickerTypeLabel(request.LinkTypeID), 300, 300);

            WPFUtil.ShowModalDialog(projectAreaSelectionDialog);
            // Closing the dialog or confirming with nothing selected both end the flow with null,
            // the same as a cancel.
            if (projectAreaSelectionDialog.DialogResult != true || projectAreaSelectionDialog.GetSelectedItem() == null)
            {
                return null;
            }

            // The handle was stored as OslcPickerInfo when the items were built above, so the cast
            // holds for every listed provider.
            OslcPickerInfo selectedOslcPickerInfo = projectAreaSelectionDialog.GetSelectedItem().Handle as OslcPickerInfo;
            List<OslcDataResult> oslcDataList = null;

            OslcDataInput oslcDataInput = new OslcDataInput();
            oslcDataInput.ConsumerRepoUri = request.RepositoryUri;
            oslcDataInput.IsCreateRequestTrue = projectAreaSelectionDialog.createCR;
            oslcDataInput.GlobalContextUri = request.GlobalContextUri;

            selectedOslcPickerInfo.OslcDataInput = oslcDataInput;
            selectedOslcPickerInfo.Dispatcher = request.Dispatcher;

            // asynchronously fetch CA/CR/QM/RQM artifact picker based on the provider user had selected
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(request.Dispatcher, SCMUILibraryResources.FetchArtifacts);
            OperationRunner<object, PickerDescriptionDTO> pickerOperation = new OperationRunner<object, PickerDescriptionDTO>(progressViewer);
            // The run is blocking so oslcDataList is filled by the completion callback before this
            // method returns it.
            pickerOperation.IsBlocking = true;
            pickerOperation.Run(
                (input, monitor) => { return GetOslcPicker(selectedOslcPickerInfo, monitor); },
                null,
                (input, pickerResult, isCanceled, exception1) =>
                {
                    // GetOslcPicker runs off the UI thread with this completion callback; picker
                    // failures, cancel and empty results are all turned into null or an empty list
                    // in ProcessOslcPicker.
                    oslcDataList = ProcessOslcPicker(oslcDataInput, pickerResult, isCanceled, exception1);
                }
            );
            return oslcDataList;
        }

        /// <summary>
        /// A helper function to properly map link type instance to their actual picker
        /// </summary>
        public static string GetPickerTypeLabel(string linkTypeId)
        {
            // Unknown link types fall back to the file label, the same label the four file link
            // types use.
            switch (linkTypeId)
            {
                case OslcUtil.FILE_IMPLEMENTS_FILE_LINKTYPE_ID:
                case OslcUtil.FILE_TRACKS_FILE_LINKTYPE_ID:
                case OslcUtil.FILE_AFFECTS_FILE_LINKTYPE_ID:
                case OslcUtil.FILE_REFERENCES_FILE_LINKTYPE_ID:
                    return SCMUILibraryResources.OsclFileDisplayText;
                case OslcUtil.FILE_TO_REQUIREMENT_LINKTYPE_ID:
                    return SCMUILibraryResources.OslcRequirementDisplayText;
                case OslcUtil.FILE_REFERENCES_TESTSUITE_RESULT_LINKTYPE_ID:
                    return SCMUILibraryResources.OslcTestSuiteResultDisplayText;
                case OslcUtil.FILE_REFERENCES_TESTCASE_RESULT_LINKTYPE_ID:
                    return SCMUILibraryResources.OslcTestCaseResultDisplayText;
                case OslcUtil.FILE_IMPLEMENTS_TESTSCRIPT_LINKTYPE_ID:
                    return SCMUILibraryResources.OslcTestScriptDisplayText;
                default:
                    return SCMUILibraryResources.OsclFileDisplayText;
            }
        }

        /// <summary>
        /// The async method to fetch the picker information
        /// </summary>
        public static PickerDescriptionDTO GetOslcPicker(OslcPickerInfo pickerInfo,  IProgressMonitor monitor)
        {
            ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(pickerInfo.OslcDataInput.ConsumerRepoUri);
            IRepositoryRestServiceProxy proxyRC = RepositoryRestServiceProxy.DefaultInstance;

            ServiceInterfaceManager change = proxyRC.GetServiceInterfaceManagerForRepository(teamRepository);
            ICALMFoundationRestService workitemClient = change.GetCALMRestServiceInterface<ICALMFoundationRestService>();

            // Session cookies are copied into WinINet before the picker is requested so the
            // embedded browser pages open under the same sign-in as the repository.
            SetSessionCookies(teamRepository);

            var param = new ParmsGetPickerDescriptionForLinkType()
            {
                serviceDocumentUrl = pickerInfo.LinkUri,
                linkTypeID = pickerInfo.LinkTypeID,
                linkTypeInstance = pickerInfo.LinkTypeInstance,
            };

            try
            {
                var response = workitemClient.getPickerDescriptionForLinkType(param);
                return GetPickerDtoFromPickerArray(response, pickerInfo.OslcDataInput.IsCreateRequestTrue, pickerInfo.Dispatcher);
            }
            catch (OSLCTeamRepositoryException e)
            {
                return HandleAuthentication(e, workitemClient, param, pickerInfo.OslcDataInput.IsCreateRequestTrue, pickerInfo.Dispatcher);
            }
        }

        /// <summary>
        /// Method to process the event once the user had selected the artifact the CA/CR/QM/RQM artifact
        /// </summary>
        public static List<OslcDataResult> ProcessOslcPicker(OslcDataInput oslcDataInput, PickerDescriptionDTO pickerDesc, bool iscanceled, System.Exception exception)
        {
            if (iscanceled)
            {
                return null;
            }

            if (exception != null)
            {
                ExceptionHandler.HandleException(SCMUILibraryResources.FetchArtifacts, SCMUILibraryResources.GeneralFailedMessage, exception);
                return null;
            }

            // Without a picker URL there is nothing to show, so the user is told and null is
            // returned, not an empty list.
            if (pickerDesc == null || string.IsNullOrEmpty(pickerDesc.Url))
            {
                MessageDialog.Info(null, SCMUILibraryResources.FetchArtifacts, SCMUILibraryResources.ErrorFetchingArtfiactPickerUri);
                return null;
            }

            // Create pickers use the DTO label, or a generic title when the label is null;
            // selection pickers always use the DTO title.
            OSLCPicker projectPicker = new OSLCPicker(null, oslcDataInput.IsCreateRequestTrue ? (pickerDesc.Label != null ? pickerDesc.Label : SCMUILibraryResources.OslcRequestTitle) : pickerDesc.Title,
                GetSize(pickerDesc.WidthHint) , GetSize(pickerDesc.HeightHint), oslcDataInput.GlobalContextUri);

            projectPicker.ShowPicker(pickerDesc.Url);
            List<OslcDataResult> oslcDataList = new List<OslcDataResult>();
            // Cancel yields an empty list here, not null; selected elements without a URL are
            // dropped because they cannot become links.
            if (projectPicker.DialogResult == true && projectPicker.SelectedElements != null)
            {
                foreach (var pickerResult in projectPicker.SelectedElements)
                {
                    if (pickerResult.URL != null)
                    {
                        OslcDataResult oslcData = new OslcDataResult();
                        oslcData.LinkLabel = pickerResult.Label;
                        oslcData.LinkUri = pickerResult.URL;
                        oslcDataList.Add(oslcData);
                    }
                }
            }
            return oslcDataList;
        }

        /// <summary>
        /// Method to set session cookies 
        /// </summary>
        public static void SetSessionCookies(ITeamRepository repo)
        {
            try
            {
                if (repo == null)
                {
                    return;
                }
                CookieCollection cookies = GetRepositorySessionCookies(repo);
                if (cookies != null)
                {
                    Uri ru = new Uri(repo.ConnectionInfo.RepositoryURI);
                    string[] UrlPath = repo.ConnectionInfo.RepositoryURI.Split(new string[] { ru.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
                    string temp = UrlPath[0];
                    foreach (Cookie cookie in cookies)
                    {
                        // Expired cookies are skipped so that WinINet is never given a stale
                        // session that the browser control would send and the server would reject.
                        if (!cookie.Expired)
                        {
                            OslcUtil.InternetSetCookie(temp, cookie.Name, cookie.Value);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Exception during evaluating and setting session cookies");
                RTCTrace.Exception(exp);
            }
        }

        /// <summary>
        /// Method to authenticate based if a repo already exist or get a login dialog to authenticate 
        /// </summary>
        public static CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            try
            {
                var cookies = WebUIUtils.GetRepositorySessionCookies(repository);
                return cookies;
            }
            catch (AuthenticationRequiredException)
            {
                // Ignore and do auth inline
            }

            // Reauthentication is tried first when the repository allows it; otherwise the login
            // dialog is shown. A second AuthenticationRequiredException from the final call is not
            // caught.
            if (repository.CanReauthenticate())
            {
                repository.ReAuthenticate();
            }
            else
            {
                CommonLoginUtils.Login(null, repository);
            }
            return WebUIUtils.GetRepositorySessionCookies(repository);
        }

        /// <summary>
        /// Method to get cookies if we had already been authenticated with the oauth provider (if any)
        /// </summary>
        public static string GetInternetCookie(string uri)
        {
            int cookieSize = 0;
            int index = 0;
            StringBuilder cookie = new StringBuilder(cookieSize);
            Uri sessionUri = new Uri(uri);
            // Like SetSessionCookies, this strips the path to get the scheme and host; the loop
            // below then adds the path back one segment at a time until WinINet reports a cookie.
            string[] UriPath = uri.Split(new string[] { sessionUri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
            string temp = UriPath[0];

            // The first call passes an empty buffer with size 0, so WinINet only reports the size
            // it needs in cookieSize. A nonzero size means a cookie exists for the URL built so
            // far, which ends the loop.
            do
            {
                try
                {
                    OslcUtil.InternetGetCookie(temp, null, cookie, ref cookieSize);
                }
                catch (Exception)
                {
                }
                if (cookieSize == 0)
                {
                    temp = temp + sessionUri.Segments[index++];
                }
            }
            while (cookieSize < 1 && index != sessionUri.Segments.Length);

            if (cookieSize > 0)
            {
                // The second call fetches the data into a buffer of exactly the size the first
                // call reported.
                cookie = new StringBuilder(cookieSize);
                OslcUtil.InternetGetCookie(temp, null, cookie, ref cookieSize);
                string cookieValue = cookie.ToString();
                // Only a cookie string holding a JSESSION entry counts as an existing session; any
                // other cookie makes the caller take the full sign-in path.
                if (!string.IsNullOrEmpty(cookieValue) && cookieValue.Contains("JSESSION"))
                {
                    return cookie.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Method to handle the authentication when we need to authenticate with an oauth provider
        /// </summary>
        public static PickerDescriptionDTO HandleAuthentication(OSLCTeamRepositoryException exp, ICALMFoundationRestService workitemClient, ParmsGetPickerDescriptionForLinkType param, bool isShowCreateRequestTrue, Dispatcher dispatcher)
        {
            if (exp == null)
            {
                return null;
            }
            System.Net.WebResponse e = exp.httpResponse;
            string orgUri = e.Headers.Get("X-jazz-web-oauth-url");
            string orguri = System.Web.HttpUtility.UrlDecode(HtmlToStringConverter.Convert(orgUri));
            if (string.IsNullOrEmpty(orguri))
            {
                return null;
            }
            // The decoded OAuth URL is expected to hold two '?' characters, giving three parts;
            // part 2 carries the oauth_token, request_token_secret and oauth_provider pairs. Any
            // other shape gives up and returns null.
            string[] parameters = orguri.Split('?');
            if (parameters.Length != 3)
            {
                return null;
            }
            var top = parameters[2];
            var arr = top.Split('&');
            // Each pair must contain '=', or indexing [1] throws; a key that appears twice makes
            // ToDictionary throw.
            var hashArray = arr.Select(sa => sa.Split('=')).ToDictionary(mapArraay => mapArraay[0], mapArraay => mapArraay[1]);
            if (hashArray.ContainsKey("oauth_token"))
            {
                param.oauth_token = hashArray["oauth_token"];
            }
            if (hashArray.ContainsKey("request_token_secret"))
            {
                param.request_token_secret = hashArray["request_token_secret"];
            }
            if (hashArray.ContainsKey("oauth_provider"))
            {
                param.oauth_provider = System.Web.HttpUtility.UrlDecode(hashArray["oauth_provider"]);
            }

            try
            {
                string cookie = null;
                // In some cases oauth_provider might not come as part of the exception and in that case we need
                // to get it from startup object return by X-jazz-web-oauth-url header info
                if (string.IsNullOrEmpty(param.oauth_provider))
                {
                    // The service call still needs an oauth_provider value, so a missing one is
                    // sent as "undefined" and no cookie lookup is tried.
                    param.oauth_provider = "undefined";
                }
                else
                {
                    // set the internet cookies to prepare for authorization service
                    cookie = GetInternetCookie(param.oauth_provider);
                }


                if (!string.IsNullOrEmpty(cookie))
                {
                    // We have the session cookies so skip the authorization and pop up the main work item service
                    var oauthUri = parameters[0] + "?" + parameters[2];
                    GetAuthenticatedUri(dispatcher, oauthUri);
                }
                else
                {
                    // Get authenticated uri by showing IE pop to enable u
                    GetAuthenticatedUri(dispatcher, orgUri);
                }

                // The picker request is repeated with the OAuth fields now set on param; it only
                // succeeds if the browser dialog finished authorization.
                var responses = workitemClient.getPickerDescriptionForLinkType(param);
                return GetPickerDtoFromPickerArray(responses, isShowCreateRequestTrue, dispatcher);
                
            }
            catch (OSLCTeamRepositoryException)
            {
                // Get authenticated uri by showing IE pop to enable us to read out session. This is needed if we skip by setting the cookies
                GetAuthenticatedUri(dispatcher, orgUri);
                var responses = workitemClient.getPickerDescriptionForLinkType(param);
                return GetPickerDtoFromPickerArray(responses, isShowCreateRequestTrue, dispatcher);
            }
        }

        /// <summary>
        /// Method for authenticating with the oauth provider
        /// </summary>
        public static void GetAuthenticatedUri(Dispatcher d, String oauthUri)
        {
            // The browser dialog must be created on the UI thread, while this is called from the
            // background picker operation; Invoke blocks until the dialog closes, so the retry
            // below runs only after sign-in.
            d.Invoke(DispatcherPriority.Input, new ThreadStart(delegate
            {
                ShowPickerInUiThread(oauthUri);
            }));
        }

        /// <summary>
        /// Method for showing the authentication dialog
        /// </summary>
        public static String ShowPickerInUiThread(String oauthUri)
        {
            WebBrowserDialog wrapper = new WebBrowserDialog();
            wrapper.show(oauthUri);
            return wrapper.ResultCookie;
        }

        /// <summary>
        /// Method to handle the multiple Create request pickers and mulitple selection pickers
        /// </summary>
        public static PickerDescriptionDTO GetPickerDtoFromPickerArray(IEnumerable<PickerDescriptionDTO> descriptionDto, bool isShowCreateRequestTrue, Dispatcher dispatcher)
        {
            if (isShowCreateRequestTrue)
            {
                // Only pickers of type CREATION are offered for a create request; if none match,
                // null is returned and ProcessOslcPicker reports that no picker URI was found.
                var creationDialogs = descriptionDto.Where(dto => dto.PickerType.Equals("CREATION")).ToList();
                if (creationDialogs.Count > 1)
                {
                    List<SelectionListItem> items = new List<SelectionListItem>(creationDialogs.Count);
                    PickerDescriptionDTO pickerDto = null;
                    items.AddRange(creationDialogs.Select(item => new SelectionListItem(item.Label, item)));
                    // The choice dialog is shown on the UI thread, and Invoke blocks this worker
                    // thread until the user picks, so pickerDto is set before it is returned.
                    dispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(delegate
                    {
                        pickerDto = GetChangeRequestType(items);
                    }));
                    return pickerDto;
                }
                else if (creationDialogs.Count == 1)
                {
                    return creationDialogs[0];
                }
                
            }
            else
            {
                // For a fetch, only SELECTION pickers count; a DTO whose PickerType is null makes
                // Equals throw here.
                var selectionDialogs = descriptionDto.Where(dto => dto.PickerType.Equals("SELECTION")).ToList();
                if (selectionDialogs.Count > 1)
                {
                    List<SelectionListItem> items = new List<SelectionListItem>(selectionDialogs.Count);
                    PickerDescriptionDTO pickerDto = null;
                    items.AddRange(selectionDialogs.Select(item => new SelectionListItem(item.Label, item)));
                    dispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(delegate
                    {
                        pickerDto = GetChangeRequestType(items);
                    }));
                    return pickerDto;
                }
                else if (selectionDialogs.Count == 1)
                {
                    return selectionDialogs[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Method to pop up the dialog to let the user select the right Pickers
        /// </summary>
        public static PickerDescriptionDTO GetChangeRequestType(List<SelectionListItem> items)
        {
            SimpleSelectionDialog typeSelectionDialog = new SimpleSelectionDialog(null,
                                                                                              SCMUILibraryResources.SelectRequestType,
                                                                                              items, 300, 300);

            WPFUtil.ShowModalDialog(typeSelectionDialog);
            if (typeSelectionDialog.DialogResult == true && typeSelectionDialog.GetSelectedItem() != null)
            {
                return typeSelectionDialog.GetSelectedItem().Handle as PickerDescriptionDTO;
            }
            return null;
        }

        /// <summary>
        /// Method to validate the size and return it off a hardcoded preferred size in case of problems
        /// </summary>
        public static int GetSize(string size)
        {
            // 500 is the fallback for a missing hint, a hint without "px", or a number that does
            // not parse; TryParse sets value to 0 on failure, so it is reset.
            int value = 500;

            if (!string.IsNullOrEmpty(size) && size.EndsWith("px"))
            {
                if (!Int32.TryParse(size.Substring(0, size.Length - 2), out value))
                {
                    value = 500;
                }
            }

            // 50 is added in every case, so "400px" gives 450 and a missing hint gives 550.
            return value + 50;
        }
    }
}
