/*
 * Declares serializable transfer types for build data. The first group covers compile problems and
 * sources, JUnit test cases, test classes and suite contributions, and array wrappers. The second
 * group covers REST payloads for definitions, engines, requests and results. None of these types
 * hold logic: each is marked DataContract, and every serialized member carries DataMember with an
 * explicit camelCase Name and an Order, so the wire format is independent of the C# member names.
 * Types nest by reference, as when a CompileSource holds CompileProblem arrays and a
 * JUnitTestClass holds its JUnitTestCase array. No member sets IsRequired, so a missing element
 * reads back as 0, false or null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using com.ibm.team.build.rest;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build
{
    /// <summary>
    /// CompileProblem is the element type of both CompileSource.Errors and CompileSource.Warnings,
    /// so the array that holds it and the free-text CompileProblemType are the only markers of its
    /// kind shown here.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class CompileProblem : Value
    {
        /// <summary>
        /// Order values 1 to 6 fix the element sequence that the XML form of DataContractSerializer
        /// expects when reading, so renumbering changes the wire format even when the names stay
        /// the same.
        /// </summary>
        [DataMember(Name = "lineNumber", Order = 1)] public int LineNumber { get; set; }
        [DataMember(Name = "messageText", Order = 2)] public string MessageText { get; set; }
        [DataMember(Name = "sourceText", Order = 3)] public string SourceText { get; set; }
        /// <summary>
        /// SourceStart and SourceEnd are plain ints, and nothing here requires start to be at most
        /// end; an absent element deserializes as 0.
        /// </summary>
        [DataMember(Name = "sourceStart", Order = 4)] public int SourceStart { get; set; }
        [DataMember(Name = "sourceEnd", Order = 5)] public int SourceEnd { get; set; }
        [DataMember(Name = "compileProblemType", Order = 6)] public string CompileProblemType { get; set; }
    }

    /// <summary>
    /// ErrorCount and WarningCount are stored apart from the Errors and Warnings arrays, and
    /// nothing here keeps them equal. For example, an ErrorCount of 3 may arrive with an Errors
    /// array of any length.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class CompileSource : Value
    {
        [DataMember(Name = "sourceName", Order = 1)] public string SourceName { get; set; }
        [DataMember(Name = "sourcePath", Order = 2)] public string SourcePath { get; set; }
        [DataMember(Name = "errorCount", Order = 3)] public int ErrorCount { get; set; }
        [DataMember(Name = "warningCount", Order = 4)] public int WarningCount { get; set; }
        [DataMember(Name = "compileOutputFiles", Order = 5)] public CompileOutputFile[] CompileOutputFiles { get; set; }
        [DataMember(Name = "errors", Order = 6)] public CompileProblem[] Errors { get; set; }
        [DataMember(Name = "warnings", Order = 7)] public CompileProblem[] Warnings { get; set; }
    }

    /// <summary>
    /// ConfigurationProperty and ContributionProperty have identical members and wire names but
    /// stay distinct contract types, so one cannot fill a member typed as the other.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class ConfigurationProperty : Value
    {
        /// <summary>
        /// The string property named Value shares its name with the base type Value, so inside this
        /// class an unqualified Value resolves to the property, not the type.
        /// </summary>
        [DataMember(Name = "name", Order = 1)] public String Name { get; set; }
        [DataMember(Name = "value", Order = 2)] public String Value { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build")]
    public class ContributionProperty : Value
    {
        [DataMember(Name = "name", Order = 1)] public String Name { get; set; }
        [DataMember(Name = "value", Order = 2)] public String Value { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build")]
    public class ExpectedContribution : Value
    {
        [DataMember(Name = "contributionId", Order = 1)] public String ContributionId { get; set; }
    }

    /// <summary>
    /// Failure and Error are independent bools, so the contract allows both or neither to be true.
    /// FailureData and ErrorData are separate Content members that read as null when their elements
    /// are absent.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestCase : Value
    {
        [DataMember(Name = "name", Order = 1)] public String Name { get; set; }
        [DataMember(Name = "className", Order = 2)] public String ClassName { get; set; }
        [DataMember(Name = "timeTaken", Order = 3)] public long TimeTaken { get; set; }
        [DataMember(Name = "failure", Order = 4)] public bool Failure { get; set; }
        [DataMember(Name = "error", Order = 5)] public bool Error { get; set; }
        [DataMember(Name = "errorData", Order = 6)] public Content ErrorData { get; set; }
        [DataMember(Name = "failureData", Order = 7)] public Content FailureData { get; set; }
        /// <summary>
        /// Ordinal has no uniqueness rule here, so duplicate ordinals within one test class
        /// deserialize without error.
        /// </summary>
        [DataMember(Name = "ordinal", Order = 8)] public int Ordinal { get; set; }
    }

    /// <summary>
    /// JUnitTestClassHandle adds no members to SimpleItemHandle, so it serializes only what the
    /// base contract defines while still satisfying IJUnitTestClassHandle.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestClassHandle: SimpleItemHandle, IJUnitTestClassHandle
    {}

    /// <summary>
    /// The full item also implements IJUnitTestClassHandle, so either this item or a bare
    /// JUnitTestClassHandle can fill a slot typed as that interface, such as
    /// JUnitTestSuiteContribution.TestClasses.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestClass: SimpleItem, IJUnitTestClassHandle
    {
        [DataMember(Name="className",Order=1)] public String ClassName { get; set; }
        [DataMember(Name="timeTaken",Order=2)] public long TimeTaken { get; set; }
        /// <summary>
        /// FailureCount, ErrorCount and TestCount are stored values, not derived from TestCases.
        /// For example, a class with TestCount 5 and a null TestCases array deserializes without
        /// error.
        /// </summary>
        [DataMember(Name="failureCount",Order=3)] public int FailureCount { get; set; }
        [DataMember(Name="errorCount",Order=4)] public int ErrorCount { get; set; }
        [DataMember(Name="testCount",Order=5)] public int TestCount { get; set; }
        [DataMember(Name="testCases",Order=6)] public JUnitTestCase[] TestCases { get; set; }
        [DataMember(Name="ordinal",Order=7)] public int Ordinal { get; set; }
        /// <summary>
        /// BuildResult is declared as an interface, so the serializer writes the runtime type's
        /// contract. When reading, it must be able to resolve that concrete type, and an
        /// unresolvable type makes deserialization throw.
        /// </summary>
        [DataMember(Name="buildResult",Order=8)] public IBuildResultHandle BuildResult { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestSuiteContributionHandle: SimpleItemHandle, IJUnitTestSuiteContributionHandle
    {}

    /// <summary>
    /// TestClasses is typed by the handle interface, so an entry may be a bare handle with no test
    /// cases or a full JUnitTestClass carrying them.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestSuiteContribution: SimpleItem, IJUnitTestSuiteContributionHandle
    {
        /// <summary>
        /// The order here is testCount, errorCount, failureCount, the reverse of JUnitTestClass, so
        /// each type keeps its own Order values when members are copied between them.
        /// </summary>
        [DataMember(Name="testCount",Order=1)] public int TestCount { get; set; }
        [DataMember(Name="errorCount",Order=2)] public int ErrorCount { get; set; }
        [DataMember(Name="failureCount",Order=3)] public int FailureCount { get; set; }
        [DataMember(Name="testSuiteClassName",Order=4)] public String TestSuiteClassName { get; set; }
        [DataMember(Name="testClasses",Order=5)] public IJUnitTestClassHandle[] TestClasses { get; set; }
        [DataMember(Name="errorData",Order=6)] public Content ErrorData { get; set; }
        [DataMember(Name="buildResult",Order=7)] public IBuildResultHandle BuildResult { get; set; }
    }

    /// <summary>
    /// Each Array class wraps one array under a single named element so that a list travels as one
    /// object. These wrappers use public fields, which DataMember serializes just as it does
    /// properties.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildCompileContributionDTOArray { [DataMember(Name="contributions",Order=1)]
        public CompileContributionDTO[] Contributions; }

    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildDefinitionArray { [DataMember(Name="buildDefinitions",Order=1)]
        public BuildDefinition[] BuildDefinitions; }

    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildEngineArray { [DataMember(Name="buildEngines",Order=1)]
        public BuildEngine[] BuildEngines; }

    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildResultArray { [DataMember(Name="buildResults",Order=1)]
        public BuildResult[] BuildResults; }


    /// <summary>
    /// The element name here is components and the element type is JUnitComponentDTO, whatever the
    /// wrapper's class name suggests.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildTestComponentDTOArray { [DataMember(Name="components",Order=1)]
        public JUnitComponentDTO[] Components; }
}

namespace com.ibm.team.build.rest
{
    /// <summary>
    /// Types from here use the contract namespace com.ibm.team.build.rest. All of them derive from
    /// Virtual except BuildDefinitionValidationResultDTO and BuildResultPresentationDTO. This type
    /// identifies a process area and its project area by item id and name strings only.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BasicProcessAreaDTO: Virtual
    {
        [DataMember(Name="itemId",Order=1)] public String ItemId { get; set; }
        [DataMember(Name="name",Order=2)] public String Name { get; set; }
        [DataMember(Name="projectAreaItemId",Order=3)] public String ProjectAreaItemId { get; set; }
        [DataMember(Name="projectAreaName",Order=4)] public String ProjectAreaName { get; set; }
    }

    /// <summary>
    /// ParentId and Id are both plain strings, so any link between activities is made by matching
    /// values, and nothing here checks that a referenced activity exists.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildActivityDTO: Virtual
    {
        [DataMember(Name="parentId",Order=1)] public String ParentId { get; set; }
        [DataMember(Name="label",Order=2)] public String Label { get; set; }
        [DataMember(Name="autoComplete",Order=3)] public bool AutoComplete { get; set; }
        [DataMember(Name="id",Order=4)] public String Id { get; set; }
        [DataMember(Name="buildResultItemId",Order=5)] public String BuildResultItemId { get; set; }
        /// <summary>
        /// Complete and AutoComplete are separate flags. Because IsRequired is not set, a missing
        /// complete element reads as false, the same as an explicit false.
        /// </summary>
        [DataMember(Name="complete",Order=6)] public bool Complete { get; set; }
        [DataMember(Name="startTime",Order=7)] public long StartTime { get; set; }
        [DataMember(Name="timeTaken",Order=8)] public long TimeTaken { get; set; }
    }

    /// <summary>
    /// GenericProperties and ConfigurationProperties use two different element types,
    /// BuildPropertyDTO and ConfigurationPropertyDTO, so entries cannot be moved between them
    /// without conversion.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildConfigurationElementDTO: Virtual
    {
        [DataMember(Name="elementId",Order=1)] public String ElementId { get; set; }
        [DataMember(Name="name",Order=2)] public String Name { get; set; }
        [DataMember(Name="description",Order=3)] public String Description { get; set; }
        [DataMember(Name="internalBuildPhase",Order=4)] public String InternalBuildPhase { get; set; }
        [DataMember(Name="genericProperties",Order=5)] public BuildPropertyDTO[] GenericProperties { get; set; }
        [DataMember(Name="configurationProperties",Order=6)] public ConfigurationPropertyDTO[] ConfigurationProperties { get; set; }
    }

    /// <summary>
    /// This type carries templates and configuration elements side by side. Templates point to
    /// elements through string ids rather than embedding them, and each element carries its own
    /// ElementId string.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildDefinitionConfigurationDetailsDTO: Virtual
    {
        [DataMember(Name="buildDefinitionTemplates",Order=1)] public BuildDefinitionTemplateDTO[] BuildDefinitionTemplates { get; set; }
        [DataMember(Name="buildDefinitionConfigurationElements",Order=2)] public BuildConfigurationElementDTO[] BuildDefinitionConfigurationElements { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildDefinitionStatusRecordDTO: Virtual
    {
        [DataMember(Name="buildDefinition",Order=1)] public BuildDefinition BuildDefinition { get; set; }
        [DataMember(Name="lastCompletedBuildStatus",Order=2)] public String LastCompletedBuildStatus { get; set; }
        [DataMember(Name="processArea",Order=3)] public BasicProcessAreaDTO ProcessArea { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildDefinitionTemplateDTO: Virtual
    {
        [DataMember(Name="id",Order=1)] public String Id { get; set; }
        [DataMember(Name="name",Order=2)] public String Name { get; set; }
        [DataMember(Name="description",Order=3)] public String Description { get; set; }
        [DataMember(Name="supportsHiddenProperty",Order=4)] public bool SupportsHiddenProperty { get; set; }
        [DataMember(Name="genericProperties",Order=5)] public BuildPropertyDTO[] GenericProperties { get; set; }
        /// <summary>
        /// ConfigurationElementIds and AvailableConfigurationElementIds hold ids as strings, not
        /// BuildConfigurationElementDTO objects, and either may be null when absent.
        /// </summary>
        [DataMember(Name="configurationElementIds",Order=6)] public String[] ConfigurationElementIds { get; set; }
        [DataMember(Name="availableConfigurationElementIds",Order=7)] public String[] AvailableConfigurationElementIds { get; set; }
    }

    /// <summary>
    /// This type derives from Value rather than Virtual, unlike its neighbours.
    /// PrivateComponentCountInWorkspace reads as 0 when its element is absent.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildDefinitionValidationResultDTO: Value
    {
        [DataMember(Name="buildDefinitionIDWithSameWorkspace",Order=1)] public String BuildDefinitionIDWithSameWorkspace { get; set; }
        [DataMember(Name="buildDefinitionIDWithSameDeliverTarget",Order=2)] public String BuildDefinitionIDWithSameDeliverTarget { get; set; }
        [DataMember(Name="privateComponentCountInWorkspace",Order=3)] public int PrivateComponentCountInWorkspace { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildEngineConfigurationDetailsDTO: Virtual
    {
        [DataMember(Name="buildEngineTemplates",Order=1)] public BuildEngineTemplateDTO[] BuildEngineTemplates { get; set; }
        [DataMember(Name="buildEngineConfigurationElements",Order=2)] public BuildConfigurationElementDTO[] BuildEngineConfigurationElements { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildEngineStatusRecordDTO: Virtual
    {
        [DataMember(Name="inProgressBuilds",Order=1)] public InProgressBuildDTO[] InProgressBuilds { get; set; }
        [DataMember(Name="buildEngine",Order=2)] public BuildEngine BuildEngine { get; set; }
        [DataMember(Name="monitoringThresholdExceeded",Order=3)] public bool MonitoringThresholdExceeded { get; set; }
        /// <summary>
        /// LastContactTime is carried as a string, unlike the long StartTime in BuildActivityDTO,
        /// so no numeric conversion happens during deserialization.
        /// </summary>
        [DataMember(Name="lastContactTime",Order=4)] public String LastContactTime { get; set; }
        [DataMember(Name="processArea",Order=5)] public BasicProcessAreaDTO ProcessArea { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildEngineStatusRecordsDTO: Virtual
    {
        [DataMember(Name="engineStatusRecords",Order=1)] public BuildEngineStatusRecordDTO[] EngineStatusRecords { get; set; }
    }
    
    /// <summary>
    /// This type matches BuildDefinitionTemplateDTO member for member through Order 6 but has no
    /// availableConfigurationElementIds member.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildEngineTemplateDTO: Virtual
    {
        [DataMember(Name="id",Order=1)] public String Id { get; set; }
        [DataMember(Name="name",Order=2)] public String Name { get; set; }
        [DataMember(Name="description",Order=3)] public String Description { get; set; }
        [DataMember(Name="supportsHiddenProperty",Order=4)] public bool SupportsHiddenProperty { get; set; }
        [DataMember(Name="genericProperties",Order=5)] public BuildPropertyDTO[] GenericProperties { get; set; }
        [DataMember(Name="configurationElementIds",Order=6)] public String[] ConfigurationElementIds { get; set; }
    }

    /// <summary>
    /// ProcessArea is typed as Item here, whereas the status record types use BasicProcessAreaDTO
    /// for their processArea member.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildItemNamePairDTO: Virtual
    {
        [DataMember(Name="name",Order=1)] public String Name { get; set; }
        [DataMember(Name="item",Order=2)] public Item Item { get; set; }
        [DataMember(Name="processArea",Order=3)] public Item ProcessArea { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildItemsToMoveDTO: Virtual
    {
        [DataMember(Name="items",Order=1)] public Item[] Items { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildNonAttachmentContentDTO: Virtual
    {
        [DataMember(Name="content",Order=1)] public Content Content { get; set; }
    }

    /// <summary>
    /// BuildPropertyDTO is the element type for generic properties and for both property-change
    /// lists in BuildRequestParamsDTO. With IsRequired unset, every absent flag reads as false.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildPropertyDTO: Virtual
    {
        [DataMember(Name="name",Order=1)] public String Name { get; set; }
        [DataMember(Name="value",Order=2)] public String Value { get; set; }
        [DataMember(Name="description",Order=3)] public String Description { get; set; }
        [DataMember(Name="label",Order=4)] public String Label { get; set; }
        [DataMember(Name="kind",Order=5)] public String Kind { get; set; }
        [DataMember(Name="required",Order=6)] public bool Required { get; set; }
        [DataMember(Name="genericEditAllowed",Order=7)] public bool GenericEditAllowed { get; set; }
        [DataMember(Name="wellKnown",Order=8)] public bool WellKnown { get; set; }
        [DataMember(Name="scheduleOverride",Order=9)] public bool ScheduleOverride { get; set; }
        [DataMember(Name="hidden",Order=10)] public bool Hidden { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildRequestCheckingResultDTO: Virtual
    {
        [DataMember(Name="checkingResult",Order=1)] public String CheckingResult { get; set; }
        [DataMember(Name="errorCodes",Order=2)] public String[] ErrorCodes { get; set; }
        [DataMember(Name="buildDefinitionItemId",Order=3)] public String BuildDefinitionItemId { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildRequestParamsDTO: Virtual
    {
        /// <summary>
        /// Definition and DefinitionUUID are both optional strings, and the contract requires
        /// neither one.
        /// </summary>
        [DataMember(Name="definition",Order=1)] public String Definition { get; set; }
        [DataMember(Name="definitionUUID",Order=2)] public String DefinitionUUID { get; set; }
        /// <summary>
        /// Property changes are split into two BuildPropertyDTO arrays, one for new or modified
        /// entries and one for deleted entries, and each may be null.
        /// </summary>
        [DataMember(Name="newOrModifiedProperties",Order=3)] public BuildPropertyDTO[] NewOrModifiedProperties { get; set; }
        [DataMember(Name="deletedProperties",Order=4)] public BuildPropertyDTO[] DeletedProperties { get; set; }
        /// <summary>
        /// When their elements are absent, both AllowDuplicateRequests and PersonalBuild read as
        /// false.
        /// </summary>
        [DataMember(Name="allowDuplicateRequests",Order=5)] public bool AllowDuplicateRequests { get; set; }
        [DataMember(Name="personalBuild",Order=6)] public bool PersonalBuild { get; set; }
        [DataMember(Name="requestItemId",Order=7)] public String RequestItemId { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultContributionContentDTO: Virtual
    {
        /// <summary>
        /// BuildResultContributionContentDTO only wraps a single BuildResultContributionDTO under
        /// the contributionDTO element.
        /// </summary>
        [DataMember(Name="contributionDTO",Order=1)] public BuildResultContributionDTO ContributionDTO { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultContributionDTO: Virtual
    {
        /// <summary>
        /// The contribution travels together with a ContentUri string and the owning result's item
        /// id, so a reader can relate it to a result without the full BuildResult.
        /// </summary>
        [DataMember(Name="contribution",Order=1)] public BuildResultContribution Contribution { get; set; }
        [DataMember(Name="contentUri",Order=2)] public String ContentUri { get; set; }
        [DataMember(Name="buildResultItemId",Order=3)] public String BuildResultItemId { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultContributionsDTO: Virtual
    {
        [DataMember(Name="buildResult",Order=1)] public BuildResult BuildResult { get; set; }
        [DataMember(Name="contributions",Order=2)] public BuildResultContributionDTO[] Contributions { get; set; }
    }

    /// <summary>
    /// This type derives from BuildResultRecordDTO, whose members DataContractSerializer writes
    /// before this class's own. Order 1 here therefore places contributions after every base
    /// member, not first overall.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultPresentationDTO: BuildResultRecordDTO
    {

        [DataMember(Name="contributions",Order=1)] public BuildResultContributionDTO[] Contributions { get; set; }
    }

    /// <summary>
    /// The keep counts are ints with no range check here. When the elements are absent, Enabled
    /// reads as false and both counts read as 0.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultPruningPolicyDTO: Virtual
    {
        [DataMember(Name="successfulResultsToKeep",Order=1)] public int SuccessfulResultsToKeep { get; set; }
        [DataMember(Name="failedResultsToKeep",Order=2)] public int FailedResultsToKeep { get; set; }
        [DataMember(Name="enabled",Order=3)] public bool Enabled { get; set; }
    }
}
