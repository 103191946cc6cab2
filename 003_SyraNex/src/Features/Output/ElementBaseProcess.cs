/*
 * Builds export records for Revit elements. It copies an element's identity and visible parameter
 * values, and adds each material those parameters reference to a shared list. It decides whether
 * an element, space or area is exported, based on design option, phase and the selected spatial
 * scheme. It also derives a bounding box from geometry and a placement point snapped onto a
 * hosting wall's location line. IsOutput loops over the static PhaseIds, so PhaseIds must be
 * assigned before it is called; RootProcess.Object supplies the document, its id, the design
 * option map and the material list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace SyraNex.Features.Output
{
  public class ElementBaseProcess : ElementBase
  {
    /// <summary>
    /// Construction phase.
    /// </summary>
    [JsonIgnore]
    public static List<Autodesk.Revit.DB.ElementId> PhaseIds { get; set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    public ElementBaseProcess() { }

    /// <summary>
    /// Fills this instance: every name array returned by Output.GetParameters(this) is looked up on
    /// the element, and only parameters whose definition is visible are stored.
    /// </summary>
    protected ElementBaseProcess(Autodesk.Revit.DB.Element element,
      bool outputMaterial)
    {

      // Get element id, link id.
      GUID = element.UniqueId;
      ElementID = element.Id.Value;
      LinkId = RootProcess.Object.DocumentId;

      // Get and store parameter value.
      foreach (string[] parameterName in Output.GetParameters(this))
      {
        Autodesk.Revit.DB.Parameter parameter = Output.Getparameter(element, parameterName);

        if (parameter != null)
        {
          // A definition that is neither internal nor external stays hidden, because flag keeps
          // its false default.
          bool flag = false;
          Autodesk.Revit.DB.Definition definition = parameter.Definition;
          var definitionBase = definition as InternalDefinition;
          if (definitionBase == null)
          {
            var externalDefinition = definition as ExternalDefinition;
            if (externalDefinition != null)
            {
              flag = externalDefinition.Visible;
            }
          }
          else
          {
            flag = definitionBase.Visible;
          }

          if (flag)
          {
            Parameters.Add(new ParameterProcess(parameter));

            // Get material.
            if (outputMaterial == true
              && parameter.Definition.GetDataType() == Autodesk.Revit.DB.ParameterTypeId.MaterialIdParam)
            {
              // A material-id parameter is resolved through the current document; an id that does
              // not resolve to a Material is skipped.
              Autodesk.Revit.DB.Element ele = RootProcess.Object.Document.GetElement(parameter.AsElementId());
              Autodesk.Revit.DB.Material material = ele as Autodesk.Revit.DB.Material;
              // The shared list is checked by UniqueId, so a material referenced by many elements
              // or parameters is added once.
              if (null != material
                && !RootProcess.Object.Materials.Exists(x => x.GUID == material.UniqueId))
              {
                RootProcess.Object.Materials.Add(new MaterialProcess(material));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies the constructor's steps to an ElementBase created elsewhere; the two copies must be
    /// kept in step when either changes.
    /// </summary>
    public static void ElementBaseSet(ElementBase elementBase,
      Autodesk.Revit.DB.Element element, bool outputMaterial)
    {

      // Get element id, link id.
      elementBase.GUID = element.UniqueId;
      elementBase.ElementID = element.Id.Value;
      elementBase.LinkId = RootProcess.Object.DocumentId;

      // Get and store parameter value.
      foreach (string[] parameterName in Output.GetParameters(elementBase))
      {
        Autodesk.Revit.DB.Parameter parameter = Output.Getparameter(element, parameterName);
        if (parameter != null)
        {
          bool flag = false;
          Autodesk.Revit.DB.Definition definition = parameter.Definition;
          var definitionBase = definition as InternalDefinition;
          if (definitionBase == null)
          {
            var externalDefinition = definition as ExternalDefinition;
            if (externalDefinition != null)
            {
              flag = externalDefinition.Visible;
            }
          }
          else
          {
            flag = definitionBase.Visible;
          }

          if (flag)
          {
            elementBase.Parameters.Add(new ParameterProcess(parameter));

            // Get material.
            if (outputMaterial == true
              && parameter.Definition.GetDataType() == Autodesk.Revit.DB.ParameterTypeId.MaterialIdParam)
            {
              Autodesk.Revit.DB.Element ele = RootProcess.Object.Document.GetElement(parameter.AsElementId());
              Autodesk.Revit.DB.Material material = ele as Autodesk.Revit.DB.Material;
              if (null != material
                && !RootProcess.Object.Materials.Exists(x => x.GUID == material.UniqueId))
              {
                RootProcess.Object.Materials.Add(new MaterialProcess(material));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Determine whether target elements are output as data.
    /// </summary>
    /// <param name="element">Revit element.</param>
    /// <returns>Decision result.</returns>
    /// <example><code>
    /// bool flag = IsOutput(element);
    /// </code></example>
    public static bool IsOutput(Autodesk.Revit.DB.Element element)
    {
      // Design option test: an element in no option, or in an option missing from the map, passes;
      // a mapped option uses its stored boolean.
      bool flag = false;
      Autodesk.Revit.DB.DesignOption designOption = element.DesignOption;
      if (designOption != null)
      {
        if (RootProcess.Object.DesignOptions.ContainsKey(designOption.Id))
        {
          flag = RootProcess.Object.DesignOptions[designOption.Id];
        }
        else
        {
          flag = true;
        }
      }
      else
      {
        flag = true;
      }

      if (flag)
      {
        // Phase test: the element passes if, on at least one phase in PhaseIds, its status is
        // neither Past nor Future. For two phases with statuses Past then New, the loop breaks at
        // New and returns true. An empty PhaseIds list returns false.
        flag = false;
        foreach (Autodesk.Revit.DB.ElementId phaseId in PhaseIds)
        {
          Autodesk.Revit.DB.ElementOnPhaseStatus status = element.GetPhaseStatus(phaseId);
          if (status != Autodesk.Revit.DB.ElementOnPhaseStatus.Past
            && status != Autodesk.Revit.DB.ElementOnPhaseStatus.Future)
          {
            flag = true;
          }
          if (flag)
          {
            break;
          }
        }
      }

      return flag;
    }

    /// <summary>
    /// The space itself is not inspected; every space passes only when the selected scheme is one
    /// of the two space-based names.
    /// </summary>
    public static bool IsOutputSpatial(Autodesk.Revit.DB.Mechanical.Space space)
    {
      bool flag = false;

      // For Spaces-based output.
      if (vwmSelectSpatial.Object.GetSelectedAreaScheme() == "Spaces" ||
          vwmSelectSpatial.Object.GetSelectedAreaScheme() == "Spaces_NoParameter")
      {
        flag = true;
      }

      return flag;
    }

    public static bool IsOutputSpatial(Autodesk.Revit.DB.Area area)
    {
      bool flag = false;
      // An area passes only when this document's path matches the selected document and its area
      // scheme's UniqueId matches the selected scheme.
      if (RootProcess.Object.Document.PathName == vwmSelectSpatial.Object.GetSelectedDocumentPath()
          && vwmSelectSpatial.Object.GetSelectedAreaScheme() == area.AreaScheme.UniqueId)
      {
        flag = true;
      }
      return flag;
    }

    public override void Dispose()
    {
      // Parameters is set to null after clearing, so the object must not be refilled after
      // disposal.
      Output.ClearList(Parameters);
      Parameters = null;
    }

    /// <summary>
    /// https://forums.autodesk.com/t5/revit-api-forum/widespread-robustness-issue-getting-solids-and-bounding-box/td-p/6828005
    /// </summary>
    public static BoundingBoxXYZ GetBoundingBox(Autodesk.Revit.DB.Element element)
    {
      // Members: Max, Min
      BoundingBoxXYZ bb = null;
      // One threshold serves both as a minimum solid volume and as a minimum edge length of the
      // fallback box.
      double MIN_VOLUME = 0.0001;

      #region get Bounding Box
      bb = null;
      // Fine detail is tried first; a missing or near-empty solid triggers a retry at Medium
      // detail.
      Options opt = new Options();
      opt.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Fine;
      opt.ComputeReferences = false;
      opt.IncludeNonVisibleObjects = false;

      Autodesk.Revit.DB.Solid solid = GetSolid(element, opt);
      if (null == solid || solid.Volume < MIN_VOLUME)
      {
        if (null != solid)
        {
          // The rejected solid is disposed before the variable is reused for the Medium attempt.
          solid.Dispose();
        }

        opt = new Options();
        opt.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Medium;
        opt.ComputeReferences = false;
        opt.IncludeNonVisibleObjects = false;

        solid = GetSolid(element, opt);
        if (null != solid && solid.Volume < MIN_VOLUME)
        {
          solid.Dispose();
          solid = null;
        }
      }

      if (null != solid)
      {
        // The solid's box carries its own Transform, which GetPlacement applies to map the box
        // centre into model coordinates.
        bb = solid.GetBoundingBox();
      }

      // get bounding box from view
      if (null == bb)
      {
        // Fallback to the element's model box, rejected when any edge is shorter than the
        // threshold. For example, a flat element with Max.Z equal to Min.Z returns null.
        bb = element.get_BoundingBox(null);
        if (null == bb || bb.Max.X - bb.Min.X < MIN_VOLUME
          || bb.Max.Y - bb.Min.Y < MIN_VOLUME || bb.Max.Z - bb.Min.Z < MIN_VOLUME)
        {
          bb = null;
        }
      }

      #endregion get Bounding Box

      return bb;
    }

    /// <summary>
    /// The geometry's objects, with each geometry instance (as the host gives an instance that is
    /// not cut or joined) replaced by the objects of its instance geometry, one level deep.
    /// </summary>
    public static IEnumerable<Autodesk.Revit.DB.GeometryObject> WithInstanceGeometry(Autodesk.Revit.DB.GeometryElement geometryElement)
    {
      // Only one level is expanded: instances nested inside instance geometry are yielded
      // unchanged, and GetSolid then ignores them.
      foreach (Autodesk.Revit.DB.GeometryObject geomObj in geometryElement)
      {
        if (geomObj is Autodesk.Revit.DB.GeometryInstance gi)
        {
          foreach (Autodesk.Revit.DB.GeometryObject go in gi.GetInstanceGeometry())
          {
            yield return go;
          }
        }
        else
        {
          yield return geomObj;
        }
      }
    }

    private static Autodesk.Revit.DB.Solid GetSolid(Autodesk.Revit.DB.Element element, Autodesk.Revit.DB.Options options)
    {
      Autodesk.Revit.DB.Solid solid = null;
      // Unions every positive-volume solid into one result. The first solid is cloned so the
      // boolean operation changes only the copy.
      foreach (Autodesk.Revit.DB.GeometryObject geomObj in WithInstanceGeometry(element.get_Geometry(options)))
      {
        Autodesk.Revit.DB.Solid s = geomObj as Autodesk.Revit.DB.Solid;
        if (null != s && 0.0 < s.Volume)
        {
          if (null == solid)
          {
            solid = Autodesk.Revit.DB.SolidUtils.Clone(s);
          }
          else
          {
            // A failed union is swallowed, so the result can silently miss that piece.
            try
            {
              Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(solid, s, BooleanOperationsType.Union);
            }
            catch { }
          }
        }
      }
      return solid;
    }

    /// <returns>Null: Not hosted FamilyInstance.</returns>
    public static Autodesk.Revit.DB.XYZ GetPlacement(Autodesk.Revit.DB.Element element)
    {
      Autodesk.Revit.DB.XYZ location = null;
      Autodesk.Revit.DB.LocationPoint locationPoint = element.Location as Autodesk.Revit.DB.LocationPoint;
      if (locationPoint != null)
      {
        Autodesk.Revit.DB.FamilyInstance fi = element as Autodesk.Revit.DB.FamilyInstance;
        if (fi != null)
        {
          Autodesk.Revit.DB.Element host = fi.Host;
          if (host != null)
          {
            // Only walls and wall subclasses are handled; any other host leaves the result null.
            if (host.GetType() == typeof(Autodesk.Revit.DB.Wall) || host.GetType().IsSubclassOf(typeof(Autodesk.Revit.DB.Wall)))
            {
              Autodesk.Revit.DB.LocationCurve lc = host.Location as Autodesk.Revit.DB.LocationCurve;
              if (lc != null && null != lc.Curve)
              {
                Autodesk.Revit.DB.BoundingBoxXYZ bb = GetBoundingBox(element);
                if (bb != null)
                {
                  // Box centre in the box's own coordinates. For example, Min (0,0,0) and Max
                  // (2,4,6) give (1,2,3), which is then transformed into model coordinates.
                  Autodesk.Revit.DB.XYZ origin =
                    new Autodesk.Revit.DB.XYZ((bb.Min.X + bb.Max.X) * 0.5,
                                              (bb.Min.Y + bb.Max.Y) * 0.5,
                                              (bb.Min.Z + bb.Max.Z) * 0.5);
                  origin = bb.Transform.OfPoint(origin);
                  // The centre is projected onto a copy of the wall's location curve. The result
                  // takes X and Y from the nearest curve point and Z from the instance's own
                  // location point.
                  Autodesk.Revit.DB.IntersectionResult ir = lc.Curve.Clone().Project(origin);
                  if (ir != null)
                  {
                    Autodesk.Revit.DB.XYZ point = ir.XYZPoint;
                    if (point != null)
                    {
                      location = new Autodesk.Revit.DB.XYZ(point.X, point.Y, locationPoint.Point.Z);
                    }
                  }
                }
              }
            }
          }
        }
      }
      // Returns null unless the element is a point-located family instance hosted by a wall with a
      // location curve, and both the bounding box and the projection succeed.
      return location;
    }
  }
}
