/*
 * Connection information whose DisplayName and ShortName prefer the repository Name when it has
 * non-whitespace text, and otherwise fall back to the repository URI.
 */
using com.ibm.team.repository.common.resources;
using System;

namespace com.ibm.team.repository.common
{

    public class TeamRepositoryConnectionInfo : ConnectionInformation
    {
        public TeamRepositoryConnectionInfo() : base()
        {

        }

        public TeamRepositoryConnectionInfo(ConnectionInformation info) : base(info)
        {

        }

        override public String DisplayName
        {
            get
            {

                // Example: login "user1" with Name "Main" gives "user1@Main". A blank login gives
                // "<", the UnknownUser resource, then ">@Main". A blank or whitespace Name gives
                // the URI, whatever the login is.
                string displayName = RepositoryURI;

                if (!string.IsNullOrEmpty(Name) && Name.Trim().Length > 0)
                {
                    if (!string.IsNullOrEmpty(LoginDisplayName) && LoginDisplayName.Trim().Length > 0)
                    {
                        displayName = string.Format("{0}@{1}", LoginDisplayName, Name);
                    }
                    else
                    {
                        displayName = string.Format(@"<{0}>@{1}", RepositoryCommonResources.UnknownUser, Name);
                    }
                }
                return displayName;
            }
        }

        override public String ShortName
        {
            get
            {

                // A whitespace-only Name counts as missing, the same rule DisplayName uses.
                string shortName = RepositoryURI;

                if (!string.IsNullOrEmpty(Name) && Name.Trim().Length > 0)
                {
                    shortName = Name;
                }

                return shortName;
            }

        }
    }
}
