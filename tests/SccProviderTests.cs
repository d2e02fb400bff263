/*
 * Checks what the source control package's registration attributes write, by running them against
 * an in-memory RegistrationContext that records every key and value in Keys. PackageType carries
 * the package GUID, so values written for the package come back as that GUID in lowercase braces.
 * The file also covers HistoryGraphManager keeping a widened baseline history across managers,
 * ScmUrlOpenHandler's choice and splitting of links, the provider service's glyph list, and
 * DataStreamFromComStream reading back what it wrote through a memory-backed COM IStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualStudio.OLE.Interop;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.editors.graphicalbaseline;
using com.ibm.team.scm.ui.graphicalbaseline;
using Microsoft.VisualStudio.Shell;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The source control package's registration (JazzSccProvider): what its attributes write for
    /// the shell to find the provider, its solution properties and its option pages; and the
    /// graphical baseline editor (HistoryGraphManager) reopening with the history the user widened.
    /// </summary>
    public class SccProviderTests
    {
        // Stands for the package type the attributes are put on (same GUID as JazzSccProvider).
        [Guid("AC8810C5-F6E7-4145-83AA-FDFFF6F5506D")]
        private class PackageType { }

        // Keeps every key and value written, by full key path.
        private class Context : RegistrationAttribute.RegistrationContext
        {
            /// <summary>
            /// Maps a full backslash-joined key path to its values. The default value is stored
            /// under the empty name "".
            /// </summary>
            public readonly Dictionary<string, Dictionary<string, object>> Keys = new Dictionary<string, Dictionary<string, object>>();
            public override string ComponentPath => "";
            public override Type ComponentType => typeof(PackageType);
            public override string InprocServerPath => "";
            public override string CodeBase => "";
            public override string RootFolder => "";
            public override RegistrationMethod RegistrationMethod => RegistrationMethod.CodeBase;
            public override TextWriter Log => TextWriter.Null;
            /// <summary>
            /// Opening a key records it, even empty, because K's constructor adds the entry.
            /// </summary>
            public override RegistrationAttribute.Key CreateKey(string name) => new K(this, name);
            /// <summary>
            /// Removes the key and every subkey below it. Removing "A" drops "A" and "A\B" but
            /// keeps "AB", because of the backslash in the prefix test.
            /// </summary>
            public override void RemoveKey(string name)
            {
                // Iterates a copy of the key list, since entries are removed during the loop.
                foreach (string k in new List<string>(Keys.Keys))
                {
                    if (k == name || k.StartsWith(name + "\\")) Keys.Remove(k);
                }
            }
            /// <summary>
            /// Removing a value never removes its key. The visibility test relies on this.
            /// </summary>
            public override void RemoveValue(string keyname, string valuename) { if (Keys.ContainsKey(keyname)) Keys[keyname].Remove(valuename); }
            /// <summary>
            /// Does nothing, so keys emptied by RemoveValue stay in Keys with no values.
            /// </summary>
            public override void RemoveKeyIfEmpty(string name) { }
            public override string EscapePath(string str) => str;

            private class K : RegistrationAttribute.Key
            {
                private readonly Context c; private readonly string name;
                /// <summary>
                /// Reopening a key keeps the values it already has.
                /// </summary>
                public K(Context c, string name) { this.c = c; this.name = name; if (!c.Keys.ContainsKey(name)) c.Keys[name] = new Dictionary<string, object>(); }
                public override void Close() { }
                /// <summary>
                /// Subkey paths are the parent path, a backslash and the subkey name.
                /// </summary>
                public override RegistrationAttribute.Key CreateSubkey(string sub) => new K(c, name + "\\" + sub);
                public override void SetValue(string valueName, object value) => c.Keys[name][valueName] = value;
            }
        }

        [Fact]
        public void SolutionPropertiesAreOwnedByThePackageUntilUnregistered()
        {
            Context context = new Context();
            ProvideSolutionProps props = new ProvideSolutionProps("JazzSourceControlProviderSolutionProperties");

            props.Register(context);
            // The default value is the GUID from PackageType's Guid attribute, written lowercase
            // inside braces.
            Assert.Equal("{ac8810c5-f6e7-4145-83aa-fdfff6f5506d}",
                context.Keys["SolutionPersistence\\JazzSourceControlProviderSolutionProperties"][""]);

            // Unregistering removes the whole key, so nothing is left in Keys.
            props.Unregister(context);
            Assert.Empty(context.Keys);
        }

        [Fact]
        public void ProviderIsRegisteredUnderItsUIContextWithServiceAndPackage()
        {
            Context context = new Context();
            // The provider name, a resource string "#100", and IsPublishSupported set to true.
            new com.ibm.team.scm.ui.ProvideSourceControlProviderAttribute("Jazz Source Control", "#100") { IsPublishSupported = true }.Register(context);

            // The key is named by the provider's GUID. The package GUID appears only under its
            // Name subkey.
            Dictionary<string, object> provider = context.Keys["SourceControlProviders\\{a2a26e11-f0af-4f12-a447-dcdbb6430f9b}"];
            Assert.Equal("Jazz Source Control", provider[""]);
            Assert.Equal("{a69d9113-a241-4239-9261-c3923cb03b97}", provider["Service"]);
            // The true flag is written as the integer 1.
            Assert.Equal(1, provider["IsPublishSupported"]);
            Dictionary<string, object> name = context.Keys["SourceControlProviders\\{a2a26e11-f0af-4f12-a447-dcdbb6430f9b}\\Name"];
            // The localized name is the resource reference as given, and the owning package is
            // recorded beside it.
            Assert.Equal("#100", name[""]);
            Assert.Equal("{ac8810c5-f6e7-4145-83aa-fdfff6f5506d}", name["Package"]);
        }

        [Fact]
        public void OptionSubpageSitsUnderTheProviderPageAndShowsOnlyInItsContext()
        {
            Context context = new Context();
            // The category path "Source Control\Jazz Source Control" becomes nested keys under
            // ToolsOptionsPages, with "Sandbox" as the last level. 114 becomes the resource
            // reference "#114".
            new ProvideOptionPageInCategoryAttribute(typeof(PackageType), "Source Control\\Jazz Source Control", "Sandbox", 114).Register(context);
            // The GUID is given in mixed case and is written lowercase in braces.
            ProvideToolsOptionsPageVisibilityAttribute visibility = new ProvideToolsOptionsPageVisibilityAttribute("Source Control", "Jazz Source Control", "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B");
            visibility.Register(context);

            Dictionary<string, object> page = context.Keys["ToolsOptionsPages\\Source Control\\Jazz Source Control\\Sandbox"];
            Assert.Equal("#114", page[""]);
            Assert.Equal("{ac8810c5-f6e7-4145-83aa-fdfff6f5506d}", page["Package"]);
            const string contexts = "ToolsOptionsPages\\Source Control\\Jazz Source Control\\VisibilityCmdUIContexts";
            // The value is named after the UI context and set to 1.
            Assert.Equal(1, context.Keys[contexts]["{a2a26e11-f0af-4f12-a447-dcdbb6430f9b}"]);

            // Unregistering removes only the context value. Context keeps the emptied key, so
            // Keys[contexts] still exists but holds nothing.
            visibility.Unregister(context);
            Assert.Empty(context.Keys[contexts]);
        }

        [Fact]
        public void GraphicalBaselineEditorReopensWithTheHistoryTheUserWidened()
        {
            using (var server = new RepositoryServer())
            {
                server.AddUser("bob", "pw");
                // A separate TeamRepositoryClient on its own preferences name, not the one
                // TeamPlatform returns.
                ITeamRepository repository = new com.ibm.team.repository.client.internalimpl.TeamRepositoryClient("scc-provider-tests.prefs").CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
                    { RepositoryURI = server.RepositoryUri, Name = "graph", LoginDisplayName = "bob", Password = "pw", ConnectionTimeout = 30 });
                repository.Login(null);
                // The editor URL is the repository URI followed by ShowGraphicalBaselines. The
                // graph state travels in the fragment after '#'.
                string editor = server.RepositoryUri + "ShowGraphicalBaselines";

                // The input names component "_comp" and context "_s1".
                HistoryGraphManager first = new HistoryGraphManager(new GraphicalBaselineInput("_comp", "_s1", "Comp", repository));
                // With no widened history yet, the URL holds only the input's component and
                // context.
                Assert.Equal(editor + "#componentId=_comp&contextId=_s1", first.FormURL(new GraphicalBaselineInput("_comp", "_s1", "Comp", repository), false));
                // The user widened the graph to two contexts and depth 3. The update returns true
                // because the fragment changed the history.
                Assert.True(first.UpdateHistoryGraph(editor + "#componentId=_comp&contextId=_s1,_s0&depth=3", false));
                // Persisting is what lets a later manager for the same component start from this
                // history.
                first.PersistHistoryGraph();

                // A new manager for the same component but a different context, "_s2".
                HistoryGraphManager reopened = new HistoryGraphManager(new GraphicalBaselineInput("_comp", "_s2", "Comp", repository));
                // The persisted contexts come first, the new input's context is appended, and the
                // persisted depth of 3 is kept.
                Assert.Equal(editor + "#componentId=_comp&contextId=_s1,_s0,_s2&depth=3",
                    reopened.FormURL(new GraphicalBaselineInput("_comp", "_s2", "Comp", repository), false));
            }
        }

        [Fact]
        public void AGraphUrlWithoutItsFragmentChangesNothing()
        {
            ITeamRepository repository = new com.ibm.team.repository.client.internalimpl.TeamRepositoryClient("scc-provider-tests.prefs").CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
                { RepositoryURI = "https://localhost/jazz/", Name = "graph" });
            HistoryGraphManager manager = new HistoryGraphManager(new GraphicalBaselineInput("_comp", "_s1", "Comp", repository));
            // With no '#' fragment, the update reports no change.
            Assert.False(manager.UpdateHistoryGraph("https://localhost/jazz/ShowGraphicalBaselines", false));
            // A fragment with the component but no contextId also changes nothing.
            Assert.False(manager.UpdateHistoryGraph("https://localhost/jazz/ShowGraphicalBaselines#componentId=_comp", false));
        }

        [Fact]
        public void TheCustomGlyphsComeAsAnImageListOfFourCutFromTheStrip()
        {
            // The shell asks the registered service; it is built without the shell's solution and
            // document services, which the glyph list does not use.
            var service = (SccProviderService)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SccProviderService));

            IntPtr handle;
            // Returns 0 (S_OK) for the base index 20, and the list handle comes back through the
            // out parameter.
            Assert.Equal(0, service.GetCustomGlyphList(20, out handle));

            Assert.NotEqual(IntPtr.Zero, handle);
            // Reads the private field by reflection to count the images behind the returned
            // handle.
            var list = (System.Windows.Forms.ImageList)typeof(SccProviderService).GetField("customSccGlyphsImageList",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(service);
            Assert.Equal(4, list.Images.Count);
        }

        // The shell's options stream: a COM IStream kept in memory.
        // A repository connection the client manages, in the given state.
        private static ITeamRepository Repository(string uri, TeamRepositoryState state)
        {
            // Created through the shared client, so ScmUrlOpenHandler finds it among the client's
            // connections.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo { RepositoryURI = uri });
            // The state is set directly, with no login, so the handler's connected check sees
            // CONNECTED or DISCONNECTED as given.
            repository.State = state;
            return repository;
        }

        [Fact]
        public void UrlHandlerTakesScmLinksOfAConnectedRepositoryOnly()
        {
            // Only this host's connection is connected. The other is known but disconnected, and a
            // third host is not known at all.
            Repository("https://scm.example/ccm/", TeamRepositoryState.CONNECTED);
            Repository("https://offline.example/ccm/", TeamRepositoryState.DISCONNECTED);
            var handler = new com.ibm.team.scm.ui.handlers.ScmUrlOpenHandler();

            // Workspace links, file item links and the graphical baselines page of the connected
            // repository are accepted.
            Assert.True(handler.CanOpen("https://scm.example/ccm/resource/itemOid/com.ibm.team.scm.Workspace/_ws1"));
            Assert.True(handler.CanOpen("https://scm.example/ccm/resource/itemOid/com.ibm.team.filesystem.FileItem/_f1/_s1"));
            Assert.True(handler.CanOpen("https://scm.example/ccm/ShowGraphicalBaselines?id=_c1"));
            // A work item link on the same connected repository is refused, because its item type
            // is not a source control one.
            Assert.False(handler.CanOpen("https://scm.example/ccm/resource/itemOid/com.ibm.team.workitem.WorkItem/_w1"));
            // Same path as the accepted workspace link, refused because its repository is
            // disconnected.
            Assert.False(handler.CanOpen("https://offline.example/ccm/resource/itemOid/com.ibm.team.scm.Workspace/_ws1"));
            // Refused because no connection names this host.
            Assert.False(handler.CanOpen("https://elsewhere.example/ccm/resource/itemOid/com.ibm.team.scm.Workspace/_ws1"));
        }

        [Fact]
        public void FileLinkSplitsIntoRepositoryItemStateAndParameters()
        {
            const string service = "resource/itemOid/com.ibm.team.filesystem.FileItem/";
            // A private static method, reached by reflection. It takes the URL and the service
            // prefix that precedes the item id.
            var extract = typeof(com.ibm.team.scm.ui.handlers.ScmUrlOpenHandler).GetMethod("extractParameters",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

            // The path after the prefix is item id "_f1" and state id "_s1". Four query pairs
            // follow, two of them unusable.
            var parts = (Dictionary<string, string>)extract.Invoke(null, new object[] {
                "https://scm.example/ccm/" + service + "_f1/_s1?path=src/a.cs&Workspace=_ws1& =x&afterState=", service });

            // The repository entry is everything before the service prefix.
            Assert.Equal("https://scm.example/ccm/", parts["repository"]);
            // The item id is stored under the service prefix itself, and the state id under the
            // prefix plus ".StateId".
            Assert.Equal("_f1", parts[service]);
            Assert.Equal("_s1", parts[service + ".StateId"]);
            Assert.Equal("src/a.cs", parts["path"]);
            Assert.Equal("_ws1", parts["Workspace"]);
            // Three entries from the path (repository, item, state) plus path and Workspace from
            // the query make 5. " =x" and "afterState=" add nothing.
            Assert.Equal(5, parts.Count); // the empty key and the empty value are dropped
        }

        private class ComStream : IStream
        {
            /// <summary>
            /// The backing bytes. The test rewinds Data itself between writing and reading.
            /// </summary>
            public readonly MemoryStream Data = new MemoryStream();
            /// <summary>
            /// Reports the bytes actually read, which is fewer than cb at the end of the data.
            /// </summary>
            public void Read(byte[] pv, uint cb, out uint pcbRead) { pcbRead = (uint)Data.Read(pv, 0, (int)cb); }
            public void Write(byte[] pv, uint cb, out uint pcbWritten) { Data.Write(pv, 0, (int)cb); pcbWritten = cb; }
            public void Seek(LARGE_INTEGER dlibMove, uint dwOrigin, ULARGE_INTEGER[] plibNewPosition)
            {
                // COM seek origins 0, 1 and 2 line up with SeekOrigin Begin, Current and End, so a
                // cast maps them.
                long at = Data.Seek(dlibMove.QuadPart, (SeekOrigin)dwOrigin);
                // The new position is written back only when the caller passed an array for it.
                if (plibNewPosition != null) plibNewPosition[0].QuadPart = (ulong)at;
            }
            public void SetSize(ULARGE_INTEGER libNewSize) { Data.SetLength((long)libNewSize.QuadPart); }
            /// <summary>
            /// Copying and cloning throw, since DataStreamFromComStream's reads and writes in this
            /// test go through Read, Write and Seek.
            /// </summary>
            public void CopyTo(IStream pstm, ULARGE_INTEGER cb, ULARGE_INTEGER[] pcbRead, ULARGE_INTEGER[] pcbWritten) { throw new NotSupportedException(); }
            public void Commit(uint grfCommitFlags) { }
            public void Revert() { }
            public void LockRegion(ULARGE_INTEGER libOffset, ULARGE_INTEGER cb, uint dwLockType) { }
            public void UnlockRegion(ULARGE_INTEGER libOffset, ULARGE_INTEGER cb, uint dwLockType) { }
            /// <summary>
            /// Fills only the size, and the rest of STATSTG stays at its defaults.
            /// </summary>
            public void Stat(Microsoft.VisualStudio.OLE.Interop.STATSTG[] pstatstg, uint grfStatFlag) { pstatstg[0].cbSize.QuadPart = (ulong)Data.Length; }
            public void Clone(out IStream ppstm) { throw new NotSupportedException(); }
        }

        [Fact]
        public void OfflineProjectsSurviveTheSolutionOptionsStream()
        {
            ComStream shellStream = new ComStream();
            // leaveOpen is true, so disposing the writer does not dispose the wrapper stream.
            using (BinaryWriter writer = new BinaryWriter(new DataStreamFromComStream(shellStream), Encoding.UTF8, true))
            {
                // An int count of 2, then each path as a length-prefixed UTF-8 string.
                writer.Write(2);
                writer.Write("A.csproj");
                writer.Write("Dir\\B.vbproj");
            }

            // Writing left the memory stream at its end, so it is rewound before a second wrapper
            // reads from the start.
            shellStream.Data.Position = 0;
            DataStreamFromComStream stream = new DataStreamFromComStream(shellStream);
            // 26 bytes: 4 for the int, then a one-byte length prefix and the UTF-8 bytes for each
            // string, 1+8 for "A.csproj" and 1+12 for "Dir\B.vbproj".
            Assert.Equal(4L + 1 + 8 + 1 + 12, stream.Length);
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                Assert.Equal(2, reader.ReadInt32());
                Assert.Equal("A.csproj", reader.ReadString());
                Assert.Equal("Dir\\B.vbproj", reader.ReadString());
                // Nothing follows the two paths, so a third read runs past the end and throws.
                Assert.Throws<EndOfStreamException>(() => reader.ReadString());
            }
        }
    }
}
