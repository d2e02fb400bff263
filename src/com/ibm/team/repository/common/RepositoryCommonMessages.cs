/*
 * Exposes five rename and restart message strings as public static fields. Each value is read from
 * RepositoryCommonResources once, when the class is first initialized, so the fields keep those
 * values even if the resources would later return different text.
 */
using com.ibm.team.repository.common.resources;

namespace com.ibm.team.repository.common
{
    public class RepositoryCommonMessages
    {
        public static string ServerRenameDefaultAdvice = RepositoryCommonResources.ServerRenameDefaultAdvice;
        public static string ServerRenamedMessage = RepositoryCommonResources.ServerRenamedMessage;
        public static string ServerRenameReason = RepositoryCommonResources.ServerRenameReason;
        public static string RestartRequired = RepositoryCommonResources.RestartRequired;
        public static string ServerRenameDetailedMessage = RepositoryCommonResources.ServerRenameDetailedMessage; 
    }
}
