// Stand-in for the structural-analysis library that the add-in loads by name: it reads the analysis
// results of a document's members and gives them per connection node. The stand-in host keeps no
// analytical model, so every member's list of effort sets is empty.
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvtDwgAddon;

namespace StructuralAnalysis
{
    public class ResultsAnalyser
    {
        Document _document;

        /// <summary>Opens the results of the document for the node data asked next.</summary>
        public void BuildResultsAccess(Document document) { _document = document; }

        /// <summary>
        /// One node data for the connection: its members as drivers, each at its start, with their
        /// effort sets; none when the document's results are not open.
        /// </summary>
        public List<NodeData> GetNodesData(StructuralConnectionHandler connection, Document document)
        {
            var nodesData = new List<NodeData>();
            if (connection == null || document != _document)
                return nodesData;
            var node = new NodeData();
            foreach (var id in connection.GetConnectedElementIds())
            {
                node.Drivers.Add(id.IntegerValue);
                node.NodeEnd.Add(0);
                node.Results[id.IntegerValue] = new List<double[]>();
            }
            nodesData.Add(node);
            return nodesData;
        }
    }
}
