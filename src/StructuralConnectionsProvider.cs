/*
 * Supplies Revit with the steel connection types from the Advance Steel palette. It reports which
 * types fit a given set of connected elements, and gives each type's name, description, group,
 * images and code-checking flag. PaletteDataReader loads the palette items lazily, once. It then
 * resolves their images from embedded resources in one or more resource assemblies, searching the
 * Advance Steel bin folder before this assembly's folder and caching each assembly it loads. Each
 * provider entry point initializes the steel engine before touching palette data, except when the
 * requested type Guid is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using Autodesk.Revit;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.Attributes;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.AdvanceSteel.STUtility;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.Revit.UI.Selection;
using System.Windows.Interop;
using Microsoft.Win32;

using Autodesk.AdvanceSteel.SteelConnections;
using RvtSteelConnectionsDB;
using static RvtSteelConnectionsUI.SteelConnectionPagesHandler;
using static RvtSteelConnectionsUI.ConnectionTypeChangedServer;
using static RvtSteelConnectionsUI.StructuralConnectionsProvider;

namespace RvtSteelConnectionsUI
{
	class StructuralConnectionsProvider : IStructuralConnectionsProvider
	{
		public delegate void ConnectionTypeChanged(object source, EventArgs e);

		public bool GetAvailableConnectionTypes(StructuralConnectionsProviderData data)
		{
			// This function is used to retrieve the structural steel connection types available for a given connected element configuration or quickly determine if a connection type exists for a given connected elements configuration.
			bool res = true;

			ASInitializer.Instance.InitializeAS();

			ElementId structuralConnectionId = data.ConnectionId;
			Document rvtDoc = data.Document;

			// An invalid id means no connection exists yet, so every known palette type is offered
			// without checking any connected elements.
			if (structuralConnectionId == ElementId.InvalidElementId)
			{
				Dictionary<string, PaletteItem> dictPaletteItems = ConnectionTypesContainer.GetStructuralConnectionTypes();
				foreach (PaletteItem pi in dictPaletteItems.Values)
				{
					data.AddConnectionTypeGuid(pi.TypeId);
				}
			}
			else
			{
				StructuralConnectionHandler connHandler = rvtDoc.GetElement(structuralConnectionId) as StructuralConnectionHandler;
				if (connHandler == null)
				{
					return false;
				}

				IList<ElementId> connectedElementsIds = connHandler.GetConnectedElementIds();
				List<ObjectData> connectedObjs = new List<ObjectData>();
				bool bResult = true;
				// Each connected element must convert to steel object data. A single failure stops
				// the loop and no types are offered, yet the method still returns true.
				for (int index = 0; index < connectedElementsIds.Count; ++index)
				{
					Element connectedElement = rvtDoc.GetElement(connectedElementsIds[index]);
					ObjectData objData = connectedElement.GetObjectData(rvtDoc, false,null);
					if (objData == null)
					{
						bResult = false;
						break;
					}
					connectedObjs.Add(objData);
				}

				if (bResult)
				{
					// Joint names come back as strings and are mapped to palette items; a name
					// with no palette entry is dropped.
					string[] connectionsType = ASConnectionCreator.GetAvailableJoints(data.Document, 
						FamilyProfile.UseDynamicProfiles.IsEnabled(), connectedObjs);
					foreach (var connName in connectionsType)
					{
						PaletteItem item = ConnectionTypesContainer.GetStructuralConnectionData(connName);
						if (item != null)
						{
							data.AddConnectionTypeGuid(item.TypeId);
						}
					}
				}
			}

			return res;
		}

		public bool GetTypeInfo(StructuralConnectionTypeInfoData data)
		{
			// This function is used to retrieve information about a given structural steel connection type.
			Guid typeGuid = data.ConnectionTypeGuid;
			// An empty Guid asks for nothing, so the call succeeds before the steel engine is even
			// initialized.
			if (typeGuid == Guid.Empty)
			{
				// do not need data
				return true;
			}

			ASInitializer.Instance.InitializeAS();

			PaletteItem connData = ConnectionTypesContainer.GetConnectionByType(typeGuid);
			if (connData == null)
			{
				return false;
			}

			// The palette's preview text becomes the description, and its description becomes the
			// displayed name.
			data.Description = connData.PreviewText;
			data.Name = connData.Description;
			data.Order = ConnectedElementOrder.BaseFirst;

			// The small image is decoded at 25 pixels high and the detailed one at 200; either is
			// left unset if no resource contains it.
			BitmapImage image = PaletteDataReader.GetImage(connData);
			if (image != null)
			{
				data.SetPreviewImage(image);
			}

			image = PaletteDataReader.GetPreviewImage(connData);
			if (image != null)
			{
				data.SetDetailedPreviewImage(image);
			}

			data.CodeChecking = connData.HasCodeCheckEngine;
			data.ConnectionGroup = connData.CategoryName;
			
			return true;
		}

		public bool GetTypeCodeCheckingStatus(StructuralConnectionTypeInfoData data)
		{
			// This function is used to retrieve the code-checking status of a given connection type.
			Guid typeGuid = data.ConnectionTypeGuid;
			// Same lookup as GetTypeInfo, but only the code-checking flag is filled in.
			if (typeGuid == Guid.Empty)
			{
				// do not need data
				return true;
			}

			ASInitializer.Instance.InitializeAS();

			PaletteItem connData = ConnectionTypesContainer.GetConnectionByType(typeGuid);
			if (connData == null)
			{
				return false;
			}

			data.CodeChecking = connData.HasCodeCheckEngine;

			return true;
		}

	}

	/// <summary>
	/// Static cache shared by all callers; nothing is loaded until the first public call runs
	/// InitPaletteData.
	/// </summary>
	public class PaletteDataReader
	{
		/// <summary>
		/// Null means not yet initialized. GetRibbonData looks items up here with a lowercased run
		/// name.
		/// </summary>
		static Dictionary<string, PaletteItem> _PaletteItems = null;

		static string _ResourceDll = string.Empty;
        static string _PreviewResourceDll = string.Empty;
		
		static string _BinPath = string.Empty;
		static string _CurrentAssemblyDirectory = string.Empty;
        /// <summary>
        /// Resource assemblies already loaded, keyed by file name, so each file is loaded at most
        /// once.
        /// </summary>
        static Dictionary<string, Assembly> _ResourceAssemblyDict = new Dictionary<string, Assembly>();

		static void InitPaletteData()
		{
			// The null check on the item dictionary is the only guard, so every other static field
			// is filled in this same single pass.
			if (_PaletteItems == null)
			{
				_PaletteItems = ConnectionTypesContainer.GetStructuralConnectionTypes();

				_BinPath = Autodesk.AdvanceSteel.ASSettings.ASSettingsHandler.Instance.GetValue(Autodesk.AdvanceSteel.ASSettings.ASSettingsUtils.ASRegistryPath_MachineEnvironment, "BinPath", "").ToString();
				_CurrentAssemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

				// Either name may list several files; GetImage splits them.
				ConnectionTypesContainer.GetResourceDlls(ref _ResourceDll, ref _PreviewResourceDll);

				foreach (KeyValuePair<string, PaletteItem> item in _PaletteItems)
				{
					// The code-check flag is computed once per item here and later only read by
					// the provider.
					item.Value.HasCodeCheckEngine = Utils.HasCodeCheckEngine(item.Value.Command);
				}
			}
		}

		public static PaletteItem GetRibbonData(string connRunName, out BitmapImage itemImg, out BitmapImage previewImg)
		{
			PaletteItem data = null;

			InitPaletteData();

			// The toolbar image is decoded at 24 pixels high and the preview at 200. An unknown
			// name yields null data and null images.
			if (_PaletteItems.TryGetValue(connRunName.ToLower(), out data))
			{
				itemImg = GetImage(data.Images[0], _ResourceDll, 24);
				previewImg = GetImage(data.PreviewImages[0], _PreviewResourceDll, 200);
			}
			else
			{
				itemImg = null;
				previewImg = null;
			}

			return data;
		}

		public static BitmapImage GetCategoryImage(PaletteItem item)
        {
			InitPaletteData();

			return GetImage(item.CategoryImage, _ResourceDll, 25);
		}

		public static BitmapImage GetImage(PaletteItem item)
		{
			InitPaletteData();

			return GetImage(item.Images[0], _ResourceDll, 25);
		}

		public static BitmapImage GetPreviewImage(PaletteItem item)
		{
			InitPaletteData();

			return GetImage(item.PreviewImages[0], _PreviewResourceDll, 200);
		}

		/// <summary>
		/// Tries each listed resource assembly in order and returns the first image found, or null.
		/// A missing file, a missing resource or a decoding error simply moves on to the next
		/// assembly.
		/// </summary>
		private static BitmapImage GetImage(string image, string resourceDllName, int maxHeight)
		{
			BitmapImage bitmap = null;

			// For example, "A.dll, B.dll" splits on the comma and the space into A.dll and B.dll,
			// with the empty pieces removed.
			string[] dlls = resourceDllName.Split(new string[] { ",", " "}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string dll in dlls)
			{
				try
				{
					if (!string.IsNullOrEmpty(dll))
					{
						Assembly resAssembly = GetResourceAssembly(dll);
						if (resAssembly != null)
						{
							string sAssemblyName = resAssembly.ManifestModule.ScopeName;
							// The resource name is prefixed with the module file name minus its
							// last four characters. For module Res.dll and image x.png, the first
							// try is Res.x.png and the fallback is Res.Resources.x.png.
							string resourceImage = sAssemblyName.Substring(0, sAssemblyName.Length - 4) + "." + image;
							Stream manifestImageStream = resAssembly.GetManifestResourceStream(resourceImage);
							if (manifestImageStream == null)
							{
								resourceImage = sAssemblyName.Substring(0, sAssemblyName.Length - 4) + ".Resources." + image;
								manifestImageStream = resAssembly.GetManifestResourceStream(resourceImage);
							}
							if (manifestImageStream != null)
							{
								bitmap = new BitmapImage();
								bitmap.BeginInit();
								bitmap.StreamSource = manifestImageStream;
								// Only the height is set, so the decoder keeps the image's aspect
								// ratio.
								bitmap.DecodePixelHeight = maxHeight;
								bitmap.EndInit();
							}
						}
					}
				}
				catch(Exception)
				{
				}

				if (bitmap != null)
				{
					break;
				}
			}


			return bitmap;
		}

		/// <summary>
		/// Loads a resource assembly from the Advance Steel bin folder, falling back to this
		/// assembly's folder. Returns null if neither folder holds the file or if loading throws.
		/// </summary>
		private static Assembly GetResourceAssembly(string resourceDllName)
		{
			Assembly asmb = null;
			try
			{
				if (!string.IsNullOrEmpty(resourceDllName))
				{
					if (!_ResourceAssemblyDict.TryGetValue(resourceDllName, out asmb))
					{
						string resPath = Path.Combine(_BinPath, resourceDllName);
						if (File.Exists(resPath))
						{
							asmb = Assembly.LoadFile(resPath);
						}
						if (asmb == null)
						{
							resPath = Path.Combine(_CurrentAssemblyDirectory, resourceDllName);
							if (File.Exists(resPath))
							{
								asmb = Assembly.LoadFile(resPath);
							}
						}

						// Only successful loads are cached, so a missing file is searched for
						// again on the next request.
						if (asmb != null)
						{
							_ResourceAssemblyDict.Add(resourceDllName, asmb);
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return asmb;
		}

	}
}
