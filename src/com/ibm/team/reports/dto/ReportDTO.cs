/*
 * Defines serializable data contracts for report filters, report and engine descriptors, report
 * parameters with their chosen values, saved report queries, and result rows of typed cell values.
 * Every class is a property bag with no logic. The serializer reads and writes only members marked
 * DataMember, under the given wire Name and in Order sequence, and all contracts share one
 * namespace string. Parameter definitions and parameter values are kept as separate trees:
 * ReportParameterGroupDTO holds ReportParameterDTO definitions, while
 * ReportParameterGroupValuesDTO holds ReportParameterValuesDTO entries that nest through Children.
 * No member is marked required, so any member absent from the input keeps its default (null, false
 * or 0) after reading.
 */
using com.ibm.team.repository.dtos;
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    /// <summary>
    /// A single filter condition made of an operator, a field and a list of values. Operator and
    /// Field are free strings, so this type enforces no fixed set of operators or field names.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class RelationalOperatorDTO : FilterDTO
    {
        [DataMember(Name = "operator", Order = 1)]
        public string Operator { get; set; }

        [DataMember(Name = "field", Order = 2)]
        public string Field { get; set; }

        [DataMember(Name = "values", Order = 3)]
        public string[] Values { get; set; }
    }

    /// <summary>
    /// Shared base for single parameters and parameter groups. The serializer writes base-class
    /// members before a derived class's own members, so name and displayName always lead, whatever
    /// Order numbers the subclass uses.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ReportBaseParameterDTO : Value
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        [DataMember(Name = "displayName", Order = 2)]
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Describes one report. Engine nests a ReportEngineDescriptorDTO, and the UUID members are
    /// plain strings with no format check here.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ReportDescriptorDTO : Value
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        [DataMember(Name = "description", Order = 2)]
        public string Description { get; set; }

        [DataMember(Name = "shared", Order = 3)]
        public bool Shared { get; set; }

        [DataMember(Name = "reportId", Order = 4)]
        public string ReportId { get; set; }

        [DataMember(Name = "reportUUID", Order = 5)]
        public string ReportUUID { get; set; }

        [DataMember(Name = "engine", Order = 6)]
        public ReportEngineDescriptorDTO Engine { get; set; }

        [DataMember(Name = "processAreaUUID", Order = 7)]
        public string ProcessAreaUUID { get; set; }

        [DataMember(Name = "supportsDataCaching", Order = 8)]
        public bool SupportsDataCaching { get; set; }

        [DataMember(Name = "resources", Order = 9)]
        public string[] Resources { get; set; }

        [DataMember(Name = "projectAreaUUID", Order = 10)]
        public string ProjectAreaUUID { get; set; }

        [DataMember(Name = "localContents", Order = 11)]
        public bool LocalContents { get; set; }

        [DataMember(Name = "source", Order = 12)]
        public string Source { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ReportEngineDescriptorDTO : Value
    {
        [DataMember(Name = "titleHidden", Order = 1)]
        public bool TitleHidden { get; set; }

        /// <summary>
        /// ExportValues and ExportLabels are two separate arrays, and nothing in this type ties
        /// their lengths together, so any pairing by index rests on whoever fills them.
        /// </summary>
        [DataMember(Name = "exportValues", Order = 2)]
        public string[] ExportValues { get; set; }

        [DataMember(Name = "exportLabels", Order = 3)]
        public string[] ExportLabels { get; set; }

        [DataMember(Name = "hasCustomParams", Order = 4)]
        public bool HasCustomParams { get; set; }

        [DataMember(Name = "supportsArchived", Order = 5)]
        public bool SupportsArchived { get; set; }
    }

    /// <summary>
    /// Order restarts at 1 here but cannot clash with the base members, so a parameter is written
    /// as name, displayName, then kind, defaultValue, required and so on through settings. Kind,
    /// Flags, Display, Sort and Settings are raw integers whose meanings are not defined in this
    /// type.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ReportParameterDTO : ReportBaseParameterDTO
    {
        [DataMember(Name = "kind", Order = 1)]
        public int Kind { get; set; }

        [DataMember(Name = "defaultValue", Order = 2)]
        public string DefaultValue { get; set; }

        [DataMember(Name = "required", Order = 3)]
        public bool Required { get; set; }

        [DataMember(Name = "concealed", Order = 4)]
        public bool Concealed { get; set; }

        [DataMember(Name = "flags", Order = 5)]
        public int Flags { get; set; }

        [DataMember(Name = "display", Order = 6)]
        public int Display { get; set; }

        [DataMember(Name = "sort", Order = 7)]
        public int Sort { get; set; }

        [DataMember(Name = "valueConcealed", Order = 8)]
        public bool ValueConcealed { get; set; }

        [DataMember(Name = "displayHint", Order = 9)]
        public string DisplayHint { get; set; }

        [DataMember(Name = "settings", Order = 10)]
        public int Settings { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ReportParameterGroupDTO : ReportBaseParameterDTO
    {
        [DataMember(Name = "parameters", Order = 1)]
        public ReportParameterDTO[] Parameters { get; set; }
    }

    /// <summary>
    /// Values chosen for one parameter group. The group is referenced by its name string rather
    /// than by an embedded ReportParameterGroupDTO.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ReportParameterGroupValuesDTO : Value
    {
        [DataMember(Name = "groupName", Order = 1)]
        public string GroupName { get; set; }

        [DataMember(Name = "parameters", Order = 2)]
        public ReportParameterValuesDTO[] Parameters { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ReportParameterValuesDTO : Value
    {
        [DataMember(Name = "parameterName", Order = 1)]
        public string ParameterName { get; set; }

        [DataMember(Name = "flags", Order = 2)]
        public int Flags { get; set; }

        [DataMember(Name = "values", Order = 3)]
        public string[] Values { get; set; }

        [DataMember(Name = "labels", Order = 4)]
        public string[] Labels { get; set; }

        /// <summary>
        /// Recursive: each entry may hold child entries of the same type, so a value tree of any
        /// depth can be carried, and a leaf has a null or empty Children.
        /// </summary>
        [DataMember(Name = "children", Order = 5)]
        public ReportParameterValuesDTO[] Children { get; set; }
    }

    /// <summary>
    /// A saved report query. ParameterNames and ParameterValues are parallel string arrays rather
    /// than name-value pairs, so the same index in both is what links a name to its value.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ReportQueryDescriptorDTO : Value
    {
        [DataMember(Name = "queryUUID", Order = 1)]
        public string QueryUUID { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "description", Order = 3)]
        public string Description { get; set; }

        [DataMember(Name = "shared", Order = 4)]
        public bool Shared { get; set; }

        [DataMember(Name = "reportUUID", Order = 5)]
        public string ReportUUID { get; set; }

        [DataMember(Name = "folderUUID", Order = 6)]
        public string FolderUUID { get; set; }

        [DataMember(Name = "parameterNames", Order = 7)]
        public string[] ParameterNames { get; set; }

        [DataMember(Name = "parameterValues", Order = 8)]
        public string[] ParameterValues { get; set; }

        [DataMember(Name = "engine", Order = 9)]
        public ReportEngineDescriptorDTO Engine { get; set; }
    }

    /// <summary>
    /// One result row whose cells are ValueDTO instances. A cell holding a subclass is written with
    /// a type marker, and it is read back as that subclass only if the serializer knows the
    /// subclass as a known type, since no KnownType attribute appears on these classes.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class RowDTO : Value
    {
        [DataMember(Name = "values", Order = 1)]
        public ValueDTO[] Values { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class StringValueDTO : ValueDTO
    {
        [DataMember(Name = "value", Order = 1)]
        public string Value { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class TimestampValueDTO : ValueDTO
    {
        /// <summary>
        /// The timestamp is carried as a string, so this type does no date parsing or time-zone
        /// conversion.
        /// </summary>
        [DataMember(Name = "value", Order = 1)]
        public string Value { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class UUIDValueDTO : ValueDTO
    {
        [DataMember(Name = "value", Order = 1)]
        public string Value { get; set; }
    }

    /// <summary>
    /// Common element type for RowDTO cells and base of the string, timestamp and UUID value
    /// classes. It adds no data members of its own.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.reports.dto")]
    public class ValueDTO : Value
    {
    }
}
