using System;
using System.ComponentModel;
using System.Linq;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.common.services.client;


namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// Tool preferences that can be used to compare two files.
    /// </summary>
    public interface ICompareToolPreferences : IExternalCompareTool
    {
        /// <summary>
        /// Name of the tool, this is just for display purposes.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Display name of the tool, this is just for display purposes.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Do we support the two-way compare of two files.
        /// </summary>
        bool SupportsCompare { get; set; }

        /// <summary>
        /// The executable (full path) to the two-way compare application
        /// for this tool.
        /// </summary>
        string TwoWayExecutable { get; set; }

        /// <summary>
        /// The arguments for when both files are on the local file system.
        /// </summary>
        string TwoWayLocalArguments { get; set; }

        /// <summary>
        /// Any arguments that differ when one file is on the remote server.
        /// </summary>
        string TwoWayRemoteArguments { get; set; }

        /// <summary>
        /// Is this a three-way merge application.
        /// </summary>
        /// <remarks>
        /// Most applications that support two-way compare also support three-
        /// way merge.
        /// </remarks>
        bool SupportsThreeWayCompare { get; set; }

        /// <summary>
        /// Executable to run for three-way merge.
        /// </summary>
        string ThreeWayExecutable { get; set; }

        /// <summary>
        /// Three-way merge arguments.
        /// </summary>
        string ThreeWayArguments { get; set; }

        /// <summary>
        /// Does this tool allow you to just auto-resolve the conflicts.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This is really for when you know there won't be any conficts and
        /// that all the changes can be auto-merged.
        /// </para>
        /// </remarks>
        bool SupportsAuto { get; set; }

        /// <summary>
        /// An executable that can be run to try and auto-resolve the merge
        /// conflicts.  On success this will save the merged file in place and
        /// the the call to this executable will return an error code of '0'.
        /// </summary>
        /// <remarks>
        /// <para>
        /// No user interface should be shown when calling this executable and
        /// the executable should return as soon as it is complete.
        /// </para>
        /// <para>
        /// This will only be called if the <code>SupportsAuto</code>
        /// preference is <code>true</code>.
        /// </para>
        /// </remarks>
        string AutoExecutable { get; set; }

        /// <summary>
        /// Arguments to pass to the <code>AutoExecutable</code> program.
        /// </summary>
        string AutoArguments { get; set; }


        /// <summary>
        /// Make a new copy of this tool preference object.
        /// </summary>
        /// <returns>
        /// The copy.
        /// </returns>
        ICompareToolPreferences Clone();

        /// <summary>
        /// Copy the values in <code>fromTool</code> to this tool preference
        /// object.
        /// </summary>
        /// <param name="fromTool">The tool to copy.</param>
        void PopulateFrom(ICompareToolPreferences fromTool);
    }



    /// <summary>
    /// A base class to represent a compare/diff/merge application that can
    /// execute from the command line/execution line.  This is used to
    /// generically make a call to the compare/diff/merge application while
    /// supporting a lot of flexibility about how arguments and how the correct
    /// application is called.
    /// </summary>
    /// <remarks>
    /// <para>
    /// An example of the generic design is, we support a generic list of
    /// parameters used in locating the assets to compare.  These then allow
    /// our code to supply the application with the appropriate values and get
    /// our application to compare them.
    /// </para>
    /// </remarks>
    public abstract class AbstractCompareToolPreferences : ICompareToolPreferences
    {
        /// <summary>
        /// These prefixes are joined with each tool's KeySuffix to form the stored keys.
        /// ApplyPreference also matches them as they are, so changing any of them changes both the
        /// saved key and what is read back.
        /// </summary>
        public const string KEY_SUPPORTTWOWAYCOMPARE = "supporttwoway_";
        public const string KEY_TWOWAYCOMPAREEXEC = "twowaycompareexec_";
        public const string KEY_TWOWAYLOCALARGS = "twowaylocalargs_";
        public const string KEY_TWOWAYREMOTEARGS = "twowayremoteargs_";
        public const string KEY_SUPPORTTHREEWAYCOMPARE = "supportthreeway_";
        public const string KEY_THREEWAYCOMPAREEXEC = "threewaycompareexec_";
        public const string KEY_THREEWAYCOMPAREARGS = "threewaycompareargs_";
        /// <summary>
        /// This prefix is spelled "reslve" and is used that way both when saving and when reading.
        /// Correcting the spelling would make earlier saved values unreadable.
        /// </summary>
        public const string KEY_SUPPORTAUTORESOLVE = "supportautoreslve_";
        public const string KEY_AUTORESOLVEEXEC = "autoresolveexec_";
        public const string KEY_AUTORESOLVEARGS = "autoresolveargs_";

        /// <summary>
        /// The suffix must be different for every tool type, or two tools would write their
        /// settings under the same keys.
        /// </summary>
        public abstract string KeySuffix();
        /// <summary>
        /// Must return a new object of the concrete type. Clone relies on it to copy settings into
        /// the right subclass.
        /// </summary>
        public abstract ICompareToolPreferences CreateInstance();

        public abstract string GetDefaultName();
        public abstract bool GetDefaultSupportsCompare();
        public abstract string GetDefaultTwoWayCompareExecutable();
        public abstract string GetDefaultTwoWayLocalArgs();
        public abstract string GetDefaultTwoWayRemoteArgsCompare();
        public abstract bool GetDefaultSupportsThreeWayCompare();
        public abstract string GetDefaultThreeWayCompareExecutable();
        public abstract string GetDefaultThreeWayCompareArgs();
        public abstract bool GetDefaultSupportsAuto();
        public abstract string GetDefaultAutoExecutable();
        public abstract string GetDefaultAutoArgs();

        /// <summary>
        /// Create a new instance of the tool settings.
        /// </summary>
        public AbstractCompareToolPreferences()
        {
            // SetDefault is virtual and runs here, before any subclass constructor body, so the
            // default getters it calls must return constants and never depend on fields that a
            // subclass constructor sets.
            SetDefault();
        }

        #region ICompareToolPreferences Interface Methods
        /// <summary>
        /// Make a copy of this tool instance.
        /// </summary>
        /// <returns>The copy.</returns>
        public ICompareToolPreferences Clone()
        {
            // CreateInstance returns a fresh object that already holds its own type's defaults.
            // PopulateFrom then overwrites every field, so the copy matches this object whatever
            // the defaults are.
            ICompareToolPreferences returnClone = CreateInstance();
            returnClone.PopulateFrom(this);

            return returnClone;
        }

        /// <summary>
        /// Copy the values from another tool to this tool.
        /// </summary>
        /// <param name="fromTool">The tool to copy from.</param>
        public void PopulateFrom(ICompareToolPreferences fromTool)
        {
            // Every setting is copied one by one, so a property added to the interface must also
            // be added here, or clones will silently keep the default for it. A null fromTool
            // throws before anything is copied. Strings are shared references, which is harmless
            // because strings are immutable.
            Name = fromTool.Name;
            DisplayName = fromTool.DisplayName;
            SupportsCompare = fromTool.SupportsCompare;
            TwoWayExecutable = fromTool.TwoWayExecutable;
            TwoWayLocalArguments = fromTool.TwoWayLocalArguments;
            TwoWayRemoteArguments = fromTool.TwoWayRemoteArguments;
            SupportsThreeWayCompare = fromTool.SupportsThreeWayCompare;
            ThreeWayExecutable = fromTool.ThreeWayExecutable;
            ThreeWayArguments = fromTool.ThreeWayArguments;
            SupportsAuto = fromTool.SupportsAuto;
            AutoExecutable = fromTool.AutoExecutable;
            AutoArguments = fromTool.AutoArguments;
        }
        
        #endregion
    
        #region Public Properties

        /// <summary>
        /// The name of the tool.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The display name of the tool.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Do we support the two-way compare of two files.
        /// </summary>
        public bool SupportsCompare { get; set; }

        /// <summary>
        /// The executable for two-way compare.
        /// </summary>
        public string TwoWayExecutable { get; set; }

        /// <summary>
        /// The arguments for calling the two-way compare of local files.
        /// </summary>
        public string TwoWayLocalArguments { get; set; }

        /// <summary>
        /// The arguments for calling two-way compare involving a server file.
        /// </summary>
        public string TwoWayRemoteArguments { get; set; }

        /// <summary>
        /// Does this tool support three-way merge.
        /// </summary>
        public bool SupportsThreeWayCompare { get; set; }

        /// <summary>
        /// The executable for three-way merge.
        /// </summary>
        public string ThreeWayExecutable { get; set; }

        /// <summary>
        /// The arguments for calling three-way merge.
        /// </summary>
        public string ThreeWayArguments { get; set; }

        /// <summary>
        /// Does this tool support auto-resolve capabilities.
        /// </summary>
        public bool SupportsAuto { get; set; }

        /// <summary>
        /// The executable to use for auto-resolve support.
        /// </summary>
        public string AutoExecutable { get; set; }

        /// <summary>
        /// The arguments to pass when using auto-resolve.
        /// </summary>
        public string AutoArguments { get; set; }

        #endregion


        #region Protected/Public Preference Key Generation methods

        /// <summary>
        /// Create the field key for whether we support comparing two files
        /// using this tool.
        /// </summary>
        /// <returns>
        /// The key.
        /// </returns>
        public virtual string KeySupportTwoWayCompare()
        {
            // Each key is a fixed prefix plus the tool's suffix. For example, the Beyond Compare
            // suffix "bc" turns this prefix into "supporttwoway_bc". The method is virtual so that
            // one tool can supply a different key.
            return KEY_SUPPORTTWOWAYCOMPARE + KeySuffix();
        }

        /// <summary>
        /// Create the field key for the executable path for compare.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeyTwoWayCompareExecutable()
        {
            // For example, "twowaycompareexec_" + "kdiff3" gives "twowaycompareexec_kdiff3".
            return KEY_TWOWAYCOMPAREEXEC + KeySuffix();
        }

        /// <summary>
        /// Create the field key for the compare arguments for when both
        /// files are on the local system.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeyTwoWayLocalArgs()
        {
            return KEY_TWOWAYLOCALARGS + KeySuffix();
        }

        /// <summary>
        /// Create the field key for the compare arguments for when one of the
        /// files is located on the server.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeyTwoWayRemoteArgs()
        {
            return KEY_TWOWAYREMOTEARGS + KeySuffix();
        }

        /// <summary>
        /// Create the field key for whether three-way merge is supported.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeySupportThreeWayCompare()
        {
            return KEY_SUPPORTTHREEWAYCOMPARE + KeySuffix();
        }

        /// <summary>
        /// Create the field key for the three-way merge executable.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeyThreeWayCompareExecutable()
        {
            return KEY_THREEWAYCOMPAREEXEC + KeySuffix();
        }

        /// <summary>
        /// Create the field key for the three-way merge arguments.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeyThreeWayCompareArgs()
        {
            return KEY_THREEWAYCOMPAREARGS + KeySuffix();
        }

        /// <summary>
        /// Create the field key for auto-resolve support.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeySupportAuto()
        {
            return KEY_SUPPORTAUTORESOLVE + KeySuffix();
        }

        /// <summary>
        /// Create the field key for the auto-resovle executable.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeyAutoExecutable()
        {
            return KEY_AUTORESOLVEEXEC + KeySuffix();
        }

        /// <summary>
        /// Create the field key for the auto-resolve arguments.
        /// </summary>
        /// <returns>The key.</returns>
        public string KeyAutoArgs()
        {
            return KEY_AUTORESOLVEARGS + KeySuffix();
        }

        #endregion


        /// <summary>
        /// Put this preference intance back into the factory default state.
        /// </summary>
        public virtual void SetDefault()
        {
            Name = GetDefaultName();
            // DisplayName has no default getter of its own and always starts equal to Name. For
            // the empty tool both are therefore the empty string.
            DisplayName = Name;
            SupportsCompare = GetDefaultSupportsCompare();
            TwoWayExecutable = GetDefaultTwoWayCompareExecutable();
            TwoWayLocalArguments = GetDefaultTwoWayLocalArgs();
            TwoWayRemoteArguments = GetDefaultTwoWayRemoteArgsCompare();
            SupportsThreeWayCompare = GetDefaultSupportsThreeWayCompare();
            ThreeWayExecutable = GetDefaultThreeWayCompareExecutable();
            ThreeWayArguments = GetDefaultThreeWayCompareArgs();
            SupportsAuto = GetDefaultSupportsAuto();
            AutoExecutable = GetDefaultAutoExecutable();
            AutoArguments = GetDefaultAutoArgs();
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultSupportsCompare()
        {
            // Booleans compare directly, so only a changed flag makes this return false.
            return SupportsCompare == GetDefaultSupportsCompare();
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultTwoWayCompareExecutable()
        {
            // Static String.Equals is ordinal and null-safe: two nulls count as equal, while null
            // and "" do not. A value cleared to null therefore does not count as the default even
            // when the default is empty.
            return String.Equals(TwoWayExecutable, GetDefaultTwoWayCompareExecutable());
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultTwoWayLocalArgs()
        {
            return String.Equals(TwoWayLocalArguments, GetDefaultTwoWayLocalArgs());
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultTwoWayRemoteArgs()
        {
            // Uses the same null rule as the other string checks: null is not equal to an empty
            // default.
            return String.Equals(TwoWayRemoteArguments,
                GetDefaultTwoWayRemoteArgsCompare());
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultSupportsThreeWayCompare()
        {
            return SupportsThreeWayCompare == GetDefaultSupportsThreeWayCompare();
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultThreeWayCompareExecutable()
        {
            return String.Equals(ThreeWayExecutable,
                GetDefaultThreeWayCompareExecutable());
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultThreeWayCompareArgs()
        {
            return String.Equals(ThreeWayArguments, GetDefaultThreeWayCompareArgs());
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultSupportsAuto()
        {
            return SupportsAuto == GetDefaultSupportsAuto();
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultAutoExecutable()
        {
            return String.Equals(AutoExecutable, GetDefaultAutoExecutable());
        }

        /// <summary>
        /// Is this preference instance equal to the factory defaults.
        /// </summary>
        /// <returns><code>true</code> if equal.</returns>
        public bool IsDefaultAutoArgs()
        {
            return String.Equals(AutoArguments, GetDefaultAutoArgs());
        }

        /// <summary>
        /// Apply a bit of persisted properties data to this object.
        /// </summary>
        /// <param name="key">The key being set.</param>
        /// <param name="value">The value for the key.</param>
        public void ApplyPreference(string key, string value)
        {
            // The key is matched exactly against the bare prefix constants, not against the
            // suffixed keys that the Key methods build, so a key such as "twowaycompareexec_bc"
            // falls through. Any key that matches no case is ignored and leaves this object
            // unchanged.
            switch (key)
            {
                case KEY_SUPPORTTWOWAYCOMPARE:
                    bool supportsCompare;

                    // bool.TryParse accepts "true" or "false" in any case, with surrounding white
                    // space. For any other text, including null or empty, the current value stays
                    // as it is, so a bad stored value keeps whatever the value was before.
                    if (bool.TryParse(value, out supportsCompare))
                    {
                        SupportsCompare = supportsCompare;
                    }
                    break;
                case KEY_TWOWAYCOMPAREEXEC:
                    // String values are taken as given. A null or empty value replaces the current
                    // setting and is never replaced by the default.
                    TwoWayExecutable = value;
                    break;
                case KEY_TWOWAYLOCALARGS:
                    TwoWayLocalArguments = value;
                    break;
                case KEY_TWOWAYREMOTEARGS:
                    TwoWayRemoteArguments = value;
                    break;
                case KEY_SUPPORTTHREEWAYCOMPARE:
                    bool supportsThree;

                    // Same rule as above: unparsable text keeps the current three-way flag.
                    if (bool.TryParse(value, out supportsThree))
                    {
                        SupportsThreeWayCompare = supportsThree;
                    }
                    break;
                case KEY_THREEWAYCOMPAREEXEC:
                    ThreeWayExecutable = value;
                    break;
                case KEY_THREEWAYCOMPAREARGS:
                    ThreeWayArguments = value;
                    break;
                case KEY_SUPPORTAUTORESOLVE:
                    bool supportsAuto;

                    // Same rule as above: unparsable text keeps the current auto-resolve flag.
                    if (bool.TryParse(value, out supportsAuto))
                    {
                        SupportsAuto = supportsAuto;
                    }
                    break;
                case KEY_AUTORESOLVEEXEC:
                    AutoExecutable = value;
                    break;
                case KEY_AUTORESOLVEARGS:
                    AutoArguments = value;
                    break;
            }
        }
    }
    
    /// <summary>
    /// These are the different comparison operations we can execute with
    /// the tooling.
    /// </summary>
    public enum CompareOperation
    {
        /// <summary>
        /// Two way compare/diff of two files.
        /// </summary>
        TWO_WAY,

        /// <summary>
        /// Two way compare/diff of two files, but one of the files is
        /// actually from a server.
        /// </summary>
        TWO_WAY_REMOTE,

        /// <summary>
        /// Three way merge between three files.
        /// </summary>
        THREE_WAY,

        /// <summary>
        /// Perform an auto merge...if available.
        /// </summary>
        AUTO
    }


    /// <summary>
    /// Preferences for a tool that has no applications configured.
    /// </summary>
    public class EmptyToolPreferences : AbstractCompareToolPreferences
    {
        #region Default Constants
        /// <summary>
        /// Two-way compare is marked as supported even though no executable or arguments are set,
        /// so whoever uses this tool has to look at the executable and not only at the flag.
        /// </summary>
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = false;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "";
        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE = false;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE = "";
        private const string DEFAULT_AUTO_RESOLVE_ARGS = "";
        #endregion


        /// <summary>
        /// Default tool name.
        /// </summary>
        /// <returns>The name.</returns>
        public override string GetDefaultName()
        {
            // The empty tool has an empty name. Since SetDefault copies the name, its display name
            // is empty too.
            return String.Empty;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }

        /// <summary>
        /// We store special preference values for the empty tool.
        /// </summary>
        /// <returns>The key suffix.</returns>
        public override string KeySuffix()
        {
            // Gives keys such as "twowaycompareexec_empty".
            return "empty";
        }


        /// <summary>
        /// Create a new instance of the this preference.
        /// </summary>
        /// <returns>The new instance.</returns>
        public override ICompareToolPreferences CreateInstance()
        {
            // Returns the concrete type so that Clone gives back an EmptyToolPreferences.
            return new EmptyToolPreferences();
        }
    }
    
    /// <summary>
    /// The preferences for Beyond Compare.
    /// </summary>
    public class BeyondComparePreferences : AbstractCompareToolPreferences
    {
        #region Default Constants
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\Beyond Compare 3\\BComp.exe";
        /// <summary>
        /// Text in the form ${name} is stored literally as part of the argument string. Each path
        /// and title is wrapped in quotes so that values containing spaces reach the tool as a
        /// single argument. The local form leaves the left file editable and makes only the right
        /// one read-only.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /rightreadonly";
        /// <summary>
        /// When one file comes from the server, both sides are opened read-only.
        /// </summary>
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /leftreadonly /rightreadonly";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\Beyond Compare 3\\BComp.exe";
        /// <summary>
        /// The argument order is left, right, ancestor, merge output, and title1 to title4 follow
        /// that same order.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "\"${file1Path}\" \"${file2Path}\" \"${ancestorFilePath}\" \"${mergeFilePath}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /title3=\"${ancestorFileTitle}\" /title4=\"${mergeFileTitle}\"";
        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE = "C:\\Program Files\\Beyond Compare 3\\BComp.exe";
        /// <summary>
        /// The auto form names the ancestor as /center and the output as /mergeoutput, and adds
        /// /automerge so that the tool runs without user interaction.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS = "\"${file1Path}\" \"${file2Path}\" /center=\"${ancestorFilePath}\" /mergeoutput=\"${mergeFilePath}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /title3=\"${ancestorFileTitle}\" /title4=\"${mergeFileTitle}\" /automerge";
        #endregion

        /// <summary>
        /// We store special preference values for Beyond Compare.
        /// </summary>
        /// <returns>The key suffix.</returns>
        public override string KeySuffix()
        {
            // Gives keys such as "autoresolveexec_bc".
            return "bc";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultName()
        {
            return "Beyond Compare";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }


        /// <summary>
        /// Create a new instance of the this preference.
        /// </summary>
        /// <returns>The new instance.</returns>
        public override ICompareToolPreferences CreateInstance()
        {
            return new BeyondComparePreferences();
        }
    }


    /// <summary>
    /// Preferences for KDiff3.
    /// </summary>
    public class KDiff3Preferences : AbstractCompareToolPreferences
    {
        #region Default Constants
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\KDiff3\\kdiff3.exe";
        /// <summary>
        /// Unlike the other tools, the local two-way form also passes an --output path, which uses
        /// the merge file placeholder.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\" --L1 \"${file1Title}\" --L2 \"${file2Title}\" --output \"${mergeFilePath}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" --L1 \"${file1Title}\" --L2 \"${file2Title}\"";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\KDiff3\\kdiff3.exe";
        /// <summary>
        /// KDiff3 takes the ancestor first, so --L1 labels the ancestor and --L2 and --L3 label the
        /// two versions.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "\"${ancestorFilePath}\" \"${file1Path}\" \"${file2Path}\" --L1 \"${ancestorFileTitle}\" --L2 \"${file1Title}\" --L3 \"${file2Title}\" --output \"${mergeFilePath}\"";
        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE = "C:\\Program Files\\KDiff3\\kdiff3.exe";
        /// <summary>
        /// This is the three-way form with "-m --auto" added, so the tool merges and writes the
        /// output without showing a window when it can.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS = "\"${ancestorFilePath}\" \"${file1Path}\" \"${file2Path}\" --L1 \"${ancestorFileTitle}\" --L2 \"${file1Title}\" --L3 \"${file2Title}\" --output \"${mergeFilePath}\" -m --auto";
        #endregion

        /// <summary>
        /// We store special preference values for KDiff3.
        /// </summary>
        /// <returns>The key suffix.</returns>
        public override string KeySuffix()
        {
            // Gives keys such as "supportautoreslve_kdiff3".
            return "kdiff3";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultName()
        {
            return "KDiff3";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }


        /// <summary>
        /// Create a new instance of the this preference.
        /// </summary>
        /// <returns>The new instance.</returns>
        public override ICompareToolPreferences CreateInstance()
        {
            return new KDiff3Preferences();
        }
    }


    /// <summary>
    /// Preferences for DiffMerge.
    /// </summary>
    public class DiffMergePreferences : AbstractCompareToolPreferences
    {
        #region Default Constants
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\SourceGear\\DiffMerge\\DiffMerge.exe";
        /// <summary>
        /// Here the flags come before the quoted paths, and both sides are opened read-only even
        /// for local files.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "/ro1 /ro2 /title1=\"${file1Title}\" /title2=\"${file2Title}\" \"${file1Path}\" \"${file2Path}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /leftreadonly /rightreadonly";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\SourceGear\\DiffMerge\\DiffMerge.exe";
        /// <summary>
        /// The files are given in the order first version, ancestor, second version, and the output
        /// is passed with /result.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "/result=\"${mergeFilePath}\" /ro2 /title1=\"${file1Title}\" /title2=\"${file2Title}\" /title3=\"${file2Title}\" \"${file1Path}\" \"${ancestorFilePath}\" \"${file2Path}\"";
        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE = "C:\\Program Files\\SourceGear\\DiffMerge\\DiffMerge.exe";
        /// <summary>
        /// These arguments are the same as the three-way merge arguments, without an extra flag for
        /// automatic runs.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS = "/result=\"${mergeFilePath}\" /ro2 /title1=\"${file1Title}\" /title2=\"${file2Title}\" /title3=\"${file2Title}\" \"${file1Path}\" \"${ancestorFilePath}\" \"${file2Path}\"";
        #endregion

        /// <summary>
        /// We store special preference values for DiffMerge.
        /// </summary>
        /// <returns>The key suffix.</returns>
        public override string KeySuffix()
        {
            // Gives keys such as "autoresolveexec_dm". The two-way support key is the one
            // exception, because it is overridden below.
            return "dm";
        }

        /// <summary>
        /// Note: this is a hack to handle an older value for this preference.
        /// </summary>
        public override string KeySupportTwoWayCompare()
        {
            // This key is fixed text and does not go through KeySuffix, so it differs in case from
            // the other DiffMerge keys ("supporttwoway_DM" against, say, "twowaycompareexec_dm")
            // and will not follow a change to the suffix.
            return "supporttwoway_DM";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultName()
        {
            return "DiffMerge";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }


        /// <summary>
        /// Create a new instance of the this preference.
        /// </summary>
        /// <returns>The new instance.</returns>
        public override ICompareToolPreferences CreateInstance()
        {
            return new DiffMergePreferences();
        }
    }


    /// <summary>
    /// Preferences for P4Merge.
    /// </summary>
    public class P4MergeComparePreferences : AbstractCompareToolPreferences
    {
        #region Default Constants
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\Perforce\\p4merge.exe";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\Perforce\\p4merge.exe";
        /// <summary>
        /// In P4Merge's order, the ancestor comes first, then the second version, then the first
        /// version, then the output path.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "\"${ancestorFilePath}\" \"${file2Path}\" \"${file1Path}\" \"${mergeFilePath}\"";
        /// <summary>
        /// Auto-resolve is off by default, but its executable and arguments are still filled in, so
        /// switching the flag on has values ready to use.
        /// </summary>
        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE = false;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE = "C:\\Program Files\\Perforce\\p4merge.exe";
        private const string DEFAULT_AUTO_RESOLVE_ARGS = "\"${ancestorFilePath}\" \"${file2Path}\" \"${file1Path}\" \"${mergeFilePath}\"";
        #endregion

        /// <summary>
        /// We store special preference values for P4Merge.
        /// </summary>
        /// <returns>The key suffix.</returns>
        public override string KeySuffix()
        {
            // Gives keys such as "threewaycompareargs_p4m".
            return "p4m";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultName()
        {
            return "P4Merge";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }


        /// <summary>
        /// Create a new instance of the this preference.
        /// </summary>
        /// <returns>The new instance.</returns>
        public override ICompareToolPreferences CreateInstance()
        {
            return new P4MergeComparePreferences();
        }
    }


    /// <summary>
    /// Preferences for ClearCase Diff Merge.
    /// </summary>
    public class ClearCaseMergePreferences : AbstractCompareToolPreferences
    {
        #region Default Constants
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\IBM\\RationalSDLC\\ClearCase\\bin\\cleardiffmrg.exe";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\IBM\\RationalSDLC\\ClearCase\\bin\\cleardiffmrg.exe";
        /// <summary>
        /// The ancestor is passed with -base and the output with -out, followed by the two
        /// versions.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "-base \"${ancestorFilePath}\" -out \"${mergeFilePath}\" \"${file1Path}\" \"${file2Path}\"";
        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE = "C:\\Program Files\\IBM\\RationalSDLC\\ClearCase\\bin\\cleardiffmrg.exe";
        /// <summary>
        /// These match the three-way arguments, while the auto flag is on by default.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS = "-base \"${ancestorFilePath}\" -out \"${mergeFilePath}\" \"${file1Path}\" \"${file2Path}\"";
        #endregion

        /// <summary>
        /// We store special preference values for ClearCase.
        /// </summary>
        /// <returns>The key suffix.</returns>
        public override string KeySuffix()
        {
            // Gives keys such as "supportthreeway_ccm".
            return "ccm";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultName()
        {
            return "ClearCase Diff Merge";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }


        /// <summary>
        /// Create a new instance of the this preference.
        /// </summary>
        /// <returns>The new instance.</returns>
        public override ICompareToolPreferences CreateInstance()
        {
            return new ClearCaseMergePreferences();
        }
    }


    /// <summary>
    /// Settings for arbitrary GUI Diff-able applications.
    /// </summary>
    public class CustomToolPreferences : AbstractCompareToolPreferences
    {
        #region Default Constants
        /// <summary>
        /// A custom tool is marked as supporting all three operations but has no commands set, so
        /// it only works once the user fills in the executable and arguments.
        /// </summary>
        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "";
        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE = "";
        private const string DEFAULT_AUTO_RESOLVE_ARGS = "";
        #endregion

        /// <summary>
        /// We store special preference values for custom tools.
        /// </summary>
        /// <returns>The key suffix.</returns>
        public override string KeySuffix()
        {
            // Gives keys such as "autoresolveargs_custom". There is only one suffix for custom
            // tools, so all custom settings share one set of keys.
            return "custom";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultName()
        {
            // This text is what the name and display name show until the user sets them.
            return "<<Custom>>";
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }


        /// <summary>
        /// Create a new instance of the this preference.
        /// </summary>
        /// <returns>The new instance.</returns>
        public override ICompareToolPreferences CreateInstance()
        {
            return new CustomToolPreferences();
        }
    }
}
