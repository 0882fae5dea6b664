/*
 * Adapts an Advance Steel joint to the stress-module interface, so a code-check module can read
 * and write the joint's design data and efforts. Module-specific data lives in a filer taken from
 * the joint whenever the joint is assigned. Writes go into that filer and, unless
 * SaveNSAModuleSpecificDataOnDemand is set, are pushed at once to the Steel model through the
 * dialog handler's UpdateCodeCheckParameters request. Efforts are cached per module and standard,
 * and are pushed the same way unless SaveEffortsOnDemand is set. Node efforts come from the
 * NodeData list passed in at construction and are addressed by Revit element ids given as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.StructuralAnalysis;
using RvtDwgAddon;
using Autodesk.Revit.DB;

namespace RvtSteelConnectionsUI
{
    public class MemorySMJoint : IStressModuleJoint
    {
        #region ___________ Private methods/functions __________

        /// <summary>
        /// Used to look up the Steel attachments in SaveData, SaveEffortsData and
        /// GetNodeInputObjectIds.
        /// </summary>
        private Document _doc;                                      // the Revit document  

        private UserAutoConstructionObject _joint;                  // the Advanced Steel graphical joint

        /// <summary>
        /// Read straight from the joint on each call, so it always reflects the joint currently
        /// assigned.
        /// </summary>
        public IEnumerable<FilerObject> InputObjects
        {
            get
            {
                return _joint.InputObjects;

            }
        }

        public IEnumerable<FilerObject> CreatedObjects
        {
            get
            {
                return _joint.CreatedObjects;
            }
        }

        public string JointName
        {
            get { return _joint.NewRuleTypeRunName; }
        }

        public bool UseDetailedTorsors
        {
            get { return _joint.UseDetailedTorsors; }
        }

        public UserAutoConstructionObject Joint
        {
            get
            {
                return _joint;
            }
            set
            {
                // Assigning a joint replaces the filer, so items written to the previous filer are
                // no longer read or saved through this object.
                _joint = value;
                // this is the dataset associated with the current stress module 
                _jointDesignData = _joint.SaveNSAModuleFiler(_joint.NSAModuleName + _joint.NSAModuleStandard);
            }
        }

        /// <summary>
        /// Supplies the connection whose id identifies the Steel element, and the request channel
        /// that carries every save.
        /// </summary>
        SteelConnectionPagesHandler _connDlgHandler;

        IFiler _jointDesignData; // dataset associated with the current stress module

        Dictionary<string, Effort[]> _efforts = new Dictionary<string, Effort[]>();

        List<NodeData> _nodesData = null;           // info about member efforts sent from Steel


        //this property tell me when parameters should be saved to Steel
        public bool SaveNSAModuleSpecificDataOnDemand = false;
        /// <summary>
        /// When false, ReplaceNSAModuleEfforts pushes each change at once; when true, a later
        /// SaveEffortsData call pushes the cached array for the joint's current module.
        /// </summary>
        public bool SaveEffortsOnDemand = false;
        #endregion

        #region ___________ Constructors __________


        /// <summary>
        /// When nodesData is null or empty, the node effort methods return 0, null or 0 ids.
        /// </summary>
        internal MemorySMJoint(UserAutoConstructionObject realJoint, Document doc, SteelConnectionPagesHandler dlgHandler, List<NodeData> nodesData = null)
        {
            _joint = realJoint;
            _doc = doc;
            _connDlgHandler = dlgHandler;

            // this is the dataset associated with the current stress module 
            _jointDesignData = _joint.SaveNSAModuleFiler(_joint.NSAModuleName + _joint.NSAModuleStandard);
            _nodesData = nodesData;
        }
        #endregion

        #region ___________ Methods that I need to implement (IStressModuleJoint Interface) __________                

        /// <summary>
        /// Only strDataId is used, so the filer of the joint's current module answers whatever
        /// strModuleNormId is; returns null when there is no filer.
        /// </summary>
        public object getNSAModuleSpecificData(string strModuleNormId, string strDataId)
        {
            object result = null;
            if (_jointDesignData != null)//is the joint has already been run we have this data available
            {
                result = _jointDesignData.ReadItem(strDataId);
            }
            return result;
        }

        /// <summary>
        /// Returns 1 in every case, even when there is no filer to write into; the save runs
        /// regardless of whether the write happened.
        /// </summary>
        public int setNSAModuleSpecificData(string strModuleNormId, string strDataId, object data)
        {
            if (_jointDesignData != null)//is the joint has already been run we have this data available
            {
                _jointDesignData.WriteItem(data, strDataId);
            }
            if (SaveNSAModuleSpecificDataOnDemand == false)
            {//save changes in Steel doc
                SaveData();
            }
            return 1;
        }

        /// <summary>
        /// Reads from a fresh Save() of the joint on every call, not from the module filer.
        /// </summary>
        public object getRuleParameterValue(string strParamName)
        {
            object result = null;
            IFiler design = _joint.Save();//get access to data filer
            if (design != null)
            {
                result = design.ReadItem(strParamName);
            }
            return result;
        }

        /// <summary>
        /// A cached empty array counts as missing, so the joint is asked again and its answer
        /// replaces the cache entry.
        /// </summary>
        public Effort[] GetNSAModuleEfforts(string moduleId, string standardId)
        {
            string key = moduleId + "@#@" + standardId;
            Effort[] efforts = new Effort[0];
            if (_efforts.ContainsKey(key))
            {
                if (_efforts[key].Length != 0)
                {
                    efforts = _efforts[key];
                }
                else
                {
                    efforts = _joint.GetNSAModuleEfforts(moduleId, standardId);
                    _efforts[key] = efforts;
                }
            }
            else
            {
                efforts = _joint.GetNSAModuleEfforts(moduleId, standardId);
                _efforts.Add(key, efforts);
            }
            return efforts;

        }

        /// <summary>
        /// The cache entry is overwritten, so a later GetNSAModuleEfforts for the same key returns
        /// these efforts instead of the joint's.
        /// </summary>
        public void ReplaceNSAModuleEfforts(string moduleId, string standardId, Effort[] efforts)
        {
            string key = moduleId + "@#@" + standardId;
            if (_efforts.ContainsKey(key))
            {
                _efforts[key] = efforts;
            }
            else
            {
                _efforts.Add(key, efforts);
            }
            if (SaveEffortsOnDemand == false)
            {
                SaveEffortsData(efforts, key);
            }
        }
        //during self code check I call this function to empty the list of saved efforts
        public void ResetEfforts()
        {
            // After clearing, the next GetNSAModuleEfforts call for each key reads from the joint
            // again.
            _efforts.Clear();                    
        }

        /// <summary>
        /// With SaveEffortsOnDemand set, the key is rebuilt from the joint's current module and
        /// standard, and the cached array for it replaces any passed efforts. Otherwise the
        /// arguments are used as given, so a call with no arguments sends nothing.
        /// </summary>
        public void SaveEffortsData(Effort[] efforts = null, string key = "")
        {
            if (SaveEffortsOnDemand)
            {
                if (_joint != null)
                {
                    key = _joint.NSAModuleName + "@#@" + _joint.NSAModuleStandard;
                }
                if (_efforts.ContainsKey(key))
                {
                    efforts = _efforts[key];
                }
            }
            // A null efforts array or an empty key ends the call without a request.
            if (efforts != null && key != "")
            {
                // get connection attachments
                SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
                if (attachments != null)
                {
                    // get connection Revit link
                    RvtExtLink revitLink = attachments.RevitLink;
                    // The connection's Revit element id is mapped to its external handle and then
                    // to the unique id the Steel side uses to find the connection.
                    Guid connGuid = revitLink.GetExtUniqueId(revitLink.GetExtHandle(_connDlgHandler.Connection.Id));

                    ChangesFromRvt.ChangeInfo cInfo = new ChangesFromRvt.ChangeInfo();
                    cInfo.ASUniqueID = connGuid;
                    cInfo.type = SteelElementChangeType.sectSpecificEfforts;
                    cInfo.efforts = efforts;
                    // The key travels with the request so that the receiver can file the efforts
                    // under the right module and standard.
                    cInfo.paramValue = new StringParameterValue(key);
                    _connDlgHandler.MakeRequest(RequestId.UpdateCodeCheckParameters, cInfo);
                }
            }
        }

        /// <summary>
        /// Sends the whole module filer, not one item, so each call stores every item written so
        /// far; nothing is sent when the document has no attachments.
        /// </summary>
        public void SaveData()
        {
            // get connection attachments
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
            {
                // get connection Revit link
                RvtExtLink revitLink = attachments.RevitLink;
                Guid connGuid = revitLink.GetExtUniqueId(revitLink.GetExtHandle(_connDlgHandler.Connection.Id));

                ChangesFromRvt.ChangeInfo cInfo = new ChangesFromRvt.ChangeInfo();
                cInfo.ASUniqueID = connGuid;
                cInfo.type = SteelElementChangeType.sectSpecificCode;
                cInfo.jointFiler = _jointDesignData;
                // This key has no "@#@" separator and matches the name used when the filer was
                // created from the joint.
                cInfo.paramValue = new StringParameterValue(_joint.NSAModuleName + _joint.NSAModuleStandard);
                _connDlgHandler.MakeRequest(RequestId.UpdateCodeCheckParameters, cInfo);
            }

        }
        #endregion

        #region ___________ Member Effort methods __________


        /// <summary>
        /// Sums the result-list counts for the node across all NodeData entries; for example, id
        /// "12" with lists of 3 and 2 gives 5. An id that is not an integer gives 0.
        /// </summary>
        public int GetNodeEffortSetsLengthAtId(string strNodeInputObjectId)
        {
            int nodeId = -1;
            if (_nodesData == null || (_nodesData != null && _nodesData.Count == 0) || int.TryParse(strNodeInputObjectId, out nodeId) == false)
            {
                return 0;
            }
            int length = 0;//computer all efforts from all nodes and add them to get total number                       
            foreach (NodeData nd in _nodesData)
            {
                if (nd.Results.ContainsKey(nodeId) && nd.Results[nodeId] != null)
                {
                    length += nd.Results[nodeId].Count;
                }
            }

            return length;
        }

        public Effort GetNodeEffortSetAtId(string StrNodeInputObjectId, int effortSetIndex)
        {
            int nodeId = -1;

            // An index at or past the total from GetNodeEffortSetsLengthAtId runs through every
            // list and returns null.
            if (_nodesData == null || (_nodesData != null && _nodesData.Count == 0) || int.TryParse(StrNodeInputObjectId, out nodeId) == false
                || effortSetIndex < 0)
            {
                return null;
            }
            Effort effort = null;
            foreach (NodeData nd in _nodesData)
            {
                // The index walks the NodeData lists in the order GetNodeEffortSetsLengthAtId sums
                // them. For example, with 3 sets in one and 2 in another, 3 and 4 are the second's
                // 0 and 1.
                if (nd.Results.ContainsKey(nodeId) && nd.Results[nodeId] != null)
                {
                    if (effortSetIndex >= nd.Results[nodeId].Count)
                    {
                        effortSetIndex -= nd.Results[nodeId].Count;
                        continue;
                    }
                    // The node must also be listed as a driver with a matching end entry; without
                    // one the set has no end to read, and null is returned.
                    int index = nd.Drivers.IndexOf(nodeId);
                    if (index > -1 && nd.NodeEnd.Count > index)
                    {
                        effort = NodeData.GetEffort(nd.Results[nodeId][effortSetIndex], nd.NodeEnd[index]);
                    }
                    break;
                }
            }
            return effort;
        }

        /// <summary>
        /// Only the first id is filled, with the Revit element id behind the object's handle; the
        /// second stays empty. When there are no attachments, 1 is still returned with both ids
        /// empty.
        /// </summary>
        public int GetNodeInputObjectIds(FilerObject nodeInputObject, ref string strNodeInputObjectId1, ref string strNodeInputObjectId2)
        {
            strNodeInputObjectId1 = "";
            strNodeInputObjectId2 = "";
            if (_nodesData == null || (_nodesData != null && _nodesData.Count == 0))
            {
                return 0;
            }


            // get connection attachments
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
            {
                ElementId drivingId = attachments.RevitLink.GetRevitId(nodeInputObject.Handle);
                strNodeInputObjectId1 = drivingId.IntegerValue.ToString();
            }

            return 1;
        }

        #endregion

    }
}
