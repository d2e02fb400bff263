using System;
using System.Collections.Generic;
using System.Windows.Threading;

using com.ibm.team.foundation.json;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.dto2;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// Base handlers for hooks
    /// </summary>
    public abstract class ScriptingHook
    {
        private const string KEY_TYPE = "TYPE";
        private const string KEY_VALUE = "VALUE";

        //prefix for context
        protected const string TYPE_DATE = "Date";
        protected const string TYPE_LONG = "Long";
        protected const string TYPE_STRING = "String";
        protected const string TYPE_I_WORKSPACE_HANDLE = "IWorkspaceHandle";
        protected const string TYPE_I_COMPONENT_HANDLE = "IComponentHandle";
        protected const string TYPE_I_CHANGE_SET_HANDLE = "IChangeSetHandle";
        protected const string TYPE_WORKSPACE_COMPONENT_STATE = "WorkspaceComponentState";
        protected const string TYPE_LIST = "List";

        //keys for the fields that could be in the json object
        protected const string FIELD_SNAPSHOT = "snapshot";
        protected const string FIELD_WORKSPACE = "workspace";
        protected const string FIELD_COMPONENT = "component";
        protected const string FIELD_STATE = "state";
        protected const string FIELD_STATE_ID = "stateId";
        protected const string FIELD_REPOSITORY = "repositoryUri";

        /// <summary>
        /// Name of the hook
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Input for the hook
        /// </summary>
        public ScriptingMediatorInput Input { get; private set; }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="mediatorInput">The input for the hook.</param>
        public ScriptingHook(ScriptingMediatorInput mediatorInput)
        {
            Input = mediatorInput;
        }

        /// <summary>
        /// InvokeOperation each hook must implement
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="operationArgs"></param>
        /// <param name="callbackMethod"></param>
        /// <param name="dispatcher">The dispatcher to use when firing events.</param>
        /// <returns>Any return value that must be sent back to the browser with the result of the hook. Can be null.</returns>
        public abstract JSONObject invokeOperation(string requestId, object operationArgs, string callbackMethod, Dispatcher dispatcher);

        /// <summary>
        /// Return the basic success result (for hooks that don't have a return)
        /// </summary>
        /// <returns></returns>
        protected JSONObject GetSuccessResult()
        {
            return EmbeddedScriptingMediator.GetSuccessResult();
        }

        /// <summary>
        /// Convert a JSONObject to a Dictionary<string,string>
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected Dictionary<string,string> convertJSONContext(JSONObject context)
        {
            // Keys are compared without regard to case, so two source keys differing only in case
            // would make Add throw.
            Dictionary<string,string> ret = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);

            foreach (string key in context.Keys)
            {
                object value = context.Get(key);
                if (value is string)
                {
                    ret.Add(key,(string)value);
                }
                else if (value is JSONObject) //this can be the case for {"baseline":{"comma":"separated items"}} style contexts
                {
                    JSONObject obj = (JSONObject) value;
                    // The type name taken from the context becomes the prefix of the derived keys,
                    // for example "WorkspaceComponentState.workspace".
                    string objKey = (string) context[KEY_TYPE];

                    if (TYPE_WORKSPACE_COMPONENT_STATE.Equals(context[KEY_TYPE]))
                    {
                        ret.Add(objKey + ".workspace", (string)((JSONObject)obj[FIELD_WORKSPACE])[KEY_VALUE]);
                        ret.Add(objKey + ".component", (string)((JSONObject)obj[FIELD_COMPONENT])[KEY_VALUE]);
                        ret.Add(objKey + ".state", (string)((JSONObject)obj[FIELD_STATE])[KEY_VALUE]);
                    }
                }

                // A context carrying TYPE/VALUE is flattened to one well-known key, so
                // GetParmsContext can find the workspace, component or date directly.
                if (KEY_TYPE.Equals(key))
                {
                    switch ((string)context[KEY_TYPE])
                    {
                        case (TYPE_I_WORKSPACE_HANDLE):
                            ret.Add(FIELD_WORKSPACE,(string)context[KEY_VALUE]);
                            break;
                        case (TYPE_I_COMPONENT_HANDLE):
                            ret.Add(FilesystemClient.COMPONENT,(string)context[KEY_VALUE]);
                            break;
                        case (TYPE_DATE):
                            ret.Add(TYPE_DATE,(string)context[KEY_VALUE]);
                            break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the object field for the given key from the given json object
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        protected object GetField(string fieldName, JSONObject json)
        {
            // A field that is present but not a JSON object makes this cast throw; a missing field
            // gives null.
            JSONObject obj = (JSONObject)json.Get(fieldName);
            if (obj != null)
            {
                return GetObject(obj);
            }
            return null;
        }

        /// <summary>
        /// Gets the list field for the given key from the given json object
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        protected List<object> GetListField(string fieldName, JSONObject json)
        {
            JSONObject obj = (JSONObject)json.Get(fieldName);
            if (obj != null)
            {
                object o = GetObject(obj);
                // Any non-list result, including null, is turned into an empty list so callers can
                // enumerate without checks.
                if (o is List<object>)
                    return (List<object>)o;
            }

            return new List<object>();
        }

        /// <summary>
        /// Gets the given object from json
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private object GetObject(JSONObject json)
        {
            // Each value is wrapped as {"TYPE": name, "VALUE": payload}; with no TYPE there is
            // nothing to convert.
            string type = (string)json.Get(KEY_TYPE);
            return (type != null) ? GetObject(type, json) : null;
        }

        /// <summary>
        /// Gets the given object from json
        /// </summary>
        /// <param name="type"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        private object GetObject(string type, JSONObject json)
        {
            object obj = json.Get(KEY_VALUE);
            if (obj == null)
                return null;

            switch (type)
            {
                case (TYPE_STRING):
                    return (string)obj;
                case (TYPE_LONG):
                    // Long values arrive as strings, so a numeric JSON value would fail this cast.
                    return Convert.ToInt64((string)obj);
                case (TYPE_I_COMPONENT_HANDLE):
                    return CreateComponent(obj);
                case (TYPE_I_WORKSPACE_HANDLE):
                    return CreateWorkspace(obj);
                case (TYPE_I_CHANGE_SET_HANDLE):
                    return CreateChangeSet(obj, json);
                case (TYPE_WORKSPACE_COMPONENT_STATE):
                    return CreateWorkspaceComponentState(obj);
                case (TYPE_DATE):
                    return GetDate(obj);
                case (TYPE_LIST):
                    return GetList(obj);
            }

            // An unrecognised type gives null rather than an error.
            return null;
        }

        /// <summary>
        /// Get a date from the object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private DateTime GetDate(object obj)
        {
            string dateStr = (string)obj;
            Int64 dateLong = Convert.ToInt64(dateStr);
            // -1 stands for no date and is mapped to DateTime.MinValue.
            if (dateLong == -1L)
            {
                return DateTime.MinValue;
            }

            // The value counts milliseconds since the Unix epoch in UTC, for example 86400000
            // becomes 2 Jan 1970 00:00 UTC, then shown in local time.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime date = start.AddMilliseconds(dateLong).ToLocalTime();

            return date;
        }

        /// <summary>
        /// Gets a list from the object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private List<object> GetList(object obj)
        {
            JSONObject json = (JSONObject)obj;

            // One TYPE covers every entry, and each entry is read as a {"VALUE": ...} object of
            // that type.
            string type = (string)json.Get(KEY_TYPE);
            List<object> items = new List<object>();

            var list = (JSONArray)json.Get(KEY_VALUE);
            if (list != null)
            {
                foreach (JSONObject entry in list)
                    items.Add(GetObject(type, entry));
            }
            return items;
        }

        /// <summary>
        /// Creates an ITeamRepository from the given object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private ITeamRepository CreateRepository(object obj)
        {
            if (obj != null)
            {
                return TeamPlatform.GetTeamRepositoryClient().GetTeamRepository((string)obj);
            }
            return null;
        }

        /// <summary>
        /// Creates changeset from given object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private ChangeSet CreateChangeSet(object obj, JSONObject json)
        {
            string itemId = (string)obj;
            string stateId = null;
            // The state id is optional and stays null when it is missing or not a string.
            if (json.Contains(FIELD_STATE_ID))
            {
                stateId = json.Get(FIELD_STATE_ID) as string;
            }
            if (itemId != null)
            {
                return new ChangeSet { ItemId = itemId, StateId = stateId };
            }
            return null;
        }

        /// <summary>
        /// Creates a workspace from the given object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Workspace CreateWorkspace(object obj)
        {
            string itemId = (string)obj;
            if (itemId != null)
            {
                return new Workspace() { ItemId = itemId };
            }

            return null;
        }

        /// <summary>
        /// Creates a component from the given object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Component CreateComponent(object obj)
        {
            string itemId = (string)obj;
            if (itemId != null)
            {
                return new Component() { ItemId = itemId };
            }
            return null;
        }

        /// <summary>
        /// Gets a ParmsContext object from the given context and repositoryURL
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected ParmsContext GetParmsContext(Dictionary<string,string> context, string repositoryUrl)
        {
            // Precedence is baseline first, then change history, then typed TYPE/VALUE contexts;
            // anything else gives null.
            if (context.ContainsKey("baseline"))
            {
                return new ParmsContext()
                {
                    itemId = context["baseline"],
                    repositoryUrl = repositoryUrl,
                    type = "baseline"
                };
            }
            else if (context.ContainsKey(FilesystemClient.CHANGEHISTORY))
            {
                // Change history contexts nest three levels, workspace, then component, then
                // history, and all three keys must be present or the indexer throws.
                return new ParmsContext()
                {
                    itemId = context[FIELD_WORKSPACE],
                    repositoryUrl = repositoryUrl,
                    type = FIELD_WORKSPACE,
                    subContext = new ParmsContext()
                    {
                        repositoryUrl = repositoryUrl,
                        itemId = context[FilesystemClient.COMPONENT],
                        type = FilesystemClient.COMPONENT,
                        subContext = new ParmsContext()
                        {
                            repositoryUrl = repositoryUrl,
                            itemId = context[FilesystemClient.CHANGEHISTORY],
                            type = FilesystemClient.CHANGEHISTORY
                        }
                    }
                };
            }
            else if (context.ContainsKey(KEY_TYPE))
            {
                string type = context[KEY_TYPE];

                if (type.Equals(TYPE_I_WORKSPACE_HANDLE))
                {
                    return new ParmsContext()
                    {
                        itemId = context[KEY_VALUE],
                        repositoryUrl = repositoryUrl,
                        type = FIELD_WORKSPACE
                    };
                }
                else if (type.Equals(TYPE_WORKSPACE_COMPONENT_STATE))
                {
                    // Reads the prefixed keys that convertJSONContext writes for a workspace
                    // component state, with the state parsed as a long.
                    return new ParmsContext()
                    {
                        itemId = context[TYPE_WORKSPACE_COMPONENT_STATE + "." + FIELD_WORKSPACE],
                        repositoryUrl = repositoryUrl,
                        type = "historyreference",
                        state = Convert.ToInt64(context[TYPE_WORKSPACE_COMPONENT_STATE + "." + FIELD_STATE]),
                        subContext = new ParmsContext()
                        {
                            repositoryUrl = repositoryUrl,
                            type = FilesystemClient.COMPONENT,
                            itemId = context[TYPE_WORKSPACE_COMPONENT_STATE + "." + FIELD_COMPONENT]
                        }
                    };
                }
            }
            
            return null;
        }

        /// <summary>
        /// Gets a workspace component state from the given object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected WorkspaceComponentState CreateWorkspaceComponentState(object obj)
        {
            JSONObject json = (JSONObject)obj;
            // All three parts are required; a partial state gives null, and callers that then
            // dereference it will throw.
            if (!json.Contains(FIELD_WORKSPACE) || !json.Contains(FIELD_COMPONENT) || !json.Contains(FIELD_STATE))
                return null;

            return new WorkspaceComponentState()
            {
                Workspace = (Workspace)GetField(FIELD_WORKSPACE, json),
                Component = (Component)GetField(FIELD_COMPONENT, json),
                State = (long)GetField(FIELD_STATE, json)
            };
        }
    }
}
