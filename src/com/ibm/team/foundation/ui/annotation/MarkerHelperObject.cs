/*
 * Holds one annotation marker's inclusive line range, colour, tooltip, change-set id and click
 * handler, and answers whether a given line falls inside that range.
 */
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.annotation 
{
    class MarkerHelperObject : IMarkerElement
    {
        public int BeginLine { get; set; }

        public int EndLine { get; set; }

        public Color MarkerColor { get; set; }

        public string ChangeSetId { get; set; }

        public string Tooltip { get; set; }

        public IMarkerClickCallbackHandler CallbackHandler { get; set; }

        #region IMarkerElement Members

        public string GetElementId()
        {
            return ChangeSetId;
        }

        /// <summary>
        /// The argument is shifted up by one before the inclusive test, so with BeginLine 3 and
        /// EndLine 5, inputs 2 through 4 return true.
        /// </summary>
        public bool CoversLineNumber(double lineNumber)
        {
            return BeginLine <= (lineNumber + 1.0)
                && EndLine >= (lineNumber + 1.0);
        }
        #endregion
    }
}
