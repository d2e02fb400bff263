/*
 * Checks the build result editor's Activities, JUnit and Compile tabs against one build seeded
 * through the class's builds services. The test adds a definition, engine and request, then
 * activities (one nested), a JUnit suite with one failing case, and two compile packages (one
 * inside the other). Each piece is attached to the result as a contribution for component "core",
 * and the result is completed with "ERROR". The editor data is then loaded and each tab's view
 * object or data provider is checked. Expand walks the lazy JUnit tree one level at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The build result editor's Activities, JUnit and Compile tabs, filled through the editor's
    /// data and the tabs' data providers from what the stand-in build services hold.
    /// </summary>
    public partial class BuildTests
    {
        // What the tree's children computer does when a node is expanded: the node's placeholder
        // providers run and their items replace it.
        private static List<TreeItem> Expand(TreeItem node)
        {
            List<Delegate> providers = new List<Delegate>();
            // The node's unresolved-children placeholder hands its child-provider delegates into
            // the list.
            PendingChildrenComputer.getUnresolvedChildrenPlaceholderItem(node).AddChildrenProviderDelegates(providers);
            List<TreeItem> children = PendingChildrenComputer.RaiseChildrenComputation(providers.ToArray(), node, new NullProgressMonitor());
            // The node is cleared before the new children are added; otherwise the placeholder
            // would stay beside them.
            node.Clear();
            foreach (TreeItem child in children)
            {
                node.Add(child);
            }
            // The children are returned as well as attached, so callers can Assert.Single on one
            // level at a time.
            return children;
        }

        [Fact]
        public void TheResultEditorsActivitiesJUnitAndCompileTabsFillFromTheBuild()
        {
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient.DefaultInstance.PostBuildRequest(repository, "nightly", false, null, null);
            string id = builds.Results.Single().ItemId;
            string fetch = builds.AddActivity(id, "Fetching", 1000, 2000);
            // Passing fetch as the last argument makes "Loading sources" a child of "Fetching",
            // which the tab shows indented.
            builds.AddActivity(id, "Loading sources", 1500, 1000, fetch);
            builds.AddActivity(id, "Compiling", 3000, 5000);
            // Three cases, one failing, give the component 3 tests and 1 failure; ParserTest alone
            // has 2 tests and 1 failure.
            string suite = builds.AddJUnitSuite("AllTests",
                new BuildServices.TestCase { ClassName = "ParserTest", Name = "parsesEmpty", TimeTaken = 3 },
                new BuildServices.TestCase { ClassName = "ParserTest", Name = "parsesNested", TimeTaken = 5, Failure = "expected 2 but was 3" },
                new BuildServices.TestCase { ClassName = "LexerTest", Name = "lexes", TimeTaken = 1 });
            // The contribution links the suite by its item ID and files it under component "core",
            // which becomes the JUnit tree's root.
            builds.AddContribution(id, BuildResultContributionType.JUnit, "AllTests", null, itemType: "com.ibm.team.build:JUnitTestSuiteContribution", itemId: suite, componentName: "core");
            string util = builds.AddCompilePackage("org.example.util", new[] { new BuildServices.CompileSource { Name = "Strings.java", Path = "src/org/example/util/Strings.java",
                Warnings = { new BuildServices.CompileProblem { LineNumber = 7, Message = "unused import" } } } });
            // Passing util as the last argument nests "org.example.util" inside "org.example", so
            // the warning sits one level deeper than the error.
            string main = builds.AddCompilePackage("org.example", new[] { new BuildServices.CompileSource { Name = "Main.java", Path = "src/org/example/Main.java",
                Errors = { new BuildServices.CompileProblem { LineNumber = 12, Message = "cannot find symbol" } } } }, util);
            builds.AddContribution(id, BuildResultContributionType.Compile, "javac", null, itemType: "com.ibm.team.build:CompileContribution", itemId: builds.AddCompileContribution(main), componentName: "core");
            builds.Complete(id, "ERROR", "n1");
            BuildResultEditorData data = new BuildResultEditorData(null);
            data.InitializeBuildResultWrapper(repository.ConnectionInfo.RepositoryURI, id, new NullProgressMonitor());
            BuildResultWrapper result = data.GetBuildResultWrapper();

            // Activities tab (SetActivitiesTabData's fetch, then its update on the tab's
            // dispatcher, which Mono lacks): children indented under their parent.
            data.BrActivityViewObject.UpdateData(BuildClient.DefaultInstance.GetBuildActivities(repository, result.BuildActivitiesItemId, new NullProgressMonitor()),
                BuildResultWrapper.IsCompleted(result));
            // The child's label is its parent's indent plus five spaces.
            Assert.Equal(new[] { "Fetching", "     Loading sources", "Compiling" }, data.BrActivityViewObject.BuildActivityItemList.Select(a => a.Label));
            // No activity is incomplete, since the result was completed before the data was
            // loaded.
            Assert.Equal(0, data.BrActivityViewObject.IncompleteActivities);

            // JUnit tab: with a failure only the failing component, suite, class and case show,
            // the case with its failure's text.
            data.SetTestContributorData(null, data.GetTestContributionData(new NullProgressMonitor()));
            Assert.True(data.TestsViewObject.HasErrorItems());
            JUnitTestDataProvider tests = new JUnitTestDataProvider(result);
            tests.SetFlags(false);
            JUnitTestTreeViewItem component = (JUnitTestTreeViewItem)Assert.Single(tests.CreateRootItems(data.TestsViewObject.ComponentWrappers));
            // The counts are longs, so they are boxed as 3L and 1L for the equality to hold.
            Assert.Equal(new object[] { "core", 3L, 1L }, new object[] { component.Name, component.TestCount, component.FailureCount });
            JUnitTestTreeViewItem suiteItem = (JUnitTestTreeViewItem)Assert.Single(Expand(component));
            Assert.Equal("AllTests", suiteItem.Name);
            JUnitTestTreeViewItem testClass = (JUnitTestTreeViewItem)Assert.Single(Expand(suiteItem));
            Assert.Equal(new object[] { "ParserTest", 2L, 1L }, new object[] { testClass.Name, testClass.TestCount, testClass.FailureCount });
            JUnitTestTreeViewItem testCase = (JUnitTestTreeViewItem)Assert.Single(Expand(testClass));
            Assert.Equal("parsesNested", testCase.Name);
            Assert.Equal("expected 2 but was 3", testCase.ContentString);
            Assert.Equal(new[] { "LexerTest", "ParserTest" }, suiteItem.Children.Select(c => c.Name).OrderBy(n => n));

            // Compile tab: the component, its packages, sources, errors and warnings.
            data.SetCompileContributorData(null, data.GetCompileContributionData(new NullProgressMonitor()));
            CompileDataProvider compile = new CompileDataProvider(result);
            // Passing true for both flags keeps the error and the warning in the tree.
            compile.SetFlags(true, true);
            CompileTreeViewItem core = (CompileTreeViewItem)Assert.Single(compile.CreateRootItems(data.CompileViewObject.contributionWrappers));
            // The error comes from Main.java and the warning from Strings.java in the nested
            // package, and both are counted at the component.
            Assert.Equal(new object[] { "core", 1, 1 }, new object[] { core.Name, core.ErrorCount, core.WarningCount });
            CompileTreeViewItem package = Assert.Single(core.Children);
            Assert.Equal("org.example", package.Name);
            // The nested package is listed before the package's own source file.
            Assert.Equal(new[] { "org.example.util", "Main.java" }, package.Children.Select(c => c.Name));
            Assert.Equal("12 : cannot find symbol", Assert.Single(package.Children[1].Children).Name);
            // The warning is two levels down: under the nested package's single source, labelled
            // "line : message".
            Assert.Equal("7 : unused import", Assert.Single(Assert.Single(package.Children[0].Children).Children).Name);
        }
    }
}
