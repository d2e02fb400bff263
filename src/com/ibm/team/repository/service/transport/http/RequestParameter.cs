namespace com.ibm.team.repository.service.transport.http
{
    
    /// <summary>
    /// This class can be used to store a pair of parameters that will be used to 
    /// generate a url to be passed to the RepositoryHttpSession for the
    /// traversal of the server.
    /// </summary>
    public class RequestParameter
    {
        /// <summary>
        /// The name is stored unencoded and sent as given; only Value is URL-encoded when the
        /// request is built.
        /// </summary>
        private string paramName;
        private string paramValue;

        /// <summary>
        /// Construct the parameter object using its name and value. 
        /// 
        /// </summary>
        /// <param name="name">The name is the non-encoded name of the name/value pair. It serves as a variable name.</param>
        /// <param name="value">The value is the non-encoded value of the name/value pair.</param>
        public RequestParameter(string name, string value)
        {
            paramName = name;
            // A null value is passed to HttpUtility.UrlEncode when the request is built.
            paramValue = value;
        }


        public string Name
        {
            get
            {
                return paramName;
            }
            set
            {
                paramName = value;
            }
        }

        public string Value
        {
            get
            {
                return paramValue;
            }
            set
            {
                paramValue = value;
            }
        }
    }
}
