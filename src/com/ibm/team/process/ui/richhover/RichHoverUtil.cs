/*
 * Static entry points that UI code uses for hovers: each one checks that the repository is logged
 * in, hands fetching and parsing to the shared RichHoverManager, and shows results in one
 * RichHoverWindow. ShowHover fetches and displays a single link, while the two GetHoverData
 * methods let callers batch-fetch renderings as JSON and convert each object themselves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.core.operationrunner;
using System.Web;
using com.ibm.team.repository.common;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Windows.Threading;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.client;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.web;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.service.transport.http;

namespace com.ibm.team.process.ui.richhover
{
    public class RichHoverUtil
    {
        
        /// <summary>
        /// Returns the data it displayed, so callers can tell whether a hover was shown; null for a
        /// missing or logged-out repository or when no preview was found.
        /// </summary>
        static public RichHoverData ShowHover(ITeamRepository repository, String urlLink, String iconUrl, String title, Point startUpLoc)
        {
            if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN)
                return null;
            RichHoverData hoverData = RichHoverManager.GetInstance().GetHoverData(repository.ConnectionInfo.RepositoryURI, urlLink);
            ShowHover(hoverData, startUpLoc);
            return hoverData;
        }

        /// <summary>
        /// Shared by all callers, so at most one hover window is open: a new hover closes the
        /// previous one first.
        /// </summary>
        static RichHoverWindow hWindow;
        static public void ShowHover(RichHoverData hoverData, Point startUpLoc)
        {
            // Null data leaves any window already open untouched.
            if (hoverData != null)
            {
                if (hWindow != null)
                {
                    hWindow.CloseHover();
                    hWindow = null;
                }
                hWindow = new RichHoverWindow();
                hWindow.OpenURL(hoverData, startUpLoc);
            }
        }

        /// <summary>
        /// Get the hover data for the given links
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="links"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        static public JSONObject GetHoverData(ITeamRepository repository, String[] links, IProgressMonitor monitor)
        {
            // 80 of the 100 units go to the manager's fetch; Done in finally completes the rest on
            // every path, including early returns.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN || links == null || links.Length == 0)
                {
                    return null;
                }
                return RichHoverManager.GetInstance().GetHoverJson(repository.ConnectionInfo.RepositoryURI, links, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Creates the hover data from the given compact rendering JSON
        /// </summary>
        /// <param name="hoverJson"></param>
        /// <param name="linkUrl"></param>
        public static RichHoverData GetHoverData(JSONObject hoverJson, string linkUrl)
        {
            // Auth-marked JSON gives a RequiresAuthentication placeholder, and null JSON gives
            // null.
            return RichHoverManager.GetInstance().CreateHoverData(hoverJson, linkUrl);
        }

    } //end class
} //end namespace
