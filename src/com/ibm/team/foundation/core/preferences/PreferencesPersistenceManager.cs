using System;
using System.IO;
using System.Xml;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.preferences
{
    internal class PreferenceConstants
    {
        public const string ID = "id";
        /// <summary>
        /// The root element name used when a caller gives no group name; an existing file whose
        /// root differs is still loaded as is.
        /// </summary>
        public const string DEFAULT_PREFERENCE_GROUP_NAME = "jazz";
    }

    /// <summary>
    /// 
    /// Creates, loads and saves the XML file backing a set of user preferences.
    /// </summary>
    public class PreferencesPersistenceManager
    {
        private String fileName;
        private bool useDefaultUserArea;
        private String preferenceGroupName;

        private bool isLoaded;

        public String PreferencesFolder { get; private set; }

        /// <summary>
        /// This reads the old relative app location for preferences, based on an older use of this API.  
        /// This method is mainly used for migration of old preferences to the new preferences API location
        /// </summary>
        /// <returns></returns>
        public static string GetOldAppPreferencesDir()
        {
            return EnvironmentUtil.GetRelativeApplicationDirectory() + "preferences";
        }

        /// <summary>
        /// This reads the new (relative) app location for preferences, based on the new preferences API location
        /// The ClientEnvironment.CurrentApplicationPreferencesStore.PreferencesSubFolder is a required preference from consumer teams
        /// and this currently should look like: ""JazzSourceControl"
        /// </summary>
        /// <returns></returns>
        public static string GetAppPreferencesDir()
        {
            // A null subfolder falls back to the old location, and MigratePreferences then copies
            // nothing.
            String preferencesBaseFolder = ClientEnvironment.CurrentApplicationPreferencesStore.PreferencesSubFolder;
            if (preferencesBaseFolder != null)
            {
                return EnvironmentUtil.GetRelativeApplicationDirectory() + preferencesBaseFolder;
            }
            else
            {
                return GetOldAppPreferencesDir();
            }
        }

        /// <summary>
        /// Copies a file of the same name from the old folder to filePath, and returns true only if
        /// the copy happened. Any failure, including an existing target, gives false.
        /// </summary>
        public static Boolean MigratePreferences(String filePath)
        {
            Boolean migratedAsOldPreferences = false;
            try
            {
                if (ClientEnvironment.CurrentApplicationPreferencesStore.PreferencesSubFolder != null)
                {
                    String preferencesBaseFolder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        GetOldAppPreferencesDir());

                    if (Directory.Exists(preferencesBaseFolder))
                    {
                        // Only the file name is kept from filePath, so the old file is looked up
                        // by name in the old folder.
                        String fileName = Path.Combine(preferencesBaseFolder, ResilientPath.GetFileName(filePath));
                        if (File.Exists(fileName))
                        {
                            File.Copy(fileName, filePath);
                            migratedAsOldPreferences = true;
                        }
                    }
                }
            }
            catch
            {
                // Ignore
                migratedAsOldPreferences = false;
            }
            return migratedAsOldPreferences;
        }

        /// <summary>
        /// The constructor creates or migrates the file but does not read it; callers must call
        /// Load, which also sets isLoaded and so allows Save.
        /// </summary>
        public PreferencesPersistenceManager(String fileName, String preferenceGroupName, Boolean useDefaultUserArea)
        {
            this.fileName = fileName;
            this.useDefaultUserArea = useDefaultUserArea;

            /* If it is using default user area, create the file name in the APP_DATA folder */
            if (this.useDefaultUserArea)
            {
                String preferencesBaseFolder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        GetAppPreferencesDir());

                // The folder is created before any file in it is created, truncated or migrated.
                if (!Directory.Exists(preferencesBaseFolder))
                {
                    Directory.CreateDirectory(preferencesBaseFolder);
                }
                this.fileName = Path.Combine(preferencesBaseFolder, this.fileName);
                /* Set the preferences folder location */
                PreferencesFolder = preferencesBaseFolder;
            }
            else
            {
                // Without the user area, fileName is used as given and so resolves against the
                // current directory.
                PreferencesFolder = Directory.GetCurrentDirectory();
            }

            this.preferenceGroupName = preferenceGroupName;

            /* Create the file, or load up the existing XML file and return the
             * document 
             */
            CreateOrTruncatePreferencesFile(false);
        }

        /// <summary>
        /// Never throws. A file that is not valid XML is truncated to an empty root and read again.
        /// Any other failure is traced and gives an empty document with isLoaded false, so later
        /// Save calls do nothing and the file on disk is left alone.
        /// </summary>
        internal XmlDocument Load()
        {
            try
            {
                FileStream fileStream = null;
                try
                {
                    fileStream = new FileStream(fileName, FileMode.Open);
                    XmlDocument document = new XmlDocument();
                    // A null resolver keeps external DTDs and entities out of the load.
                    document.XmlResolver = null;
                    document.Load(fileStream);
                    fileStream.Close();
                    isLoaded = true;
                    return document;
                }
                catch (System.Security.SecurityException se)
                {
                    throw new PreferenceException(se.Message);
                }
                catch (System.Xml.XmlException)
                {
                    /* Error occured while trying parse the XML file, trunctate file and recreate it */
                    fileStream.Close();
                    // A retry only follows a parse failure on the file as first read. The
                    // rewritten file holds just the empty root, so the second read normally
                    // succeeds.
                    CreateOrTruncatePreferencesFile(true);
                    /* Re-try loading the file again */
                    return Load();

                }
                catch (System.UnauthorizedAccessException ue)
                {
                    throw new PreferenceException(ue.Message);
                }
                catch (System.IO.PathTooLongException pe)
                {
                    throw new PreferenceException(pe.Message);
                }
                catch (NotSupportedException nse)
                {
                    throw new PreferenceException(nse.Message);
                }
                catch (System.IO.IOException ie)
                {
                    throw new PreferenceException(ie.Message);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, e.Message);
                /* Something caused an exception, return an empty document */
                isLoaded = false;
                return CreatePreferencesDocument();
            }
        }

        internal void Save(XmlDocument doc)
        {
            // This skip keeps a document that failed to load from overwriting the file on disk.
            if (!isLoaded)
            {
                return;
            }

            try
            {
                FileStream fileStream = null;
                /* Always overwrite existing document due to performance issues with saving the 
                 * document in increment fashion.
                 */
                try
                {
                    // Truncating writes an empty root first, and the full document then overwrites
                    // it. A crash between the two steps leaves only the empty root.
                    CreateOrTruncatePreferencesFile(true);
                    fileStream = new FileStream(fileName, FileMode.Create);
                    doc.Save(fileStream);
                    fileStream.Flush();
                    fileStream.Close();
                }
                catch (System.Security.SecurityException se)
                {
                    throw new PreferenceException(se.Message);
                }
                catch (System.Xml.XmlException xe)
                {
                    throw new PreferenceException(xe.Message);
                }
                catch (System.UnauthorizedAccessException ue)
                {
                    throw new PreferenceException(ue.Message);
                }
                catch (System.IO.PathTooLongException pe)
                {
                    throw new PreferenceException(pe.Message);
                }
                catch (NotSupportedException nse)
                {
                    throw new PreferenceException(nse.Message);
                }
                catch (System.IO.IOException ie)
                {
                    throw new PreferenceException(ie.Message);
                }
            }
            catch (Exception e)
            {
                // Save failures are traced and swallowed, so callers cannot tell a save did not
                // happen.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// Deletes preferences file
        /// 
        /// </summary>
        internal void DeletePreferencesFile()
        {
            System.IO.File.Delete(fileName);
        }

        /// <summary>
        /// Missing file: migrate it, or else create it with an empty root. Existing file: rewrite
        /// it only when truncateFlag is set. ArgumentException and SecurityException become
        /// PreferenceException; IO errors pass through to the caller.
        /// </summary>
        internal void CreateOrTruncatePreferencesFile(Boolean truncateFlag)
        {
            try
            {
                FileStream fileStream = null;
                if (!File.Exists(fileName))
                {
                    /* Migrate old preferences settings */
                    if (!MigratePreferences(fileName))
                    {
                        /* Create the file and it throws a security and other IO exceptions.
                         * This will be handled by the callers. */
                        fileStream = new FileStream(fileName, FileMode.Create);
                    }
                }
                else if (truncateFlag)
                {
                    fileStream = new FileStream(fileName, FileMode.Truncate);
                }

                /* Create and store the preferences document */
                if (fileStream != null)
                {
                    CreatePreferencesDocument(fileStream);
                }
            }
            catch (System.ArgumentException ae)
            {
                throw new PreferenceException(ae.Message);
            }
            catch (System.Security.SecurityException se)
            {
                throw new PreferenceException(se.Message);
            }
        }

        private void CreatePreferencesDocument(FileStream stream)
        {
            CreatePreferencesDocument().Save(stream);
            stream.Close();
        }

        private System.Xml.XmlDocument CreatePreferencesDocument()
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // The declaration is standalone="yes" with no encoding, followed by a single root
            // element named after the group.
            document.AppendChild(document.CreateXmlDeclaration("1.0", null, "yes")); //$NON-NLS-1$ //$NON-NLS-2$ //$NON-NLS-3$
            System.Xml.XmlElement element = document.CreateElement(preferenceGroupName);
            document.AppendChild(element);
            return document;
        }

        static readonly object lockInstance = new object();
    }

    /// <summary>
    /// The preference exception class.  All preference related exceptions will be thrown with this exception.
    /// </summary>
    internal class PreferenceException : TeamFoundationException
    {
        public PreferenceException(String exceptionMessage)
            : base(exceptionMessage)
        {
        }
    }
}
