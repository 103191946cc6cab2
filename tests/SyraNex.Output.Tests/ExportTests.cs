// Tests of the .rblp export (003 Features/Output, run by cmdOutput) as far as Mono runs it.
// Mono cannot set up the view models (Features/Common/ViewModelBase holds a WPF Window), so these do
// not run here: Output's GetLinkDocument (it calls MessageBox.Show with WPF enums; the constructor
// stops there after setting Output.Object), both RootProcess constructors (Config reads vwmSetBoundary;
// the export one takes a vwmOutput, the types one a vwmOutputTypes) and their private DocumentSetting
// (vwmSetPhase), LevelProcess (vwmSetFloor), SpaceProcess and RoomProcess (vwmSetBoundary) and
// DocumentInformationProcess (vwmSetPhase). The harness below runs everything else in the order
// Output.Execute and RootProcess run it, and sets the state the unreachable parts would have set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using Autodesk.Revit.DB;
using SyraNex.Features.Output;
using Xunit;
using Out = SyraNex.Features.Output.Output;
using RevitTransform = Autodesk.Revit.DB.Transform;

public class ExportTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    static ExportTests()
    {
        // Mono fails the first method that reaches a view model with TypeLoadException, and after that
        // only the statements that touch one. Touching one here keeps the rest of each method running.
        try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Out).Assembly.GetType("SyraNex.Features.Output.vwmSelectSpatial").TypeHandle); }
        catch (Exception) { }
        // The add-in's settings, loaded as OnStartup loads them (the user's data folder is the test's own), and the
        // host's working folder, which is not the add-in's.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "syranex-output-tests"));
        new SyraNex.SystemData(IntPtr.Zero);
        Environment.CurrentDirectory = Path.GetTempPath();
    }

    /// <summary>Two levels, two walls (one of a type with no layers) with solids, a floor, a column, two spaces
    /// (one bounded by the walls, one without boundary) and a link placed 100 ft east holding one wall.</summary>
    class Model
    {
        public Document Host = new Document(new Autodesk.Revit.ApplicationServices.Application(), "/tmp/host.rvt");
        public Document Link;
        public Autodesk.Revit.DB.Wall WallA, WallB, LinkWall;
        public Autodesk.Revit.DB.Floor Floor;
        public FamilyInstance Column;
        public Autodesk.Revit.DB.Mechanical.Space Bounded, Unbounded;
        public Autodesk.Revit.DB.Material Concrete;

        public Model()
        {
            var l1 = new Autodesk.Revit.DB.Level(Host, "1F", 0);
            new Autodesk.Revit.DB.Level(Host, "2F", 12);
            new BasePoint(Host, false);
            new Phase(Host, "New Construction");
            new ProjectInfo(Host) { Number = "P-1" };
            Concrete = new Autodesk.Revit.DB.Material(Host, "Concrete");
            var layered = new Autodesk.Revit.DB.WallType(Host, "RC200", 0.6) { CompoundStructure = new CompoundStructure() };
            layered.CompoundStructure.Layers.Add(new CompoundStructureLayer(0.6, MaterialFunctionAssignment.Structure, Concrete.Id) { LayerId = 1 });
            var curtain = new Autodesk.Revit.DB.WallType(Host, "Curtain", 0) { Kind = WallKind.Curtain };
            WallA = MakeWall(Host, layered, XYZ.Zero, new XYZ(20, 0, 0), l1, "A");
            WallB = MakeWall(Host, curtain, new XYZ(20, 0, 0), new XYZ(20, 10, 0), l1, "B");
            var floorType = new Autodesk.Revit.DB.FloorType(Host, "Slab");
            Floor = new Autodesk.Revit.DB.Floor(Host, floorType, l1);
            Floor.Geometry.Add(Box(XYZ.Zero, new XYZ(20, 10, 0), 1));
            Floor.AddParameter(BuiltInParameter.ALL_MODEL_MARK, StorageType.String, "F");
            Column = new FamilyInstance(Host, new FamilySymbol(Host, new Family(Host, "Column", BuiltInCategory.OST_Columns), "600"), new XYZ(20, 10, 0), l1);
            // A column that is not cut or joined: its solid comes inside a geometry instance.
            Column.Geometry.Add(new GeometryInstance(new[] { Box(new XYZ(19, 9, 0), new XYZ(21, 11, 0), 10) }));
            Column.BoundingBox = new BoundingBoxXYZ { Min = new XYZ(19, 9, 0), Max = new XYZ(21, 11, 10) };
            Bounded = new Autodesk.Revit.DB.Mechanical.Space(Host, l1, "101", "Office", new XYZ(5, 5, 0));
            Bounded.BoundaryLoops.Add(new List<BoundarySegment>
            {
                new BoundarySegment(Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)), WallA.Id),
                new BoundarySegment(Line.CreateBound(new XYZ(20, 0, 0), new XYZ(20, 10, 0)), WallB.Id),
                new BoundarySegment(Line.CreateBound(new XYZ(20, 10, 0), XYZ.Zero), ElementId.InvalidElementId),
            });
            Unbounded = new Autodesk.Revit.DB.Mechanical.Space(Host, l1, "102", "Store", new XYZ(30, 5, 0));

            Link = new Document(Host.Application, "/tmp/link.rvt");
            var ll = new Autodesk.Revit.DB.Level(Link, "L1", 0);
            new BasePoint(Link, false);
            new Phase(Link, "New Construction");
            LinkWall = MakeWall(Link, new Autodesk.Revit.DB.WallType(Link, "W", 0.5), XYZ.Zero, new XYZ(0, 10, 0), ll, "L");
            new RevitLinkInstance(Host, new RevitLinkType(Host, Link), RevitTransform.CreateTranslation(new XYZ(100, 0, 0)));
        }

        static Autodesk.Revit.DB.Wall MakeWall(Document doc, Autodesk.Revit.DB.WallType type, XYZ a, XYZ b, Autodesk.Revit.DB.Level level, string mark)
        {
            var wall = new Autodesk.Revit.DB.Wall(doc, type, Line.CreateBound(a, b), level);
            wall.Geometry.Add(Box(a, b, 10));
            wall.BoundingBox = new BoundingBoxXYZ { Min = a, Max = b + new XYZ(0, 0, 10) };
            wall.AddParameter(BuiltInParameter.ALL_MODEL_MARK, StorageType.String, mark);
            return wall;
        }

        /// <summary>A thin extrusion over the rectangle a-b with one face, as a wall's or floor's solid.</summary>
        static Solid Box(XYZ a, XYZ b, double height)
        {
            var c = new XYZ(b.X, a.Y == b.Y ? a.Y + 0.5 : b.Y, 0);
            var d = new XYZ(a.X == b.X ? a.X + 0.5 : a.X, c.Y, 0);
            var loop = CurveLoop.Create(new List<Autodesk.Revit.DB.Curve> { Line.CreateBound(a, new XYZ(b.X == a.X ? a.X + 0.5 : b.X, a.Y, 0)),
                Line.CreateBound(new XYZ(b.X == a.X ? a.X + 0.5 : b.X, a.Y, 0), c), Line.CreateBound(c, d), Line.CreateBound(d, a) });
            var solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisZ, height);
            solid.Faces.Append(new PlanarFace { Area = 1, Origin = a });
            return solid;
        }
    }

    static readonly string[] ParameterList =
    {
        "2024/04/01", "v7",
        "*ProjectInformation", "*Level", "*Space",
        "*Wall", "Mark,," + (int)BuiltInParameter.ALL_MODEL_MARK, "*WallType",
        "*Floor", "Mark,," + (int)BuiltInParameter.ALL_MODEL_MARK, "*FloorType",
        "*Column", "Elevation,," + (int)BuiltInParameter.INSTANCE_ELEVATION_PARAM,
    };

    static object Get(object o, string name) => o.GetType().GetProperty(name, Any).GetValue(o);

    /// <summary>Output as cmdOutput makes it: the constructor sets Output.Object and stops at
    /// GetLinkDocument (it calls MessageBox.Show), so this does what GetLinkDocument does besides its
    /// warnings, then evaluates the parameter list as ReadParameterList does.</summary>
    static Out Construct(Document host)
    {
        try { new Out(host, IntPtr.Zero); } catch (TypeLoadException) { }
        return Out.Object;
    }

    static Out NewOutput(Document host)
    {
        var output = Construct(host);
        var transforms = (Dictionary<Document, RevitTransform>)Get(output, "TransformDatas");
        transforms.Add(host, null);
        var notLoaded = (List<string>)typeof(Out).GetMethod("GetLinkDocumentSub", Any).Invoke(output, new object[] { host, new List<string>() });
        Assert.Empty(notLoaded);
        var designOptions = (Dictionary<Document, Dictionary<string, Dictionary<string, bool>>>)Get(output, "DocumentDesignOptions");
        foreach (var d in transforms.Keys) designOptions.Add(d, output.GetDasignOptions(d));
        Assert.Equal(0, output.EvaluteParameterList(ParameterList));
        return output;
    }

    /// <summary>RootProcess with its lists made (Root's constructor) and, per document, the state its
    /// private DocumentSetting sets.</summary>
    static RootProcess NewRoot()
    {
        var root = (RootProcess)FormatterServices.GetUninitializedObject(typeof(RootProcess));
        try { typeof(RootProcess).GetConstructor(Type.EmptyTypes).Invoke(root, null); }
        catch (TargetInvocationException e) when (e.InnerException is TypeLoadException || e.InnerException is BadImageFormatException) { }
        RootProcess.Object = root;
        root.Units = new List<Unit>();
        return root;
    }

    static void DocumentSetting(RootProcess root, Document document, RevitTransform transform)
    {
        typeof(RootProcess).GetProperty("BasePoint").SetValue(root, ((BasePoint)new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_ProjectBasePoint).OfClass(typeof(BasePoint)).FirstElement()).Position);
        typeof(RootProcess).GetProperty("Document").SetValue(root, document);
        root.Transform = transform ?? RevitTransform.Identity;
        root.DesignOptions = new Dictionary<ElementId, bool>();
        // The phases the phase tab selects (vwmSetPhase.PhaseGuids): here every phase of the document.
        ElementBaseProcess.PhaseIds = new FilteredElementCollector(document).OfClass(typeof(Phase)).ToElementIds().ToList();
        ParameterProcess.Units = new Units(UnitSystem.Metric);
    }

    /// <summary>Runs the export of project information, walls, floors and columns (or, for cmdOutputTypes, of
    /// wall and floor types) as Execute and RootProcess do and returns the JSON Execute writes.</summary>
    static JsonElement Export(Model model, bool types = false)
    {
        var output = NewOutput(model.Host);
        if (types) output.GetTypesMain(); else { output.GetElementsMain(); output.GetWallsColumns(); }
        Out.OutputFiles = new List<KeyValuePair<string, string>>();
        var root = NewRoot();
        var documentDatas = (Dictionary<Document, Dictionary<Type, ICollection<Autodesk.Revit.DB.Element>>>)Get(output, "DocumentDatas");
        var transforms = (Dictionary<Document, RevitTransform>)Get(output, "TransformDatas");
        foreach (var data in documentDatas)
        {
            DocumentSetting(root, data.Key, transforms[data.Key]);
            foreach (ProjectInfo info in data.Value[typeof(ProjectInformation)]) root.ProjectInformations.Add(new ProjectInformationProcess(info));
            Out.FileOut(root, "Grid");
            Out.ClearList(root.ProjectInformations);
            if (types)
            {
                foreach (Autodesk.Revit.DB.WallType type in data.Value[typeof(SyraNex.Features.Output.WallType)]) root.WallTypes.Add(new WallTypeProcess(type));
                Out.FileOut(root, "Wall");
                Out.ClearList(root.WallTypes);
                foreach (Autodesk.Revit.DB.FloorType type in data.Value[typeof(SyraNex.Features.Output.FloorType)]) root.FloorTypes.Add(new FloorTypeProcess(type));
                Out.FileOut(root, "Floor");
                Out.ClearList(root.FloorTypes);
                root.DocumentId++;
                continue;
            }
            foreach (Autodesk.Revit.DB.Wall wall in data.Value[typeof(SyraNex.Features.Output.Wall)].Where(ElementBaseProcess.IsOutput))
            {
                root.Walls.Add(new WallProcess(wall));
                if (!root.WallTypes.Exists(x => x.GUID == wall.WallType.UniqueId)) root.WallTypes.Add(new WallTypeProcess(wall.WallType));
            }
            Out.FileOut(root, "Wall");
            Out.ClearList(root.Walls);
            Out.ClearList(root.WallTypes);
            foreach (Autodesk.Revit.DB.Floor floor in data.Value[typeof(SyraNex.Features.Output.Floor)].Where(ElementBaseProcess.IsOutput))
                root.Floors.Add(new FloorProcess(floor));
            Out.FileOut(root, "Floor");
            Out.ClearList(root.Floors);
            foreach (FamilyInstance column in data.Value[typeof(Column)].Where(ElementBaseProcess.IsOutput)) root.Columns.Add(new ColumnProcess(column));
            Out.FileOut(root, "Column");
            Out.ClearList(root.Columns);
            root.DocumentId++;
        }
        var merged = Out.MargeFile();
        merged.Materials = root.Materials;
        merged.Units = root.Units;
        var file = Path.GetTempFileName();
        File.WriteAllText(file, JsonSerializer.Serialize(merged, typeof(Root), new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.Create(System.Text.Unicode.UnicodeRanges.All) }));
        foreach (var part in Out.OutputFiles) File.Delete(part.Key);
        var json = JsonDocument.Parse(File.ReadAllText(file)).RootElement.Clone();
        File.Delete(file);
        return json;
    }

    [Fact]
    public void Export_writes_the_host_and_the_linked_documents_walls_floors_columns_parameters_units_and_materials()
    {
        var model = new Model();
        var json = Export(model);

        var walls = json.GetProperty("Walls").EnumerateArray().ToList();
        Assert.Equal(new[] { model.WallA.UniqueId, model.WallB.UniqueId, model.LinkWall.UniqueId }, walls.Select(w => w.GetProperty("GUID").GetString()));
        Assert.Equal(new[] { 0, 0, 1 }, walls.Select(w => w.GetProperty("LinkId").GetInt32()));
        Assert.Equal(new[] { "A", "B", "L" }, walls.Select(w => w.GetProperty("Parameters")[0].GetProperty("Value").GetString()));
        Assert.Equal(0.6, walls[0].GetProperty("Width").GetDouble());
        Assert.Equal(1, walls[0].GetProperty("Geometry").GetArrayLength());
        // The link's wall is written in host coordinates: its instance is placed 100 ft east.
        Assert.Contains("100", walls[2].GetProperty("Location").GetRawText());
        Assert.Equal(3, json.GetProperty("WallTypes").GetArrayLength());
        Assert.Equal(model.Concrete.UniqueId, Assert.Single(json.GetProperty("Materials").EnumerateArray()).GetProperty("GUID").GetString());

        var floor = Assert.Single(json.GetProperty("Floors").EnumerateArray());
        Assert.Equal("F", floor.GetProperty("Parameters")[0].GetProperty("Value").GetString());
        Assert.Single(json.GetProperty("ProjectInformations").EnumerateArray());

        var column = Assert.Single(json.GetProperty("Columns").EnumerateArray());
        Assert.Equal(model.Column.UniqueId, column.GetProperty("GUID").GetString());
        Assert.Equal(1, column.GetProperty("Geometry").GetArrayLength());
        // The column's elevation (a length) names its unit: the symbol comes from Units.sys beside the add-in.
        Assert.Equal("mm", Assert.Single(json.GetProperty("Units").EnumerateArray()).GetProperty("Value").GetString());
    }

    [Fact]
    public void Types_export_writes_every_type_with_its_layers_and_a_type_without_layers_with_none()
    {
        var model = new Model();
        var json = Export(model, types: true);

        var types = json.GetProperty("WallTypes").EnumerateArray().ToDictionary(t => t.GetProperty("GUID").GetString());
        Assert.Equal(3, types.Count);
        var layers = types[model.WallA.WallType.UniqueId].GetProperty("CompoundStructure");
        Assert.Equal(model.Concrete.UniqueId, layers[0].GetProperty("MaterialId").GetString());
        Assert.Equal(0, types[model.WallB.WallType.UniqueId].GetProperty("CompoundStructure").GetArrayLength());
        Assert.Equal("Curtain", types[model.WallB.WallType.UniqueId].GetProperty("Kind").GetString());
        Assert.Equal(model.Floor.FloorType.UniqueId, Assert.Single(json.GetProperty("FloorTypes").EnumerateArray()).GetProperty("GUID").GetString());
        Assert.Empty(json.GetProperty("Walls").EnumerateArray());
        Assert.Equal(model.Concrete.UniqueId, Assert.Single(json.GetProperty("Materials").EnumerateArray()).GetProperty("GUID").GetString());
    }

    [Fact]
    public void Space_boundaries_are_built_per_loop_as_SpaceProcess_builds_them_and_a_space_without_boundary_gets_none()
    {
        var model = new Model();
        var output = NewOutput(model.Host);
        output.GetElementsMain();
        output.GetWallsColumns();
        DocumentSetting(NewRoot(), model.Host, null);
        var options = new SpatialElementBoundaryOptions { SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Center, StoreFreeBoundaryFaces = true };
        List<BoundaryProcess> Boundaries(Autodesk.Revit.DB.Mechanical.Space space) =>
            space.GetBoundarySegments(options).Select((b, i) => new BoundaryProcess(b, SyraNex.RevitAnalysis.Analysis.GetTransform(space), i, null)).ToList();

        var segments = Assert.Single(Boundaries(model.Bounded)).Segments;
        Assert.Equal(3, segments.Count);
        Assert.Equal(new[] { model.WallA.UniqueId, model.WallB.UniqueId }, segments.Take(2).Select(s => s.ElementID));
        Assert.Empty(Boundaries(model.Unbounded));
    }

    /// <summary>ReadParameterList does not run under Mono (its warnings name WPF's message box enums): this reads
    /// the file where it reads it, as it reads it, and parses the lines as it does.</summary>
    [Fact]
    public void The_shipped_parameter_list_beside_the_add_in_parses()
    {
        var file = Path.Combine(SyraNex.SystemData.ExecutePath, SyraNex.SystemData.SystemParam("ParameterListFile"));
        var output = Construct(new Document(new Autodesk.Revit.ApplicationServices.Application(), "/tmp/p.rvt"));
        Assert.Equal(0, output.EvaluteParameterList(File.ReadAllLines(file, System.Text.Encoding.UTF8)));
        Assert.True(Out.ContainsClass("Column") && Out.ContainsClass("WindowType"));
    }

    [Theory]
    [InlineData(new[] { "2024/04/01", "v7", "# comment", "*Wall", "Mark,,1,,0" }, 0)]
    [InlineData(new[] { "Mark,,1" }, 1)]                 // a row before any class
    [InlineData(new[] { "*Wall", "Mark,1" }, 2)]          // too few columns
    [InlineData(new[] { "*Wall", "*Wall" }, 2)]           // a class twice
    public void Parameter_list_reports_the_line_it_fails_on(string[] lines, int errorLine)
    {
        Assert.Equal(errorLine, Construct(new Document(new Autodesk.Revit.ApplicationServices.Application(), "/tmp/p.rvt")).EvaluteParameterList(lines));
    }
}
