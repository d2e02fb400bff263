/*
 * Downloads an image through a repository's content service and writes its bytes to a local file,
 * returning that file's path. One shared instance is made in the static constructor and exposed
 * through DefaultInstance, and the private constructor keeps callers from making others.
 * GetImageLocation sends the server the URL trimmed by ProcessURL, but derives the local file path
 * from the untrimmed URL.
 */
using System;
using System.IO;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.workitem.client.util;


namespace com.ibm.team.workitem.client.internalimpl
{    
    public class ImageContentClient
    {
        private static readonly ImageContentClient instance;

        static ImageContentClient()
        {
            instance = new ImageContentClient();
        }
      
        private ImageContentClient(){
	    }
      
        public static ImageContentClient DefaultInstance
        {
            get { return instance; }
        }

        public String GetImageLocation(String iconURL, ITeamRepository repository, IProgressMonitor monitor)
        {
            IRepositoryContentService contentService = 
                RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).
                    GetResourceRestServiceInterface<IRepositoryContentService>();

            byte[] content = contentService.getContent(ProcessURL(iconURL), monitor);

            String filePath = WorkItemPathUtility.GetFilePathFromIconURL(iconURL);

            // File.Create overwrites any existing file at the path, so a repeated download
            // replaces the earlier copy.
            using (FileStream stream = File.Create(filePath))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(content);
                }
            }

            // Null is returned only when the file cannot be found after the write.
            if (File.Exists(filePath))
            {
                return filePath;
            }
            return null;
        }

        private static String ProcessURL(String url) 
        {
		    if (!String.IsNullOrEmpty(url))
            {
                // Only the first "/service" occurrence counts; null, empty URLs and URLs without
                // it are returned unchanged.
                int index = url.IndexOf("/service");                
                if (index != -1)
                {
                    url = url.Substring(index);
                }
            }
		    return url;
	    }
    }
}
