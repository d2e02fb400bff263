/*
 * Checks the type rules that selections and dragged items follow, the stored do-not-ask-again
 * choice, and the byte offsets in HTML put on the clipboard. Selection and DragDropUtils get
 * instances of a small private hierarchy in which Square derives from Base and implements IShape.
 * That lets exact type, base type and interface be told apart.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using Xunit;

namespace Client.Tests
{
    // The menu contribution registry itself cannot be loaded here: its items are WPF menu items
    // and Mono has no PresentationFramework. These tests go through the parts of the selection
    // logic that do not need it.
    public class UiFoundationTests
    {
        private interface IShape { }

        private class Base { }

        private class Square : Base, IShape { }

        [Fact]
        public void SelectionTellsWhetherAllElementsAreOfAContributionsType()
        {
            // Selection.Create gets null as its first argument; only the element array matters to
            // these checks.
            Selection squares = Selection.Create(null, new object[] { new Square(), new Square() });
            Selection mixed = Selection.Create(null, new object[] { new Square(), new Base() });
            Assert.True(squares.AreAllOfType(typeof(IShape)));
            Assert.True(squares.AreAllOfSameType());
            Assert.False(mixed.AreAllOfType(typeof(IShape)));
            Assert.False(mixed.AreAllOfSameType());
            // An empty selection counts as not of any type, so the check returns false rather than
            // true.
            Assert.False(Selection.Create(null, new object[0]).AreAllOfType(typeof(Base)));
        }

        [Fact]
        public void DraggedItemsOfASubclassAreNotOfTheSameType()
        {
            Assert.True(DragDropUtils.AreAllOfSameType(new object[] { new Base(), new Base() }));
            Assert.False(DragDropUtils.AreAllOfSameType(new object[] { new Base(), new Square() }));
            // A null element makes the items not all of one type, and raises no exception.
            Assert.False(DragDropUtils.AreAllOfSameType(new object[] { new Base(), null }));
        }
    

        [Fact]
        public void DoNotAskAgainFollowsTheStoredChoice()
        {
            var checkbox = new DoNotAskAgainCheckbox("IgnoreAndRemove", "label");
            // Before the preference is set the checkbox reports false, so the preference store
            // must start without that key.
            Assert.False(checkbox.DoNotShowAgain());
            UserPreferences prefs = UserPreferences.GetCurrentPreferences("dialogstore.prefs");
            // The choice is stored as the string form of true under the key given as the
            // checkbox's first argument. A new checkbox reads it when it is created.
            UserPreferences.SetPreference(prefs, "IgnoreAndRemove", "IgnoreAndRemove", true.ToString());
            Assert.True(new DoNotAskAgainCheckbox("IgnoreAndRemove", "label").DoNotShowAgain());
        }

        [Fact]
        public void AnHtmlLinkCopyCountsItsOffsetsInUtf8Bytes()
        {
            // The umlaut takes two bytes in UTF-8, so character counts and byte counts differ and
            // only byte-based offsets pass the checks below.
            string html = ClipboardUtils.StringToHtmlObjectConverter("Nächtlich 1", "https://example.org/b");
            byte[] bytes = Encoding.UTF8.GetBytes(html);
            int start = int.Parse(Regex.Match(html, "StartFragment:(\\d+)").Groups[1].Value);
            int end = int.Parse(Regex.Match(html, "EndFragment:(\\d+)").Groups[1].Value);
            // EndHTML must equal the total UTF-8 length of the whole string.
            Assert.Equal(bytes.Length, int.Parse(Regex.Match(html, "EndHTML:(\\d+)").Groups[1].Value));
            // The bytes from StartFragment to EndFragment must decode to exactly the anchor,
            // including the double space before class.
            Assert.Equal("<a href=\"https://example.org/b\"  class=\"link\">Nächtlich 1</a>", Encoding.UTF8.GetString(bytes, start, end - start));
        }
    }
}
