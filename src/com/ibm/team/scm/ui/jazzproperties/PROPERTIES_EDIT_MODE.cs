/*
 * Two edit modes, IN_PLACE and ON_APPLY. Style warnings are suppressed so the names can stay all
 * upper case.
 */
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.scm.ui.jazzproperties
{
   [SuppressMessage( "Style", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Need all UPPER CASE for .NET interface" )]
   [SuppressMessage( "Style", "SA1630:UseProperSpellingCase", Justification = "Need all UPPER CASE for .NET interface" )]
   public enum PROPERTIES_EDIT_MODE
   {
      IN_PLACE,
      ON_APPLY
   }
   
}
