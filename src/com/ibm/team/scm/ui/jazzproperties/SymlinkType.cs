/*
 * Symlink kinds, shown through GlobalEnumConverter, with style rules suppressed for the names.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.scm.ui.jazzproperties
{
   [TypeConverter( typeof( GlobalEnumConverter ) )]
   [SuppressMessage( "Style", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Need all UPPER CASE for .NET interface" )]
   [SuppressMessage( "Style", "SA1630:UseProperSpellingCase", Justification = "Need all UPPER CASE for .NET interface" )]
   public enum SymlinkType
   {
      /// <summary>
      /// Directory is hidden from property browsers, yet it is the first member and therefore
      /// default(SymlinkType).
      /// </summary>
      [Browsable( false )]
      Directory,
      File,
   }
}
