/*
 * Checks that SerializeConcreteObjects marks each ExternalConElement in the engine database as
 * modified while keeping the same coordinate system object, and leaves objects of other kinds,
 * such as a beam, untouched.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.DB;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    public class SaveAsDwgHelperTests
    {
        [Fact]
        public void SerializingRewritesEachConcreteObjectsCoordinateSystemAndSkipsOthers()
        {
            // The identity matrix, sixteen values in rows of four.
            var cs = new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
            var concrete = new ExternalConElement(cs);
            var beam = new FilerObject(FilerObject.eObjectType.kBeam);
            concrete.AddToDb();
            beam.AddToDb();

            SaveAsDwgHelper.SerializeConcreteObjects(new Document("Frame", new Units(UnitSystem.Metric)));

            Assert.True(concrete.IsModified);
            // The element is rewritten with the very same CS object, not a copy.
            Assert.Same(cs, concrete.CS);
            Assert.False(beam.IsModified);
        }
    }
}
