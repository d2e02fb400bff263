// Stand-in build services, part two (a partial of BuildServices): what the build result editor's
// Activities, JUnit and Compile tabs read. Written from the client's callers only (the build
// client's activities, JUnit and compile calls and the DTOs they read). It keeps the activities a
// build declares for a result (label, start, time taken, parent), the JUnit test suites (test
// classes with their test cases, a failure's or error's text kept as content) and the compile
// contributions (packages with their sub-packages and sources with their errors and warnings) a
// build declares; a result names a suite or compile contribution through a contribution
// (AddContribution with its item). It answers resource/itemOid/com.ibm.team.build.BuildActivities/
// <activities item id> (a result's activities item is named after it), .../JUnitTestSuiteContribution/
// <id>, .../JUnitTestClass/<id>, .../CompileContribution/<id>, .../CompilePackage/<id>,
// virtual/build/junit/<contributions item id>/components (the test counts of the result's suites,
// summed per component) and virtual/build/compile/<contributions item id>/contributions (the
// result's compile contributions with their component, label and counts). Counts are those of
// what was declared.
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    public partial class BuildServices
    {
        private readonly List<Activity> activities = new List<Activity>();
        private readonly Dictionary<string, List<TestCase>> testClasses = new Dictionary<string, List<TestCase>>();
        private readonly Dictionary<string, Suite> suites = new Dictionary<string, Suite>();
        private readonly Dictionary<string, List<string>> compileContributions = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, Package> packages = new Dictionary<string, Package>();

        private class Activity
        {
            public string ResultId, Id, Label, ParentId;
            public long StartTime, TimeTaken;
        }

        private class Suite
        {
            public string Name;
            public List<string> Classes = new List<string>();
        }

        private class Package
        {
            public string Name;
            public List<string> SubPackages = new List<string>();
            public List<CompileSource> Sources = new List<CompileSource>();
        }

        /// <summary>A test case of a test class: its name and time; a failure's or error's text when it failed.</summary>
        public class TestCase
        {
            public string ClassName, Name, Failure, Error;
            public long TimeTaken;
            internal string FailureContentId, ErrorContentId;
        }

        /// <summary>A compiled source of a package with its errors and warnings.</summary>
        public class CompileSource
        {
            public string Name, Path;
            public List<CompileProblem> Errors = new List<CompileProblem>();
            public List<CompileProblem> Warnings = new List<CompileProblem>();
        }

        public class CompileProblem
        {
            public int LineNumber;
            public string Message, SourceText;
        }

        /// <summary>An activity of a result (under another one when a parent is given); returns its id.</summary>
        public string AddActivity(string resultItemId, string label, long startTime, long timeTaken, string parentActivityId = null)
        {
            lock (stateLock)
            {
                Activity a = new Activity { ResultId = resultItemId, Id = NewId("activity"), Label = label, StartTime = startTime, TimeTaken = timeTaken, ParentId = parentActivityId };
                activities.Add(a);
                return a.Id;
            }
        }

        /// <summary>
        /// A JUnit test suite run by a build: its test cases, grouped into test classes by their
        /// class name in the order given; returns the suite's item id (for its contribution).
        /// </summary>
        public string AddJUnitSuite(string suiteName, params TestCase[] cases)
        {
            lock (stateLock)
            {
                Suite suite = new Suite { Name = suiteName };
                foreach (IGrouping<string, TestCase> byClass in cases.GroupBy(c => c.ClassName))
                {
                    string classId = NewId("testclass");
                    foreach (TestCase c in byClass)
                    {
                        c.FailureContentId = Store(c.Failure);
                        c.ErrorContentId = Store(c.Error);
                    }
                    testClasses[classId] = byClass.ToList();
                    suite.Classes.Add(classId);
                }
                string id = NewId("suite");
                suites[id] = suite;
                return id;
            }
        }

        private string Store(string text)
        {
            if (text == null)
            {
                return null;
            }
            string id = NewId("content");
            contents[id] = text;
            return id;
        }

        /// <summary>A compiled package (with its sources and the packages in it); returns its item id.</summary>
        public string AddCompilePackage(string name, IEnumerable<CompileSource> sources, params string[] subPackageIds)
        {
            lock (stateLock)
            {
                Package p = new Package { Name = name };
                p.Sources.AddRange(sources ?? new CompileSource[0]);
                p.SubPackages.AddRange(subPackageIds);
                string id = NewId("package");
                packages[id] = p;
                return id;
            }
        }

        /// <summary>A compilation of a build, of the given packages; returns its item id (for its contribution).</summary>
        public string AddCompileContribution(params string[] packageIds)
        {
            lock (stateLock)
            {
                string id = NewId("compile");
                compileContributions[id] = packageIds.ToList();
                return id;
            }
        }

        private void RegisterResultDetails(RepositoryServer server)
        {
            const string ItemOid = "resource/itemOid/com.ibm.team.build.";
            server.RegisterResource(ItemOid + "BuildActivities", call => Locked(() => ActivitiesOf(call.MethodName)));
            server.RegisterResource(ItemOid + "JUnitTestSuiteContribution", call => Locked(() => SuiteObject(call.MethodName)));
            server.RegisterResource(ItemOid + "JUnitTestClass", call => Locked(() => TestClassObject(call.MethodName)));
            server.RegisterResource(ItemOid + "CompileContribution", call => Locked(() => CompileObject(call.MethodName)));
            server.RegisterResource(ItemOid + "CompilePackage", call => Locked(() => PackageObject(call.MethodName)));
            server.RegisterResource("resource/virtual/build/junit", call => Locked(() => JUnitComponents(call)));
            server.RegisterResource("resource/virtual/build/compile", call => Locked(() => CompileContributionsOf(call)));
        }

        // A result's activities item is named after the result.
        private static string ActivitiesId(Result r)
        {
            return "_activities" + r.ItemId;
        }

        private static JsonObject Handle(string type, string itemId)
        {
            return new JsonObject().Typed(Build, type).Add("itemId", itemId);
        }

        private ServiceAnswer ActivitiesOf(string activitiesId)
        {
            Result r = results.FirstOrDefault(x => ActivitiesId(x) == activitiesId);
            if (r == null)
            {
                return NotFound("Build activities " + activitiesId);
            }
            List<Activity> held = activities.Where(a => a.ResultId == r.ItemId).ToList();
            return Plain(Handle("BuildActivities", activitiesId).Add("buildResult", Handle("BuildResultHandle", r.ItemId))
                .Add("activities", held.Select(a => (object)new JsonObject().Typed(Build, "BuildActivity")
                    .Add("uniqueId", a.Id).Add("label", a.Label).Add("startTime", a.StartTime).Add("timeTaken", a.TimeTaken)
                    .Add("childActivityIds", held.Where(c => c.ParentId == a.Id)
                        .Select(c => (object)new JsonObject().Typed(Build, "BuildActivityId").Add("id", c.Id)).ToList())).ToList()));
        }

        private IEnumerable<TestCase> CasesOf(Suite suite)
        {
            return suite.Classes.SelectMany(c => testClasses[c]);
        }

        // The test, error and failure counts of the test cases, added to a suite, class or component.
        private static JsonObject Counted(JsonObject dto, List<TestCase> cases)
        {
            return dto.Add("testCount", cases.Count).Add("errorCount", cases.Count(c => c.Error != null)).Add("failureCount", cases.Count(c => c.Failure != null));
        }

        private ServiceAnswer SuiteObject(string id)
        {
            Suite suite;
            if (!suites.TryGetValue(id, out suite))
            {
                return NotFound("JUnit test suite " + id);
            }
            List<TestCase> cases = CasesOf(suite).ToList();
            return Plain(Counted(Handle("JUnitTestSuiteContribution", id).Add("testSuiteClassName", suite.Name), cases)
                .Add("testClasses", suite.Classes.Select(c => (object)Handle("JUnitTestClassHandle", c)).ToList()));
        }

        private static JsonObject ContentObject(string contentId)
        {
            return contentId == null ? null : new JsonObject().Typed("com.ibm.team.repository", "Content").Add("contentId", contentId);
        }

        private ServiceAnswer TestClassObject(string id)
        {
            List<TestCase> cases;
            if (!testClasses.TryGetValue(id, out cases))
            {
                return NotFound("JUnit test class " + id);
            }
            return Plain(Counted(Handle("JUnitTestClass", id).Add("className", cases[0].ClassName).Add("timeTaken", cases.Sum(c => c.TimeTaken)), cases)
                .Add("testCases", cases.Select((c, i) => (object)new JsonObject().Typed(Build, "JUnitTestCase").Add("name", c.Name).Add("className", c.ClassName)
                    .Add("timeTaken", c.TimeTaken).Add("failure", c.Failure != null).Add("error", c.Error != null).Add("ordinal", i)
                    .Add("failureData", ContentObject(c.FailureContentId)).Add("errorData", ContentObject(c.ErrorContentId))).ToList()));
        }

        private Result ResultOfContributions(ServiceCall call, string method, out string error)
        {
            string[] parts = call.MethodName.Split('/');
            Result r = parts.Length == 2 && parts[1] == method ? results.FirstOrDefault(x => ContributionsId(x) == parts[0]) : null;
            error = r == null ? call.ServiceName + "/" + call.MethodName : null;
            return r;
        }

        // junit/<contributions item id>/components: per component of the result's suites, their counts summed.
        private ServiceAnswer JUnitComponents(ServiceCall call)
        {
            string error;
            Result r = ResultOfContributions(call, "components", out error);
            if (r == null)
            {
                return NotFound(error);
            }
            return Plain(r.Contributions.Where(c => c.ItemId != null && suites.ContainsKey(c.ItemId))
                .GroupBy(c => c.ComponentName ?? string.Empty)
                .Select(g =>
                {
                    List<TestCase> cases = g.SelectMany(c => CasesOf(suites[c.ItemId])).ToList();
                    return (object)Counted(new JsonObject().Typed(BuildRest, "JUnitComponentDTO").Add("name", g.Key), cases)
                        .Add("buildResult", Handle("BuildResultHandle", r.ItemId));
                }).ToList());
        }

        private int Errors(Package p)
        {
            return p.Sources.Sum(s => s.Errors.Count) + p.SubPackages.Sum(id => Errors(packages[id]));
        }

        private int Warnings(Package p)
        {
            return p.Sources.Sum(s => s.Warnings.Count) + p.SubPackages.Sum(id => Warnings(packages[id]));
        }

        // compile/<contributions item id>/contributions: the result's compile contributions with their counts.
        private ServiceAnswer CompileContributionsOf(ServiceCall call)
        {
            string error;
            Result r = ResultOfContributions(call, "contributions", out error);
            if (r == null)
            {
                return NotFound(error);
            }
            return Plain(r.Contributions.Where(c => c.ItemId != null && compileContributions.ContainsKey(c.ItemId))
                .Select(c =>
                {
                    List<Package> held = compileContributions[c.ItemId].Select(id => packages[id]).ToList();
                    int errors = held.Sum(Errors), warnings = held.Sum(Warnings);
                    return (object)new JsonObject().Typed(BuildRest, "CompileContributionDTO").Add("compileContribution", Handle("CompileContributionHandle", c.ItemId))
                        .Add("componentName", c.ComponentName).Add("label", c.Label).Add("packageCount", held.Count)
                        .Add("errorCount", errors).Add("warningCount", warnings).Add("hasErrorData", errors > 0).Add("hasWarningData", warnings > 0);
                }).ToList());
        }

        private ServiceAnswer CompileObject(string id)
        {
            List<string> held;
            if (!compileContributions.TryGetValue(id, out held))
            {
                return NotFound("Compile contribution " + id);
            }
            return Plain(Handle("CompileContribution", id).Add("errorCount", held.Sum(p => Errors(packages[p])))
                .Add("warningCount", held.Sum(p => Warnings(packages[p])))
                .Add("compilePackages", held.Select(p => (object)Handle("CompilePackageHandle", p)).ToList()));
        }

        private ServiceAnswer PackageObject(string id)
        {
            Package p;
            if (!packages.TryGetValue(id, out p))
            {
                return NotFound("Compile package " + id);
            }
            return Plain(Handle("CompilePackage", id).Add("packageName", p.Name).Add("errorCount", Errors(p)).Add("warningCount", Warnings(p))
                .Add("subCompilePackages", p.SubPackages.Select(s => (object)Handle("CompilePackageHandle", s)).ToList())
                .Add("compileSources", p.Sources.Select(s => (object)new JsonObject().Typed(Build, "CompileSource").Add("sourceName", s.Name).Add("sourcePath", s.Path)
                    .Add("errorCount", s.Errors.Count).Add("warningCount", s.Warnings.Count)
                    .Add("errors", Problems(s.Errors)).Add("warnings", Problems(s.Warnings))).ToList()));
        }

        private static List<object> Problems(IEnumerable<CompileProblem> problems)
        {
            return problems.Select(p => (object)new JsonObject().Typed(Build, "CompileProblem")
                .Add("lineNumber", p.LineNumber).Add("messageText", p.Message).Add("sourceText", p.SourceText)).ToList();
        }
    }
}
