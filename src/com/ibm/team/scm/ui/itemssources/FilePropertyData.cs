/*
 * Carries a file's executable flag, MIME type, line-delimiter type and encoding, copied from a
 * FilePropertiesDTO; a null DTO, or the parameterless constructor, leaves the defaults of false
 * and nulls. Setters are internal, so outside this assembly the values are read-only.
 */
using com.ibm.team.filesystem.rest.client.resource;

namespace com.ibm.team.scm.ui.itemssources {
    public class FilePropertyData {

        public bool Executable { get; internal set; }

        public string MimeType { get; internal set; }

        public string DelimType { get; internal set; }

        public string Encoding { get; internal set; }

        public FilePropertyData() {
            SetDefaults();
        }

        public FilePropertyData(FilePropertiesDTO filePropsDTO) {
            SetDefaults();

            if (filePropsDTO == null) { return; }

            Executable = filePropsDTO.Executable;
            MimeType = filePropsDTO.ContentType;
            DelimType = filePropsDTO.LineDelimiter;
            Encoding = filePropsDTO.Encoding;
        }

        private void SetDefaults() {
            Executable = false;
            MimeType = null;
            DelimType = null;
            Encoding = null;
        }
    }
}
