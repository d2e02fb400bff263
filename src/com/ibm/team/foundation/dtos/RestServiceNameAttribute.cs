/*
 * An attribute carrying a REST service name and, optionally, a method name. The one-argument
 * constructor leaves MethodName null, so readers must treat null as meaning no method was given.
 */
using System;

namespace com.ibm.team.foundation.dtos
{
    public class RestServiceNameAttribute : System.Attribute
    {
        private readonly string name;
        private readonly string methodName;

        public RestServiceNameAttribute(string name)
        {
            this.name = name;
            this.methodName = null;
        }

        /// <summary>
        /// The serviceName argument is stored as Name.
        /// </summary>
        public RestServiceNameAttribute(string serviceName, string methodName)
        {
            this.name = serviceName;
            this.methodName = methodName;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string MethodName
        {
            get
            {
                return methodName;
            }
        }
    }
}
