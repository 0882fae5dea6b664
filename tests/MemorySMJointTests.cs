/*
 * Checks MemorySMJoint, the object through which the design engine reads and writes joint data,
 * each test over a fresh SteelModel because xUnit makes a new class instance per test. The
 * constructor gives the joint the module name "AISC360" and standard "2016", which together make
 * the filer key "AISC3602016" read back in the first test. The tests cover module data that only
 * exists after the joint has run, efforts cached per module and standard until reset, effort sets
 * counted and indexed across node datas, and the host id given for an input object.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.StructuralAnalysis;
using Autodesk.Revit.DB;
using RvtDwgAddon;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    /// <summary>
    /// The design engine's callbacks. Saving through the dialog's handler needs WPF, so every joint
    /// here saves on demand only.
    /// </summary>
    public class MemorySMJointTests
    {
        readonly SteelModel _model = new SteelModel(new Units(UnitSystem.Metric));

        public MemorySMJointTests()
        {
            _model.Joint.NSAModuleName = "AISC360";
            _model.Joint.NSAModuleStandard = "2016";
        }

        MemorySMJoint Joint(List<NodeData> nodesData = null)
        {
            // The optional node data list defaults to null, which the later tests use for a joint
            // with no analysis results.
            return new MemorySMJoint(_model.Joint, _model.Document, null, nodesData) { SaveNSAModuleSpecificDataOnDemand = true, SaveEffortsOnDemand = true };
        }

        static Effort Effort(double fx)
        {
            // Only Fx is set, so each effort can be told apart by that one value.
            return new Effort(fx, 0, 0, 0, 0, 0);
        }

        [Fact]
        public void ModuleDataIsThereOnlyOnceTheJointHasRun()
        {
            var joint = Joint();
            // The setter returns 1 here, yet nothing is readable until the joint has run.
            Assert.Equal(1, joint.setNSAModuleSpecificData("AISC360", "Bolts", 4));
            Assert.Null(joint.getNSAModuleSpecificData("AISC360", "Bolts"));

            _model.Joint.Run(new FilerObject[0]);
            // The run joint is set again so the adapter works with its state after Run.
            joint.Joint = _model.Joint;
            joint.setNSAModuleSpecificData("AISC360", "Bolts", 4);
            Assert.Equal(4, joint.getNSAModuleSpecificData("AISC360", "Bolts"));
            // The module data lands in the joint's filer under module name and standard joined,
            // "AISC360" + "2016".
            Assert.Equal(4, _model.Joint.SaveNSAModuleFiler("AISC3602016").ReadItem("Bolts"));

            // Rule parameter values are read from the joint's saved filer, so a value written
            // there shows up at once.
            _model.Joint.Save().WriteItem(12.0, "Gap");
            Assert.Equal(12.0, joint.getRuleParameterValue("Gap"));
        }

        [Fact]
        public void EffortsAreCachedPerModuleAndStandardUntilReset()
        {
            var joint = Joint();
            Effort first = Effort(1), second = Effort(2), eurocode = Effort(3), replaced = Effort(4);
            _model.Joint.SetNSAModuleEfforts("AISC360", "2016", new[] { first });
            Assert.Same(first, joint.GetNSAModuleEfforts("AISC360", "2016").Single());
            _model.Joint.SetNSAModuleEfforts("AISC360", "2016", new[] { second });
            // The first answer stays cached, so the joint's newer efforts are not seen.
            Assert.Same(first, joint.GetNSAModuleEfforts("AISC360", "2016").Single());

            // An empty cached answer is asked of the joint again.
            Assert.Empty(joint.GetNSAModuleEfforts("EC3", "2005"));
            _model.Joint.SetNSAModuleEfforts("EC3", "2005", new[] { eurocode });
            Assert.Same(eurocode, joint.GetNSAModuleEfforts("EC3", "2005").Single());

            // Saving on demand keeps a replacement in the cache only.
            joint.ReplaceNSAModuleEfforts("AISC360", "2016", new[] { replaced });
            Assert.Same(replaced, joint.GetNSAModuleEfforts("AISC360", "2016").Single());
            // The joint itself still holds the second effort.
            Assert.Same(second, _model.Joint.GetNSAModuleEfforts("AISC360", "2016").Single());

            joint.ResetEfforts();
            // After the reset the cache is empty and the joint's own efforts are read again.
            Assert.Same(second, joint.GetNSAModuleEfforts("AISC360", "2016").Single());
        }

        [Fact]
        public void NodeEffortSetsAreCountedAndIndexedAcrossEveryNodeData()
        {
            var atStart = new NodeData();
            atStart.Drivers.Add(7);
            atStart.NodeEnd.Add(0);
            // Each set is twelve values; start rows hold i at index 0 and -i at index 6, end rows
            // the reverse, yet the expected Fx is i at both ends.
            atStart.Results[7] = Enumerable.Range(0, 3).Select(i => new double[] { i, 0, 0, 0, 0, 0, -i, 0, 0, 0, 0, 0 }).ToList();
            var atEnd = new NodeData();
            atEnd.Drivers.Add(7);
            atEnd.NodeEnd.Add(1);
            atEnd.Results[7] = Enumerable.Range(3, 2).Select(i => new double[] { -i, 0, 0, 0, 0, 0, i, 0, 0, 0, 0, 0 }).ToList();
            var joint = Joint(new List<NodeData> { atStart, atEnd });

            // Three sets at the start plus two at the end give 5 for driver 7.
            Assert.Equal(5, joint.GetNodeEffortSetsLengthAtId("7"));
            // Indexes run over the node datas in list order: 0 to 2 fall in the start node's rows,
            // 3 and 4 in the end node's.
            Assert.Equal(new double[] { 0, 1, 2, 3, 4 }, Enumerable.Range(0, 5).Select(i => joint.GetNodeEffortSetAtId("7", i).Fx));
            // An index past the last set or below zero gives null.
            Assert.Null(joint.GetNodeEffortSetAtId("7", 5));
            Assert.Null(joint.GetNodeEffortSetAtId("7", -1));
            // An id that is not a number gives 0, as does a joint with no node data.
            Assert.Equal(0, joint.GetNodeEffortSetsLengthAtId("seven"));
            Assert.Equal(0, Joint().GetNodeEffortSetsLengthAtId("7"));
        }

        [Fact]
        public void TheNodeInputIdIsTheHostIdOfTheInputObject()
        {
            string first = "?", second = "?";
            // With no node data the count is 0 and the first id is still cleared to "".
            Assert.Equal(0, Joint().GetNodeInputObjectIds(_model.BeamObject, ref first, ref second));
            Assert.Equal("", first);

            // One node data, even an empty one, gives 1, and the beam object's id comes back as
            // the beam's host element id through the model's link.
            Assert.Equal(1, Joint(new List<NodeData> { new NodeData() }).GetNodeInputObjectIds(_model.BeamObject, ref first, ref second));
            Assert.Equal(_model.Beam.Id.IntegerValue.ToString(), first);
            Assert.Equal("", second);
        }
    }
}
