/*
 * Name/value string pair whose properties are tagged with GlobalDisplayName keys NAME_PROPERTY and
 * VALUE_PROPERTY.
 */
namespace com.ibm.team.scm.ui.jazzproperties
{
    interface IPropertyDictionaryEntry
    {
        [GlobalDisplayName("NAME_PROPERTY")]
        string Name {get;set;}
        [GlobalDisplayName("VALUE_PROPERTY")]
        string Value {get;set;}
    }
}
