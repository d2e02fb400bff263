/*
 * Represents one report query as a wrapper that can be added to favorites. It stores the
 * repository URI, project area, query UUID and report UUID that ReportsClient supplies. It hands
 * them to the wrapper framework as WrapperData and builds a browser URI from them.
 */
using com.ibm.team.foundation.core.wrappers;
using System;

namespace com.ibm.team.reports.client.wrappers
{
    public class ReportWrapper : Wrapper
    {

        private readonly string repoURL;

        /// <summary>
        /// Written into WrapperData.TypeId to mark the data as a report.
        /// </summary>
        public const string TYPEID = "rtcreport";

        const string REPORT_URI_FRG = "web/projects/{1}#action=com.ibm.team.reports.viewQuery&queryUUID={2}&name={3}";

        const string REPORT_URI1 = "{0}web/projects/{1}#action=com.ibm.team.reports.viewQuery&queryUUID={2}&name={3}";

        /// <summary>
        /// Same as REPORT_URI1 but with a slash after the repository URI, for URIs that lack a
        /// trailing one.
        /// </summary>
        const string REPORT_URI2 = "{0}/web/projects/{1}#action=com.ibm.team.reports.viewQuery&queryUUID={2}&name={3}";

        //name, type, iteamid, owning- PA
        public ReportWrapper(string repoURL, string name, string projectAreaUUID, string queryUUID, string reportUUID)
        {
            this.repoURL = repoURL;
            this.Name = name;
            this.ProjectAreaUUID = projectAreaUUID;
            this.QueryUUID = queryUUID;
            this.ReportUUID = reportUUID;

            this.SupportsFavorites = true;
        }

        public override WrapperData GetWrapperData()
        {
            // ItemId packs both the report and query UUIDs through CombineIds, so one id carries
            // both.
            return new WrapperData()
            {
                RepoURL = this.RepositoryURL,
                Name = Name,
                TypeId = TYPEID,
                OwiningPA = this.ProjectAreaUUID,
                ItemId = WrapperData.CombineIds(ReportUUID, QueryUUID)
            };
        }

        public override string RepositoryURL
        {
            get
            {
                return repoURL;
            }
        }

        public string ProjectAreaUUID { get; private set; }

        public string QueryUUID { get; private set; }

        public string ReportUUID { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// Not set by the constructor. Until a caller sets it, the project segment of WebURI is
        /// empty, because string.Format writes null as an empty string.
        /// </summary>
        public string PaName { get; set; }

        //returns the browser uri
        public string WebURI
        {
            get
            {
                // Picks the template so that exactly one slash separates the parts: "x/" and "x"
                // both give "x/web/projects/...". Only the project area name is escaped; QueryUUID
                // and Name go in as given.
                if (repoURL.EndsWith("/"))
                    return string.Format(REPORT_URI1, repoURL, GetEncodedString(PaName), QueryUUID, Name);
                else
                    return string.Format(REPORT_URI2, repoURL, GetEncodedString(PaName), QueryUUID, Name);
            }
        }

        private static string GetEncodedString(string stringToEscape)
        {
            // Skips null or empty input, which Uri.EscapeDataString would reject for null, and
            // returns it unchanged.
            if (!String.IsNullOrEmpty(stringToEscape))
            {
                return Uri.EscapeDataString(stringToEscape);
            }
            return stringToEscape;
        }


    }
}
