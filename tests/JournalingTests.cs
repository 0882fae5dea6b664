/*
 * Checks Journaling over a dictionary of journal entries. An empty dictionary makes the instance
 * record: WriteJournal writes the connection's parameter sets into it and FillConnectionParameters
 * gives nothing. A second instance over the now filled dictionary replays, rebuilding the sets
 * with their headers and typed values. The second test shows how single entries with a bad type
 * letter or no value are read back.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.SteelConnections;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvtSteelConnectionsDB;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    public class JournalingTests
    {
        [Fact]
        public void RecordedParameterSetsComeBackOnReplayWithTheirValuesAndHeaders()
        {
            var model = new SteelModel(new Units(UnitSystem.Metric));
            StructuralConnectionHandler connection = model.Connection;
            // CreateParameters fills the Joint and Design sets from the ClipAngle defaults, which
            // WriteJournal then records.
            SteelConnectionExtensibleStorage.CreateParameters(model.Document, new ASConnectionCreator(), ref connection);
            var journal = new Dictionary<string, string>();

            var recording = new Journaling(new ExternalCommandData(null, journal));
            Assert.True(recording.IsRecording);
            recording.WriteJournal(model.Document, connection);
            Assert.Empty(recording.FillConnectionParameters());

            var replay = new Journaling(new ExternalCommandData(null, journal));
            Assert.False(replay.IsRecording);
            var sets = replay.FillConnectionParameters();
            Assert.Equal(new[] { "SteelConnectionJoint", "SteelConnectionDesign" }, sets.Select(s => s.HeaderName));
            // Compared as objects, so the string, the int 2 and the double 12.7 must each come
            // back with their own type, not just their text.
            Assert.Equal(new object[] { "L100x100x10", 2, 12.7 }, new[] { "AngleSection", "BoltCount", "Gap" }.Select(sets[0].Filer.ReadItem));
            Assert.Equal(1.1, sets[1].Filer.ReadItem("SafetyFactor"));
        }

        [Fact]
        public void AnUnknownTypeLetterOrAnEmptyValueGivesNull()
        {
            // Keys join header, item name and an index with '#', and a value starts with a type
            // letter: "i3" is the int 3, while "x12" has an unknown letter and "" no letter at
            // all.
            var journal = new Dictionary<string, string>
            {
                { "SteelConnectionJoint#Gap#0", "x12" },
                { "SteelConnectionJoint#BoltCount#0", "i3" },
                { "SteelConnectionJoint#Flipped#0", "" },
            };
            // All three keys share the Joint header, so they form a single set.
            var set = new Journaling(new ExternalCommandData(null, journal)).FillConnectionParameters().Single();
            Assert.Null(set.Filer.ReadItem("Gap"));
            Assert.Null(set.Filer.ReadItem("Flipped"));
            Assert.Equal(3, set.Filer.ReadItem("BoltCount"));
        }
    }
}
