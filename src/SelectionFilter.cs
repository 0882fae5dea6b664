/*
 * Revit selection filter accepting only elements of type T, while every reference and point
 * passes.
 */
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;

namespace RvtSteelConnectionsUI
{
  public class SelectionFilter<T> : ISelectionFilter
  {
    public bool AllowElement(Element element)
    {
      return (element is T);
    }
    public bool AllowReference(Reference refer, XYZ point)
    {
      return (true);
    }
  }
}
