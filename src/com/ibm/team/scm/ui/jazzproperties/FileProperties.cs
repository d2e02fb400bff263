/*
 * Presents a resource's executable flag, MIME type, encoding and line delimiter as an expandable
 * nested object in a property grid. Every value is read from the FileProps of the shared
 * IPropertyDataCache, and every edit is routed back through that cache's setter methods, so this
 * class keeps no state of its own. Display names come from resources through GlobalDisplayName.
 * Missing values are shown as localized placeholder text or as the TO_BE_SET enum member instead
 * of null.
 */
using System.ComponentModel;
using com.ibm.team.scm.ui.itemssources;
using System;
using com.ibm.team.scm.ui.resources;
using Microsoft.Win32;
using System.Drawing.Design;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FileProperties
    {
        public FileProperties(IPropertyDataCache cache)
        {
            this.cache = cache;
        }

        [GlobalDisplayName("EXECUTABLE_PROPERTY")]
        public bool Executable {
            get { return cache.FileProps.Executable; }
            set { cache.SetExecutable(value); }
        }

        [GlobalDisplayName("MIME_TYPE_PROPERTY")]
        public string MIMEType
        {
            get { 
                // A null MIME type is shown as a localized placeholder rather than a blank cell.
                if (cache.FileProps.MimeType != null)
                    return cache.FileProps.MimeType; 
                else
                    return SCMUILibraryResources.FILE_PROPERTY_TO_BE_SET;
            }
            set { cache.SetMimeType(value); }
        }

        [GlobalDisplayName("ENCODING_PROPERTY"), TypeConverter(typeof(EncodingConverter))]
        public string Encoding
        {
            get {
                if (cache.FileProps.Encoding != null)
                    return cache.FileProps.Encoding; 
                else
                    return SCMUILibraryResources.VALUE_UNKNOWN;
            }
            set { cache.SetEncoding(value); }
        }

        [GlobalDisplayName("LINE_DELIMITER_PROPERTY")]
        public LineDelimiterType LineDelimiter
        {
            get {
                string delimType = cache.FileProps.DelimType;
                // Null means no delimiter has been recorded yet, and it is shown as TO_BE_SET.
                if (delimType == null)
                    return LineDelimiterType.TO_BE_SET;
                else
                {
                    try
                    {
                        // First tries a case-insensitive match of the whole string against the
                        // enum member names.
                        return (LineDelimiterType)Enum.Parse(typeof(LineDelimiterType), delimType, true);
                    }
                    catch
                    {
                        //Potentially a delimType like "unix (lf)" or "none (binary)", split by space then look for match
                        delimType = delimType.Remove(delimType.IndexOf(" "));
                        // By now the text has been cut at its first space, so "unix (lf)" becomes
                        // "unix", and that word is compared case-insensitively with each member
                        // name.
                        foreach (object type in Enum.GetValues(typeof(LineDelimiterType)))
                        {
                            if (delimType.Equals(type.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                return (LineDelimiterType)type;
                            }
                        }
                        // If no member matches, the original parse exception is rethrown.
                        throw;
                    }
                }
            }
            set { cache.SetDelimiter(value); }
        }

        public override string ToString()
        {
            // An empty string keeps the collapsed parent row from showing the type name in the
            // grid.
            return string.Empty;
        }

        private IPropertyDataCache cache { get; set; }
    }
}
