/*
 * Settable holder for a Kerberos realm, KDC and configuration file setting, with no validation.
 */
namespace com.ibm.team.repository.common
{
    public class SharedKerberosConfiguration
    {
        public string KerberosRealm { get; set; }
        public string KerberosKDC { get; set; }
        public string KerberosConfigFile { get; set; }
    }
}
