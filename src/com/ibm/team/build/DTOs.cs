/*
 * Defines data-contract classes for build definitions, engines, requests, results, schedules,
 * folders, secrets and compile output. Each class is a plain set of private fields behind get/set
 * properties, and only BuildProperty adds a getter with logic. Every serialized property carries a
 * DataMember name and Order, so the serializer writes these lowercase element names in that order,
 * after the members inherited from the base class. Classes refer to one another in two ways: by
 * holding another object or array inline, or through an interface-typed handle. Setters store
 * exactly the reference they are given. Nothing validates input, so arrays and strings may be
 * null.
 */
#pragma warning disable 1591

namespace com.ibm.team.build {

	/// <summary>
	/// Full build definition item. It implements IBuildDefinitionHandle itself, so any member typed
	/// as that interface can hold either this class or a bare handle object. Examples are
	/// BuildEngine.SupportedBuildDefinitions and BuildResult.BuildDefinition. Assigning one or the
	/// other decides how much data is written.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildDefinition : com.ibm.team.repository.Auditable, IBuildDefinitionHandle {
		
		/// <summary>
		/// Plain string written as id at Order 1. Nothing here checks it for null, empty or
		/// duplicate values.
		/// </summary>
		private string _idField;
		
		/// <summary>
		/// Held inline, so the whole pruning policy (two counts and a flag) travels inside each
		/// serialized definition. If the element is absent on input, the field stays null.
		/// </summary>
		private BuildResultPruningPolicy _buildResultPruningPolicyField;
		
		private string _descriptionField;
		
		/// <summary>
		/// Same BuildProperty element type as BuildDefinitionInstance, BuildEngine, BuildSecrets
		/// and BuildSchedule use. A change to BuildProperty's contract therefore changes the wire
		/// shape of all of them at once.
		/// </summary>
		private BuildProperty[] _propertiesField;
		
		private BuildSchedule _buildScheduleField;
		
		private bool _ignoreWarningsField;
		
		/// <summary>
		/// Interface-typed handle, so only what the assigned object carries is written. An empty
		/// handle subclass writes just the base handle data, while a full item implementing the
		/// interface writes all its own members too.
		/// </summary>
		private IBuildAverageDataHandle _buildAverageDataField;
		
		/// <summary>
		/// A handle to the process area, unlike BuildFolder, which embeds a full ProcessArea
		/// object.
		/// </summary>
		private com.ibm.team.process.IProcessAreaHandle _processAreaField;
		
		private ExpectedContribution[] _expectedContributionsField;
		
		private BuildConfigurationElement[] _configurationElementsField;
		
		/// <summary>
		/// Order values rank only among this class's own members. The serializer writes everything
		/// inherited from Auditable first, then id, buildResultPruningPolicy and so on up to
		/// configurationElements at 10.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="id", Order=1)]
		public string Id {
			get {
				return _idField;
			}
			set {
				_idField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildResultPruningPolicy", Order=2)]
		public BuildResultPruningPolicy BuildResultPruningPolicy {
			get {
				return _buildResultPruningPolicyField;
			}
			set {
				_buildResultPruningPolicyField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="description", Order=3)]
		public string Description {
			get {
				return _descriptionField;
			}
			set {
				_descriptionField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="properties", Order=4)]
		public BuildProperty[] Properties {
			get {
				return _propertiesField;
			}
			set {
				_propertiesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildSchedule", Order=5)]
		public BuildSchedule BuildSchedule {
			get {
				return _buildScheduleField;
			}
			set {
				_buildScheduleField = value;
			}
		}
		
		/// <summary>
		/// A bool field has no null state, so a missing ignoreWarnings element on input reads back
		/// as false.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="ignoreWarnings", Order=6)]
		public bool IgnoreWarnings {
			get {
				return _ignoreWarningsField;
			}
			set {
				_ignoreWarningsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildAverageData", Order=7)]
		public IBuildAverageDataHandle BuildAverageData {
			get {
				return _buildAverageDataField;
			}
			set {
				_buildAverageDataField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="processArea", Order=8)]
		public com.ibm.team.process.IProcessAreaHandle ProcessArea {
			get {
				return _processAreaField;
			}
			set {
				_processAreaField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="expectedContributions", Order=9)]
		public ExpectedContribution[] ExpectedContributions {
			get {
				return _expectedContributionsField;
			}
			set {
				_expectedContributionsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="configurationElements", Order=10)]
		public BuildConfigurationElement[] ConfigurationElements {
			get {
				return _configurationElementsField;
			}
			set {
				_configurationElementsField = value;
			}
		}
	}
	
	/// <summary>
	/// Value object rather than an item, with no handle interface, so it is always held inline, as
	/// in BuildRequest.BuildDefinitionInstance. It repeats description, properties, ignoreWarnings
	/// and configurationElements from BuildDefinition, and links back only by the BuildDefinitionId
	/// string. Nothing here copies between the two classes, so whatever fills an instance must do
	/// it field by field.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildDefinitionInstance : com.ibm.team.repository.dtos.Value {
		
		/// <summary>
		/// The link to a definition is a string id here, not a handle, so the serializer has no
		/// object to follow. An empty or stale id is stored without any check.
		/// </summary>
		private string _buildDefinitionIdField;
		
		private string _labelField;
		
		private string _descriptionField;
		
		private BuildProperty[] _propertiesField;
		
		private bool _ignoreWarningsField;
		
		private BuildConfigurationElement[] _configurationElementsField;
		
		/// <summary>
		/// These Order numbers differ from BuildDefinition's: ignoreWarnings is 5 here but 6 there,
		/// and configurationElements is 6 versus 10. Code that maps one type onto the other must go
		/// by name, not position.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildDefinitionId", Order=1)]
		public string BuildDefinitionId {
			get {
				return _buildDefinitionIdField;
			}
			set {
				_buildDefinitionIdField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="label", Order=2)]
		public string Label {
			get {
				return _labelField;
			}
			set {
				_labelField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="description", Order=3)]
		public string Description {
			get {
				return _descriptionField;
			}
			set {
				_descriptionField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="properties", Order=4)]
		public BuildProperty[] Properties {
			get {
				return _propertiesField;
			}
			set {
				_propertiesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="ignoreWarnings", Order=5)]
		public bool IgnoreWarnings {
			get {
				return _ignoreWarningsField;
			}
			set {
				_ignoreWarningsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="configurationElements", Order=6)]
		public BuildConfigurationElement[] ConfigurationElements {
			get {
				return _configurationElementsField;
			}
			set {
				_configurationElementsField = value;
			}
		}
	}
	
	/// <summary>
	/// Declares no members of its own, so it serializes only what AuditableHandle holds. It is one
	/// of the two kinds of object an IBuildEngineHandle member can carry.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildEngineHandle : com.ibm.team.repository.AuditableHandle, IBuildEngineHandle {
	}
	
	/// <summary>
	/// Full engine item that also implements IBuildEngineHandle, so BuildRequest.Handler or
	/// PotentialHandlers can hold either this or a BuildEngineHandle.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildEngine : com.ibm.team.repository.Auditable, IBuildEngineHandle {
		
		private bool _supportsCancellationField;
		
		/// <summary>
		/// A long with no unit fixed by this class. Zero and negative values are stored and
		/// serialized unchanged, so any range rule has to live in the code that reads it.
		/// </summary>
		private long _engineContactIntervalField;
		
		private bool _useTeamSchedulerField;
		
		/// <summary>
		/// Handles to the definitions this engine lists. Null and an empty array are both possible
		/// and stay distinct. Nothing here stops the same definition from appearing twice.
		/// </summary>
		private IBuildDefinitionHandle[] _supportedBuildDefinitionsField;
		
		/// <summary>
		/// Points to a separate BuildEngineActivity item, a SimpleItem that keeps the lastContact
		/// string. The engine does not embed that value directly.
		/// </summary>
		private IBuildEngineActivityHandle _buildEngineActivityField;
		
		private string _idField;
		
		/// <summary>
		/// Defaults to false when the active element is missing on input, because the field has no
		/// initializer.
		/// </summary>
		private bool _activeField;
		
		private com.ibm.team.process.IProcessAreaHandle _processAreaField;
		
		/// <summary>
		/// Engine properties and configuration elements use the same element types as on
		/// BuildDefinition, but sit at Orders 9 and 10 here.
		/// </summary>
		private BuildProperty[] _propertiesField;
		
		private BuildConfigurationElement[] _configurationElementsField;
		
		private string _descriptionField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="supportsCancellation", Order=1)]
		public bool SupportsCancellation {
			get {
				return _supportsCancellationField;
			}
			set {
				_supportsCancellationField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="engineContactInterval", Order=2)]
		public long EngineContactInterval {
			get {
				return _engineContactIntervalField;
			}
			set {
				_engineContactIntervalField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="useTeamScheduler", Order=3)]
		public bool UseTeamScheduler {
			get {
				return _useTeamSchedulerField;
			}
			set {
				_useTeamSchedulerField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="supportedBuildDefinitions", Order=4)]
		public IBuildDefinitionHandle[] SupportedBuildDefinitions {
			get {
				return _supportedBuildDefinitionsField;
			}
			set {
				_supportedBuildDefinitionsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildEngineActivity", Order=5)]
		public IBuildEngineActivityHandle BuildEngineActivity {
			get {
				return _buildEngineActivityField;
			}
			set {
				_buildEngineActivityField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="id", Order=6)]
		public string Id {
			get {
				return _idField;
			}
			set {
				_idField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="active", Order=7)]
		public bool Active {
			get {
				return _activeField;
			}
			set {
				_activeField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="processArea", Order=8)]
		public com.ibm.team.process.IProcessAreaHandle ProcessArea {
			get {
				return _processAreaField;
			}
			set {
				_processAreaField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="properties", Order=9)]
		public BuildProperty[] Properties {
			get {
				return _propertiesField;
			}
			set {
				_propertiesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="configurationElements", Order=10)]
		public BuildConfigurationElement[] ConfigurationElements {
			get {
				return _configurationElementsField;
			}
			set {
				_configurationElementsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="description", Order=11)]
		public string Description {
			get {
				return _descriptionField;
			}
			set {
				_descriptionField = value;
			}
		}
	}
	
	/// <summary>
	/// Empty handle subclass of SimpleItemHandle, the counterpart of BuildEngineActivity for
	/// members typed IBuildEngineActivityHandle.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildEngineActivityHandle : com.ibm.team.repository.SimpleItemHandle, IBuildEngineActivityHandle {
	}
	
	/// <summary>
	/// Holds a single string member on top of SimpleItem. Its base is SimpleItem, not Auditable
	/// like BuildEngine.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildEngineActivity : com.ibm.team.repository.SimpleItem, IBuildEngineActivityHandle {
		
		/// <summary>
		/// Stored as a string, not a date type. Nothing here parses or checks its format, so
		/// comparisons between values are string comparisons unless the reader converts them.
		/// </summary>
		private string _lastContactField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="lastContact", Order=1)]
		public string LastContact {
			get {
				return _lastContactField;
			}
			set {
				_lastContactField = value;
			}
		}
	}
	
	/// <summary>
	/// Folder item whose Parent is another BuildFolder held inline, not a handle. Serializing a
	/// folder writes its whole ancestor chain nested inside it. With default DataContractSerializer
	/// settings, a folder that ends up as its own ancestor forms a cycle, and serialization throws.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildFolder : com.ibm.team.repository.SimpleItem {
		
		private string _nameField;
		
		/// <summary>
		/// Null is the only way to end the Parent chain. A deep hierarchy produces an equally deep
		/// nesting of parent elements.
		/// </summary>
		private BuildFolder _parentField;
		
		/// <summary>
		/// A full ProcessArea object rather than the IProcessAreaHandle the other classes here use,
		/// so its data is written in full with each folder.
		/// </summary>
		private com.ibm.team.process.ProcessArea _processAreaField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="name", Order=1)]
		public string Name {
			get {
				return _nameField;
			}
			set {
				_nameField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="parent", Order=2)]
		public BuildFolder Parent {
			get {
				return _parentField;
			}
			set {
				_parentField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="processArea", Order=3)]
		public com.ibm.team.process.ProcessArea ProcessArea {
			get {
				return _processAreaField;
			}
			set {
				_processAreaField = value;
			}
		}
	}
	
	/// <summary>
	/// Pairs a folder with an item, both held as full objects. Folder drags in its parent chain,
	/// and Item may be any Item subtype the serializer is prepared to write.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildFolderEntry : com.ibm.team.repository.SimpleItem {
		
		private BuildFolder _folderField;
		
		private com.ibm.team.repository.Item _itemField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="folder", Order=1)]
		public BuildFolder Folder {
			get {
				return _folderField;
			}
			set {
				_folderField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="item", Order=2)]
		public com.ibm.team.repository.Item Item {
			get {
				return _itemField;
			}
			set {
				_itemField = value;
			}
		}
	}
	
	/// <summary>
	/// One named property as a value object, reused across definitions, engines, schedules and
	/// secrets. All its members are plain except genericEditAllowed, which is nullable and defaults
	/// to true through GenericEditAllowed at the end of the class.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildProperty : com.ibm.team.repository.dtos.Value {
		
		private string _nameField;
		
		private string _valueField;
		
		private string _descriptionField;
		
		/// <summary>
		/// Kind is a free string. Nothing here limits it to a set of values or checks Value against
		/// it.
		/// </summary>
		private string _kindField;
		
		private bool _requiredField;
		
		/// <summary>
		/// Null is meaningful here: it means genericEditAllowed was absent or never set.
		/// GenericEditAllowed turns that null into true.
		/// </summary>
		private System.Nullable<bool> _genericEditAllowedInternalField;
		
		private string _labelField;
		
		/// <summary>
		/// WellKnown, ScheduleOverride, Hidden and Required are plain bools, so unlike
		/// genericEditAllowed each reads as false when missing from input.
		/// </summary>
		private bool _wellKnownField;
		
		private bool _scheduleOverrideField;
		
		private bool _hiddenField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="name", Order=1)]
		public string Name {
			get {
				return _nameField;
			}
			set {
				_nameField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="value", Order=2)]
		public string Value {
			get {
				return _valueField;
			}
			set {
				_valueField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="description", Order=3)]
		public string Description {
			get {
				return _descriptionField;
			}
			set {
				_descriptionField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="kind", Order=4)]
		public string Kind {
			get {
				return _kindField;
			}
			set {
				_kindField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="required", Order=5)]
		public bool Required {
			get {
				return _requiredField;
			}
			set {
				_requiredField = value;
			}
		}
		
		/// <summary>
		/// This member is the one actually written under the name genericEditAllowed. Keeping it
		/// nullable lets a reader tell whether the value was sent at all. Assigning null here puts
		/// the property back into its default-true state.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="genericEditAllowed", Order=6)]
		public System.Nullable<bool> _genericEditAllowedInternal {
			get {
				return _genericEditAllowedInternalField;
			}
			set {
				_genericEditAllowedInternalField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="label", Order=7)]
		public string Label {
			get {
				return _labelField;
			}
			set {
				_labelField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="wellKnown", Order=8)]
		public bool WellKnown {
			get {
				return _wellKnownField;
			}
			set {
				_wellKnownField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="scheduleOverride", Order=9)]
		public bool ScheduleOverride {
			get {
				return _scheduleOverrideField;
			}
			set {
				_scheduleOverrideField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="hidden", Order=10)]
		public bool Hidden {
			get {
				return _hiddenField;
			}
			set {
				_hiddenField = value;
			}
		}
		
		/// <summary>
		/// Carries no DataMember attribute, so the data-contract serializer skips it, and all wire
		/// traffic goes through _genericEditAllowedInternal.
		/// </summary>
		public bool GenericEditAllowed {
			get {
				// Worked cases: when the backing value is null, HasValue is false and the result
				// is true. When it is false the result is false, and when it is true the result is
				// true. The cast from bool? cannot throw, because both branches of the conditional
				// are non-null.
				System.Nullable<bool> retVal = _genericEditAllowedInternal;
				return ((bool)((retVal.HasValue ? retVal : true)));
			}
			// Any assignment through this setter stores a non-null bool, so the null state and its
			// default are lost. Clearing it again means assigning null to
			// _genericEditAllowedInternal directly.
			set {
				_genericEditAllowedInternal = value;
			}
		}
	}
	
	/// <summary>
	/// Empty handle subclass of AuditableHandle, used where only a reference to a request is
	/// written, for example in BuildResult.BuildRequests.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildRequestHandle : com.ibm.team.repository.AuditableHandle, IBuildRequestHandle {
	}
	
	/// <summary>
	/// Request item linking an initiator, a chosen handler, its potential handlers and a result.
	/// The definition data is embedded by value through BuildDefinitionInstance. BuildResult points
	/// back through an array of request handles, and nothing here keeps the two directions
	/// consistent.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildRequest : com.ibm.team.repository.Auditable, IBuildRequestHandle {
		
		/// <summary>
		/// Reads as false when the processed element is absent on input.
		/// </summary>
		private bool _processedField;
		
		/// <summary>
		/// Two separate contributor handles. Nothing here requires them to differ, or the handling
		/// one to be set.
		/// </summary>
		private com.ibm.team.repository.IContributorHandle _initiatingContributorField;
		
		private com.ibm.team.repository.IContributorHandle _handlingContributorField;
		
		private IBuildResultHandle _buildResultField;
		
		/// <summary>
		/// Nothing here checks that Handler is one of PotentialHandlers. It may be null while the
		/// array is filled, or the reverse.
		/// </summary>
		private IBuildEngineHandle[] _potentialHandlersField;
		
		private IBuildEngineHandle _handlerField;
		
		private BuildAction _buildActionField;
		
		private BuildDefinitionInstance _buildDefinitionInstanceField;
		
		/// <summary>
		/// Stored as a string, like BuildEngineActivity.LastContact, with no parsing or format
		/// check here.
		/// </summary>
		private string _createdField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="processed", Order=1)]
		public bool Processed {
			get {
				return _processedField;
			}
			set {
				_processedField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="initiatingContributor", Order=2)]
		public com.ibm.team.repository.IContributorHandle InitiatingContributor {
			get {
				return _initiatingContributorField;
			}
			set {
				_initiatingContributorField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="handlingContributor", Order=3)]
		public com.ibm.team.repository.IContributorHandle HandlingContributor {
			get {
				return _handlingContributorField;
			}
			set {
				_handlingContributorField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildResult", Order=4)]
		public IBuildResultHandle BuildResult {
			get {
				return _buildResultField;
			}
			set {
				_buildResultField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="potentialHandlers", Order=5)]
		public IBuildEngineHandle[] PotentialHandlers {
			get {
				return _potentialHandlersField;
			}
			set {
				_potentialHandlersField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="handler", Order=6)]
		public IBuildEngineHandle Handler {
			get {
				return _handlerField;
			}
			set {
				_handlerField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildAction", Order=7)]
		public BuildAction BuildAction {
			get {
				return _buildActionField;
			}
			set {
				_buildActionField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildDefinitionInstance", Order=8)]
		public BuildDefinitionInstance BuildDefinitionInstance {
			get {
				return _buildDefinitionInstanceField;
			}
			set {
				_buildDefinitionInstanceField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="created", Order=9)]
		public string Created {
			get {
				return _createdField;
			}
			set {
				_createdField = value;
			}
		}
	}
	
	/// <summary>
	/// Value object for building a request. It names a definition by handle and carries property
	/// changes as two separate arrays: one for new or modified properties, one for deleted ones.
	/// Nothing here stops the same property from appearing in both.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildRequestParams : com.ibm.team.repository.dtos.Value {
		
		private IBuildDefinitionHandle _buildDefinitionField;
		
		private BuildProperty[] _newOrModifiedBuildPropertiesField;
		
		private BuildProperty[] _deletedBuildPropertiesField;
		
		/// <summary>
		/// Each of these flags reads as false when omitted from input, so a sender must set
		/// AllowDuplicateRequests, PersonalBuild or StartBuild explicitly to get true.
		/// </summary>
		private bool _allowDuplicateRequestsField;
		
		private bool _personalBuildField;
		
		/// <summary>
		/// Same element name potentialHandlers as on BuildRequest, but Order 6 here versus 5 there.
		/// </summary>
		private IBuildEngineHandle[] _potentialHandlersField;
		
		private bool _startBuildField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildDefinition", Order=1)]
		public IBuildDefinitionHandle BuildDefinition {
			get {
				return _buildDefinitionField;
			}
			set {
				_buildDefinitionField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="newOrModifiedBuildProperties", Order=2)]
		public BuildProperty[] NewOrModifiedBuildProperties {
			get {
				return _newOrModifiedBuildPropertiesField;
			}
			set {
				_newOrModifiedBuildPropertiesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="deletedBuildProperties", Order=3)]
		public BuildProperty[] DeletedBuildProperties {
			get {
				return _deletedBuildPropertiesField;
			}
			set {
				_deletedBuildPropertiesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="allowDuplicateRequests", Order=4)]
		public bool AllowDuplicateRequests {
			get {
				return _allowDuplicateRequestsField;
			}
			set {
				_allowDuplicateRequestsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="personalBuild", Order=5)]
		public bool PersonalBuild {
			get {
				return _personalBuildField;
			}
			set {
				_personalBuildField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="potentialHandlers", Order=6)]
		public IBuildEngineHandle[] PotentialHandlers {
			get {
				return _potentialHandlersField;
			}
			set {
				_potentialHandlersField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="startBuild", Order=7)]
		public bool StartBuild {
			get {
				return _startBuildField;
			}
			set {
				_startBuildField = value;
			}
		}
	}
	
	/// <summary>
	/// Empty handle subclass of AuditableHandle. It is what BuildRequest, BuildResultContributions,
	/// CompileContribution and CompilePackage can hold to point at a result without embedding it.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildResultHandle : com.ibm.team.repository.AuditableHandle, IBuildResultHandle {
	}
	
	/// <summary>
	/// Result item holding status, state, timing, label and tags. Its contributions and activities
	/// sit behind handles, so serializing a result does not write them inline unless full objects
	/// are assigned.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildResult : com.ibm.team.repository.Auditable, IBuildResultHandle {
		
		/// <summary>
		/// Status and state are free strings, not enums. Any check against expected values compares
		/// text, and a null is stored as is.
		/// </summary>
		private string _buildStatusField;
		
		private string _buildStateField;
		
		private string _labelField;
		
		/// <summary>
		/// Two longs with no unit fixed by this class. Zero or negative values pass through
		/// unchanged.
		/// </summary>
		private long _buildTimeTakenField;
		
		private long _buildStartTimeField;
		
		private string _summaryField;
		
		/// <summary>
		/// Request handles pointing back to BuildRequest. Null and empty stay distinct, and nothing
		/// here matches them against each request's BuildResult.
		/// </summary>
		private IBuildRequestHandle[] _buildRequestsField;
		
		private bool _ignoreWarningsField;
		
		private IBuildResultContributionsHandle _buildResultContributionsField;
		
		private IBuildDefinitionHandle _buildDefinitionField;
		
		private IBuildActivitiesHandle _buildActivitiesField;
		
		/// <summary>
		/// A single string rather than an array. Any split into separate tags depends on a
		/// convention outside this class.
		/// </summary>
		private string _tagsField;
		
		private bool _deleteAllowedField;
		
		/// <summary>
		/// Reads as false when absent, like DeleteAllowed. It matches the personalBuild element of
		/// BuildRequestParams by name only, and nothing here copies one to the other.
		/// </summary>
		private bool _personalBuildField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildStatus", Order=1)]
		public string BuildStatus {
			get {
				return _buildStatusField;
			}
			set {
				_buildStatusField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildState", Order=2)]
		public string BuildState {
			get {
				return _buildStateField;
			}
			set {
				_buildStateField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="label", Order=3)]
		public string Label {
			get {
				return _labelField;
			}
			set {
				_labelField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildTimeTaken", Order=4)]
		public long BuildTimeTaken {
			get {
				return _buildTimeTakenField;
			}
			set {
				_buildTimeTakenField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildStartTime", Order=5)]
		public long BuildStartTime {
			get {
				return _buildStartTimeField;
			}
			set {
				_buildStartTimeField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="summary", Order=6)]
		public string Summary {
			get {
				return _summaryField;
			}
			set {
				_summaryField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildRequests", Order=7)]
		public IBuildRequestHandle[] BuildRequests {
			get {
				return _buildRequestsField;
			}
			set {
				_buildRequestsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="ignoreWarnings", Order=8)]
		public bool IgnoreWarnings {
			get {
				return _ignoreWarningsField;
			}
			set {
				_ignoreWarningsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildResultContributions", Order=9)]
		public IBuildResultContributionsHandle BuildResultContributions {
			get {
				return _buildResultContributionsField;
			}
			set {
				_buildResultContributionsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildDefinition", Order=10)]
		public IBuildDefinitionHandle BuildDefinition {
			get {
				return _buildDefinitionField;
			}
			set {
				_buildDefinitionField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildActivities", Order=11)]
		public IBuildActivitiesHandle BuildActivities {
			get {
				return _buildActivitiesField;
			}
			set {
				_buildActivitiesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="tags", Order=12)]
		public string Tags {
			get {
				return _tagsField;
			}
			set {
				_tagsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="deleteAllowed", Order=13)]
		public bool DeleteAllowed {
			get {
				return _deleteAllowedField;
			}
			set {
				_deleteAllowedField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="personalBuild", Order=14)]
		public bool PersonalBuild {
			get {
				return _personalBuildField;
			}
			set {
				_personalBuildField = value;
			}
		}
	}
	
	/// <summary>
	/// Value object describing one contribution to a result. It mixes scalar summary fields with an
	/// extended payload held three ways: a type id string, a Content value, a full Item, and an
	/// array of ContributionProperty.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildResultContribution : com.ibm.team.repository.dtos.Value {
		
		private string _labelField;
		
		private string _contributionStatusField;
		
		private long _timeTakenField;
		
		/// <summary>
		/// Plain bool, so a missing impactsPrimaryResult element reads as false.
		/// </summary>
		private bool _impactsPrimaryResultField;
		
		private string _extendedContributionTypeIdField;
		
		/// <summary>
		/// Content held inline as an object. Whether it carries data or only a reference is decided
		/// by the Content type, not here.
		/// </summary>
		private com.ibm.team.repository.Content _extendedContributionDataField;
		
		private string _componentNameField;
		
		/// <summary>
		/// A full Item, not a handle, so whatever Item subtype is assigned is written inline with
		/// each contribution.
		/// </summary>
		private com.ibm.team.repository.Item _extendedContributionField;
		
		private ContributionProperty[] _extendedContributionPropertiesField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="label", Order=1)]
		public string Label {
			get {
				return _labelField;
			}
			set {
				_labelField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="contributionStatus", Order=2)]
		public string ContributionStatus {
			get {
				return _contributionStatusField;
			}
			set {
				_contributionStatusField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="timeTaken", Order=3)]
		public long TimeTaken {
			get {
				return _timeTakenField;
			}
			set {
				_timeTakenField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="impactsPrimaryResult", Order=4)]
		public bool ImpactsPrimaryResult {
			get {
				return _impactsPrimaryResultField;
			}
			set {
				_impactsPrimaryResultField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="extendedContributionTypeId", Order=5)]
		public string ExtendedContributionTypeId {
			get {
				return _extendedContributionTypeIdField;
			}
			set {
				_extendedContributionTypeIdField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="extendedContributionData", Order=6)]
		public com.ibm.team.repository.Content ExtendedContributionData {
			get {
				return _extendedContributionDataField;
			}
			set {
				_extendedContributionDataField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="componentName", Order=7)]
		public string ComponentName {
			get {
				return _componentNameField;
			}
			set {
				_componentNameField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="extendedContribution", Order=8)]
		public com.ibm.team.repository.Item ExtendedContribution {
			get {
				return _extendedContributionField;
			}
			set {
				_extendedContributionField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="extendedContributionProperties", Order=9)]
		public ContributionProperty[] ExtendedContributionProperties {
			get {
				return _extendedContributionPropertiesField;
			}
			set {
				_extendedContributionPropertiesField = value;
			}
		}
	}
	
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildResultContributionsHandle : com.ibm.team.repository.SimpleItemHandle, IBuildResultContributionsHandle {
	}
	
	/// <summary>
	/// Item grouping a result's contributions, reached from BuildResult.BuildResultContributions
	/// and pointing back through its own BuildResult handle. The contributions are held inline as a
	/// value array.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildResultContributions : com.ibm.team.repository.SimpleItem, IBuildResultContributionsHandle {
		
		private BuildResultContribution[] _contributionsField;
		
		/// <summary>
		/// Only a flag. Setting it removes nothing from Contributions, which is still serialized in
		/// full.
		/// </summary>
		private bool _deletedField;
		
		private IBuildResultHandle _buildResultField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="contributions", Order=1)]
		public BuildResultContribution[] Contributions {
			get {
				return _contributionsField;
			}
			set {
				_contributionsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="deleted", Order=2)]
		public bool Deleted {
			get {
				return _deletedField;
			}
			set {
				_deletedField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildResult", Order=3)]
		public IBuildResultHandle BuildResult {
			get {
				return _buildResultField;
			}
			set {
				_buildResultField = value;
			}
		}
	}
	
	/// <summary>
	/// Value object with two keep counts and an on/off flag. Missing elements deserialize to 0 and
	/// false.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildResultPruningPolicy : com.ibm.team.repository.dtos.Value {
		
		/// <summary>
		/// Int counts with no range check here. Negative numbers are stored and serialized exactly
		/// as given.
		/// </summary>
		private int _successfulResultsToKeepField;
		
		private int _failedResultsToKeepField;
		
		private bool _enabledField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="successfulResultsToKeep", Order=1)]
		public int SuccessfulResultsToKeep {
			get {
				return _successfulResultsToKeepField;
			}
			set {
				_successfulResultsToKeepField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="failedResultsToKeep", Order=2)]
		public int FailedResultsToKeep {
			get {
				return _failedResultsToKeepField;
			}
			set {
				_failedResultsToKeepField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="enabled", Order=3)]
		public bool Enabled {
			get {
				return _enabledField;
			}
			set {
				_enabledField = value;
			}
		}
	}
	
	/// <summary>
	/// Schedule value object with a base interval and time, seven weekday flags, an enable flag,
	/// override properties, extra entries and a time zone string.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildSchedule : com.ibm.team.repository.dtos.Value {
		
		private int _buildIntervalField;
		
		/// <summary>
		/// Hour and minute are plain ints with no range check here. For example, BuildHour = 25 or
		/// BuildMinute = -1 is stored and serialized unchanged.
		/// </summary>
		private int _buildHourField;
		
		private int _buildMinuteField;
		
		private bool _buildOnMondayField;
		
		/// <summary>
		/// Declared, and ordered, before Tuesday: Order 5 is Wednesday and 6 is Tuesday. The wire
		/// order is therefore Monday, Wednesday, Tuesday, Thursday and so on. Moving declarations
		/// does not change that, but editing the Order numbers does.
		/// </summary>
		private bool _buildOnWednesdayField;
		
		private bool _buildOnTuesdayField;
		
		private bool _buildOnThursdayField;
		
		private bool _buildOnFridayField;
		
		private bool _buildOnSaturdayField;
		
		private bool _buildOnSundayField;
		
		/// <summary>
		/// Reads as false when absent, so a schedule sent without scheduleEnabled comes back
		/// disabled even if its day flags are true.
		/// </summary>
		private bool _scheduleEnabledField;
		
		private BuildProperty[] _buildSchedulePropertiesField;
		
		/// <summary>
		/// Further entries held inline. BuildScheduleEntry has no extraEntries member of its own,
		/// so the nesting stops at one level.
		/// </summary>
		private BuildScheduleEntry[] _extraEntriesField;
		
		/// <summary>
		/// Free string. Nothing here validates it as a time zone identifier or applies it to
		/// BuildHour and BuildMinute.
		/// </summary>
		private string _timeZoneIDField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildInterval", Order=1)]
		public int BuildInterval {
			get {
				return _buildIntervalField;
			}
			set {
				_buildIntervalField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildHour", Order=2)]
		public int BuildHour {
			get {
				return _buildHourField;
			}
			set {
				_buildHourField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildMinute", Order=3)]
		public int BuildMinute {
			get {
				return _buildMinuteField;
			}
			set {
				_buildMinuteField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnMonday", Order=4)]
		public bool BuildOnMonday {
			get {
				return _buildOnMondayField;
			}
			set {
				_buildOnMondayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnWednesday", Order=5)]
		public bool BuildOnWednesday {
			get {
				return _buildOnWednesdayField;
			}
			set {
				_buildOnWednesdayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnTuesday", Order=6)]
		public bool BuildOnTuesday {
			get {
				return _buildOnTuesdayField;
			}
			set {
				_buildOnTuesdayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnThursday", Order=7)]
		public bool BuildOnThursday {
			get {
				return _buildOnThursdayField;
			}
			set {
				_buildOnThursdayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnFriday", Order=8)]
		public bool BuildOnFriday {
			get {
				return _buildOnFridayField;
			}
			set {
				_buildOnFridayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnSaturday", Order=9)]
		public bool BuildOnSaturday {
			get {
				return _buildOnSaturdayField;
			}
			set {
				_buildOnSaturdayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnSunday", Order=10)]
		public bool BuildOnSunday {
			get {
				return _buildOnSundayField;
			}
			set {
				_buildOnSundayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="scheduleEnabled", Order=11)]
		public bool ScheduleEnabled {
			get {
				return _scheduleEnabledField;
			}
			set {
				_scheduleEnabledField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildScheduleProperties", Order=12)]
		public BuildProperty[] BuildScheduleProperties {
			get {
				return _buildSchedulePropertiesField;
			}
			set {
				_buildSchedulePropertiesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="extraEntries", Order=13)]
		public BuildScheduleEntry[] ExtraEntries {
			get {
				return _extraEntriesField;
			}
			set {
				_extraEntriesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="timeZoneID", Order=14)]
		public string TimeZoneID {
			get {
				return _timeZoneIDField;
			}
			set {
				_timeZoneIDField = value;
			}
		}
	}
	
	/// <summary>
	/// Same fields as BuildSchedule minus scheduleEnabled and extraEntries. Because of that,
	/// buildScheduleProperties is Order 11 here instead of 12, and timeZoneID is Order 12 instead
	/// of 14. Code copying between the two must map by name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildScheduleEntry : com.ibm.team.repository.dtos.Value {
		
		private int _buildIntervalField;
		
		private int _buildHourField;
		
		private int _buildMinuteField;
		
		private bool _buildOnMondayField;
		
		/// <summary>
		/// Keeps the same Wednesday-before-Tuesday Order numbering as BuildSchedule, so both types
		/// write their weekday flags in matching sequence.
		/// </summary>
		private bool _buildOnWednesdayField;
		
		private bool _buildOnTuesdayField;
		
		private bool _buildOnThursdayField;
		
		private bool _buildOnFridayField;
		
		private bool _buildOnSaturdayField;
		
		private bool _buildOnSundayField;
		
		private BuildProperty[] _buildSchedulePropertiesField;
		
		private string _timeZoneIDField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildInterval", Order=1)]
		public int BuildInterval {
			get {
				return _buildIntervalField;
			}
			set {
				_buildIntervalField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildHour", Order=2)]
		public int BuildHour {
			get {
				return _buildHourField;
			}
			set {
				_buildHourField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildMinute", Order=3)]
		public int BuildMinute {
			get {
				return _buildMinuteField;
			}
			set {
				_buildMinuteField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnMonday", Order=4)]
		public bool BuildOnMonday {
			get {
				return _buildOnMondayField;
			}
			set {
				_buildOnMondayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnWednesday", Order=5)]
		public bool BuildOnWednesday {
			get {
				return _buildOnWednesdayField;
			}
			set {
				_buildOnWednesdayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnTuesday", Order=6)]
		public bool BuildOnTuesday {
			get {
				return _buildOnTuesdayField;
			}
			set {
				_buildOnTuesdayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnThursday", Order=7)]
		public bool BuildOnThursday {
			get {
				return _buildOnThursdayField;
			}
			set {
				_buildOnThursdayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnFriday", Order=8)]
		public bool BuildOnFriday {
			get {
				return _buildOnFridayField;
			}
			set {
				_buildOnFridayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnSaturday", Order=9)]
		public bool BuildOnSaturday {
			get {
				return _buildOnSaturdayField;
			}
			set {
				_buildOnSaturdayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildOnSunday", Order=10)]
		public bool BuildOnSunday {
			get {
				return _buildOnSundayField;
			}
			set {
				_buildOnSundayField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildScheduleProperties", Order=11)]
		public BuildProperty[] BuildScheduleProperties {
			get {
				return _buildSchedulePropertiesField;
			}
			set {
				_buildSchedulePropertiesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="timeZoneID", Order=12)]
		public string TimeZoneID {
			get {
				return _timeZoneIDField;
			}
			set {
				_timeZoneIDField = value;
			}
		}
	}
	
	/// <summary>
	/// Empty handle subclass of SimpleItemHandle for members typed IBuildSecretsHandle.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildSecretsHandle : com.ibm.team.repository.SimpleItemHandle, IBuildSecretsHandle {
	}
	
	/// <summary>
	/// Item pairing an owner with a BuildProperty array. Owner is a full Item, so its subtype's
	/// data is written inline, not as a handle.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class BuildSecrets : com.ibm.team.repository.SimpleItem, IBuildSecretsHandle {
		
		private com.ibm.team.repository.Item _ownerField;
		
		private BuildProperty[] _propertiesField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="owner", Order=1)]
		public com.ibm.team.repository.Item Owner {
			get {
				return _ownerField;
			}
			set {
				_ownerField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="properties", Order=2)]
		public BuildProperty[] Properties {
			get {
				return _propertiesField;
			}
			set {
				_propertiesField = value;
			}
		}
	}
	
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class CompileContributionHandle : com.ibm.team.repository.SimpleItemHandle, ICompileContributionHandle {
	}
	
	/// <summary>
	/// Compile summary item with error, warning and class counts and compiler details. The full
	/// error and warning text is held in Content values. Packages and the owning result are reached
	/// through handles.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class CompileContribution : com.ibm.team.repository.SimpleItem, ICompileContributionHandle {
		
		/// <summary>
		/// Counts are plain ints. Nothing here ties ErrorCount or WarningCount to what Errors and
		/// Warnings contain, or to the per-package counts.
		/// </summary>
		private int _errorCountField;
		
		private int _warningCountField;
		
		private com.ibm.team.repository.Content _errorsField;
		
		private int _classCountField;
		
		private string _commandLineField;
		
		private string _compilerNameField;
		
		private string _compilerVersionField;
		
		private com.ibm.team.repository.Content _warningsField;
		
		/// <summary>
		/// Package handles, so the package tree is not serialized inline with the contribution.
		/// Null and empty arrays stay distinct.
		/// </summary>
		private ICompilePackageHandle[] _compilePackagesField;
		
		private IBuildResultHandle _buildResultField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="errorCount", Order=1)]
		public int ErrorCount {
			get {
				return _errorCountField;
			}
			set {
				_errorCountField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="warningCount", Order=2)]
		public int WarningCount {
			get {
				return _warningCountField;
			}
			set {
				_warningCountField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="errors", Order=3)]
		public com.ibm.team.repository.Content Errors {
			get {
				return _errorsField;
			}
			set {
				_errorsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="classCount", Order=4)]
		public int ClassCount {
			get {
				return _classCountField;
			}
			set {
				_classCountField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="commandLine", Order=5)]
		public string CommandLine {
			get {
				return _commandLineField;
			}
			set {
				_commandLineField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="compilerName", Order=6)]
		public string CompilerName {
			get {
				return _compilerNameField;
			}
			set {
				_compilerNameField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="compilerVersion", Order=7)]
		public string CompilerVersion {
			get {
				return _compilerVersionField;
			}
			set {
				_compilerVersionField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="warnings", Order=8)]
		public com.ibm.team.repository.Content Warnings {
			get {
				return _warningsField;
			}
			set {
				_warningsField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="compilePackages", Order=9)]
		public ICompilePackageHandle[] CompilePackages {
			get {
				return _compilePackagesField;
			}
			set {
				_compilePackagesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildResult", Order=10)]
		public IBuildResultHandle BuildResult {
			get {
				return _buildResultField;
			}
			set {
				_buildResultField = value;
			}
		}
	}
	
	/// <summary>
	/// Value object carrying one path string. No other class in this document refers to it.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class CompileOutputFile : com.ibm.team.repository.dtos.Value {
		
		private string _outputFilePathField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="outputFilePath", Order=1)]
		public string OutputFilePath {
			get {
				return _outputFilePathField;
			}
			set {
				_outputFilePathField = value;
			}
		}
	}
	
	/// <summary>
	/// Empty handle subclass of SimpleItemHandle, used for CompileContribution.CompilePackages and
	/// CompilePackage.SubCompilePackages.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class CompilePackageHandle : com.ibm.team.repository.SimpleItemHandle, ICompilePackageHandle {
	}
	
	/// <summary>
	/// Package item that forms a tree through SubCompilePackages handles. Unlike
	/// BuildFolder.Parent, children are not embedded, so serializing one package does not walk the
	/// whole tree.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.build")]
	public class CompilePackage : com.ibm.team.repository.SimpleItem, ICompilePackageHandle {
		
		/// <summary>
		/// Per-package counts. Nothing here sums child package counts into the parent or into
		/// CompileContribution.
		/// </summary>
		private int _errorCountField;
		
		private int _warningCountField;
		
		private int _classCountField;
		
		private string _packageNameField;
		
		/// <summary>
		/// Free string with no fixed set of values enforced here.
		/// </summary>
		private string _packageTypeField;
		
		private ICompilePackageHandle[] _subCompilePackagesField;
		
		/// <summary>
		/// Sources are held inline as an array, so each package writes its own source list with it.
		/// </summary>
		private CompileSource[] _compileSourcesField;
		
		/// <summary>
		/// Back-reference to the owning result. Nothing here checks that it matches the result
		/// referenced by the CompileContribution that lists this package.
		/// </summary>
		private IBuildResultHandle _buildResultField;
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="errorCount", Order=1)]
		public int ErrorCount {
			get {
				return _errorCountField;
			}
			set {
				_errorCountField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="warningCount", Order=2)]
		public int WarningCount {
			get {
				return _warningCountField;
			}
			set {
				_warningCountField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="classCount", Order=3)]
		public int ClassCount {
			get {
				return _classCountField;
			}
			set {
				_classCountField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="packageName", Order=4)]
		public string PackageName {
			get {
				return _packageNameField;
			}
			set {
				_packageNameField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="packageType", Order=5)]
		public string PackageType {
			get {
				return _packageTypeField;
			}
			set {
				_packageTypeField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="subCompilePackages", Order=6)]
		public ICompilePackageHandle[] SubCompilePackages {
			get {
				return _subCompilePackagesField;
			}
			set {
				_subCompilePackagesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="compileSources", Order=7)]
		public CompileSource[] CompileSources {
			get {
				return _compileSourcesField;
			}
			set {
				_compileSourcesField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute(Name="buildResult", Order=8)]
		public IBuildResultHandle BuildResult {
			get {
				return _buildResultField;
			}
			set {
				_buildResultField = value;
			}
		}
	}
}

#pragma warning restore 1591
