/*
 * Checks the list values that the add-in's content provider gives the properties framework for a
 * list id of the form "Database.Table". A known table gives its rows as key-to-text pairs, the
 * anchors table gives each row as one composed, padded text, a malformed id or a failed query
 * gives null, and an unknown database gives an empty list.
 */
using System.Collections.Generic;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    public class LookupListTests
    {
        static Dictionary<string, string> ListValues(string listId)
        {
            // The properties framework reaches the provider through the add-in's singleton.
            return AdvSteelAddin.Instance.GetContentProvider().getListValues(AdvSteelAddin.Instance.Id.ToString(), listId);
        }

        [Fact]
        public void ADatabaseTableGivesItsKeyToRunNameRows()
        {
            Assert.Equal(new Dictionary<string, string> { { "0", "None" }, { "1", "Chamfer" } }, ListValues("AstorRules.PlatePreparations"));
            Assert.Equal(new Dictionary<string, string> { { "F", "Fillet weld" }, { "B", "Butt weld" } }, ListValues("AstorSettings.WeldTypes"));
            Assert.Equal(new Dictionary<string, string> { { "8.8", "Grade 8.8" }, { "10.9", "Grade 10.9" } }, ListValues("AstorBase.BoltGrades"));
        }

        [Fact]
        public void AnchorsGetTheComposedPaddedText()
        {
            var anchors = ListValues("AstorBase.AnchorsName");
            // Each field is padded to a fixed width and joined by " | ", so the columns line up
            // across rows, as both expected texts show.
            Assert.Equal("DIN 529                   | Steel 5.8       | 16         | Nut", anchors["1"]);
            Assert.Equal("DIN 529                   | Steel 8.8       | 20         | Nut+Washer", anchors["2"]);
        }

        [Fact]
        public void AWrongFormatOrAFailedQueryGivesNullAndAnUnknownDatabaseAnEmptyList()
        {
            // A single part and three parts are both wrong formats; a missing table counts as a
            // failed query.
            Assert.Null(ListValues("AstorRules"));
            Assert.Null(ListValues("AstorRules.PlatePreparations.Key"));
            Assert.Null(ListValues("AstorRules.NoSuchTable"));
            // An unknown database gives an empty list rather than null.
            Assert.Empty(ListValues("Elsewhere.PlatePreparations"));
        }
    }
}
