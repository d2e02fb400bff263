/*
 * Line delimiter choices, shown through GlobalEnumConverter. Style rules are suppressed so the
 * names can stay all upper case.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.scm.ui.jazzproperties
{
   [TypeConverter( typeof( GlobalEnumConverter ) )]
   [SuppressMessage( "Style", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Need all UPPER CASE for .NET interface" )]
   [SuppressMessage( "Style", "SA1630:UseProperSpellingCase", Justification = "Need all UPPER CASE for .NET interface" )]
   public enum LineDelimiterType
   {
      /// <summary>
      /// TO_BE_SET is hidden from property browsers. As the first member it is also
      /// default(LineDelimiterType).
      /// </summary>
      [Browsable( false )]
      TO_BE_SET,
      PLATFORM,
      NONE,
      CR,
      LF,
      CRLF
   }
}
