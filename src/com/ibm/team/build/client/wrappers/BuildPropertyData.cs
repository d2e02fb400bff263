using System;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// Where a property of a build request stands against the definition's properties.
    /// </summary>
    public enum BuildPropertyStatus
    {
        UNCHANGED,
        NEW,
        MODIFIED,
        Changed,
        UPDATED
    }

    /// <summary>
    /// A build property as the request-build dialog edits it: name, the value shown, the value
    /// sent (InternalValue, e.g. a workspace's item id behind its name), description, kind and
    /// flags. Values of constants this code cannot know are the constants' own names.
    /// </summary>
    public class BuildPropertyData
    {
        /// <summary>Enumerated values are listed in the description as "text {a,b,c}".</summary>
        public const char PULLDOWN_PROPERTY_START_DELIM = '{';
        public const char PULLDOWN_PROPERTY_END_DELIM = '}';
        public const char PULLDOWN_PROPERTY_SEPARATOR_CHAR = ',';

        public const string DEFAULT_HIDDEN_VALUE = "DEFAULT_HIDDEN_VALUE";
        public const string DISABLE_UI_EDIT_PROPERTY = "DISABLE_UI_EDIT_PROPERTY";
        public const string SCHEDULED_PROPERTY = "SCHEDULED_PROPERTY";
        public const string SOURCE_BUILD_WORKSPACE = "SOURCE_BUILD_WORKSPACE";
        public const string STRING_KIND = "STRING_KIND";
        public const string WORKSPACE_KIND = "WORKSPACE_KIND";

        public BuildPropertyData(string name, string value, string description, bool hidden)
            : this(name, value, value, description, hidden, null, true, false)
        {
        }

        public BuildPropertyData(string name, string value, string description, bool hidden, string kind, bool genericEditAllowed, bool required)
            : this(name, value, value, description, hidden, kind, genericEditAllowed, required)
        {
        }

        public BuildPropertyData(string name, string value, string internalValue, string description, bool hidden, string kind)
            : this(name, value, internalValue, description, hidden, kind, true, false)
        {
        }

        public BuildPropertyData(string name, string value, string internalValue, string description, bool hidden, string kind, bool genericEditAllowed, bool required)
        {
            Name = name;
            Value = value;
            InternalValue = internalValue;
            Description = description;
            Hidden = hidden;
            Kind = kind;
            GenericEditAllowed = genericEditAllowed;
            Required = required;
            Status = BuildPropertyStatus.UNCHANGED;
        }

        public string Name { get; set; }
        public string Value { get; set; }
        public string InternalValue { get; set; }
        public string Description { get; set; }
        public bool Hidden { get; set; }
        public string Kind { get; set; }
        public bool GenericEditAllowed { get; set; }
        public bool Required { get; set; }
        public BuildPropertyStatus Status { get; set; }

        /// <summary>
        /// A property whose description lists its values between the pull-down delimiters.
        /// </summary>
        public static bool IsEnumBuildProperty(BuildPropertyData data)
        {
            if (data == null || String.IsNullOrEmpty(data.Description))
            {
                return false;
            }
            int start = data.Description.IndexOf(PULLDOWN_PROPERTY_START_DELIM);
            int end = data.Description.IndexOf(PULLDOWN_PROPERTY_END_DELIM);
            return start != -1 && end > start;
        }
    }
}
