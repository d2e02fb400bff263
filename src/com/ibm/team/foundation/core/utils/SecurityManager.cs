using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// A singleton class for managing the supported security protocol for secure communications
    /// with JTS server.
    /// </summary>
    public class SecurityManager
    {
        /// <summary>
        /// These enum member names are looked up by reflection, so the code still runs on
        /// frameworks that do not define them.
        /// </summary>
        private const string TLS_11 = "Tls11";

        private const string TLS_12 = "Tls12";

        private static SecurityManager instance;

        private static object lockClass = new object();

        private FieldInfo tls11Field;

        private FieldInfo tls12Field;

        private int tls11Value = 0;

        private int tls12Value = 0;

        private SecurityProtocolType tls12Protocol;

        /// <summary>
        /// gets the <see cref="SecurityManager"/> single instance.
        /// </summary>
        public static SecurityManager Instance
        {
            get
            {
                // The lock makes sure only one instance is created even when called from several
                // threads.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new SecurityManager();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// the default supported protocol by the OS.
        /// </summary>
        private SecurityProtocolType defaultProtocol = ServicePointManager.SecurityProtocol;

        /// <summary>
        /// A member that is missing leaves its field null and its value 0, which marks that
        /// protocol as unsupported.
        /// </summary>
        private SecurityManager()
        {
            try
            {
                Type type = typeof(SecurityProtocolType);
                tls11Field = type.GetField(TLS_11);
                if (tls11Field != null)
                {
                    // GetValue is given a Type, which is ignored for a static enum field.
                    tls11Value = (int)tls11Field.GetValue(type);
                }

                tls12Field = type.GetField(TLS_12);
                if (tls12Field != null)
                {
                    tls12Value = (int)tls12Field.GetValue(type);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, ex);
            }
        }

        /// <summary>
        /// gets whether the TLS 1.1 is available in the OS.
        /// </summary>
        /// 
        public bool IsTls11Supported
        {
            get
            {
                return tls11Field != null;
            }
        }

        /// <summary>
        /// gets whether the TLS 1.2 is available in the OS.
        /// </summary>
        public bool IsTls12Supported
        {
            get
            {
                return tls12Field != null;
            }
        }

        /// <summary>
        /// gets the supported <see cref="SecurityProtocolType" /> based on the think client preferences and OS capabilities.
        /// </summary>
        /// <param name="preferenceProvider">the RTC preferences.</param>
        /// <returns>the copundbit of <see cref="SecurityProtocolType" /> supported in the OS.</returns>
        public SecurityProtocolType GetSecurityProtocol(IPreferenceProvider preferenceProvider)
        {
            Type type = typeof(SecurityProtocolType);
            // Starts from the protocol that was active when the instance was created and only adds
            // to it. Nothing is ever removed.
            int value = (int)this.defaultProtocol;
            if (IsTls11Supported && preferenceProvider.EnableTls11)
            {
                // Each protocol is OR-ed in only when the platform defines it and the matching
                // preference is on.
                value |= tls11Value;
            }

            if (IsTls12Supported && preferenceProvider.EnableTls12)
            {
                value |= tls12Value;
            }
            return (SecurityProtocolType)Enum.ToObject(type, value);
        }
    }
}
