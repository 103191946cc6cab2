// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Shared parameter files: a small reader/writer of the tab-separated text format the host program uses
// ("*META/META", "*GROUP/GROUP", "*PARAM/PARAM" lines; '#' comments). Creating a group or a definition
// writes the file back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.Revit.DB
{
    public partial class DefinitionFile
    {
        private static readonly (string name, Func<ForgeTypeId> spec)[] _dataTypes =
        {
            ("TEXT", () => SpecTypeId.String.Text),
            ("INTEGER", () => SpecTypeId.Int.Integer),
            ("YESNO", () => SpecTypeId.Boolean.YesNo),
            ("NUMBER", () => SpecTypeId.Number),
            ("LENGTH", () => SpecTypeId.Length),
            ("AREA", () => SpecTypeId.Area),
            ("VOLUME", () => SpecTypeId.Volume),
            ("ANGLE", () => SpecTypeId.Angle),
            ("HVAC_HEATING_LOAD", () => SpecTypeId.HeatingLoad),
            ("HVAC_COOLING_LOAD", () => SpecTypeId.CoolingLoad),
            ("HVAC_TEMPERATURE", () => SpecTypeId.HvacTemperature),
            ("HVAC_AIR_FLOW", () => SpecTypeId.AirFlow),
            ("HVAC_FACTOR", () => SpecTypeId.Factor),
            ("HVAC_POWER", () => SpecTypeId.HvacPower),
            ("PIPE_SIZE", () => SpecTypeId.PipeSize),
            ("ELECTRICAL_POWER", () => SpecTypeId.ElectricalPower),
            ("ELECTRICAL_FREQUENCY", () => SpecTypeId.ElectricalFrequency),
            ("ELECTRICAL_POTENTIAL", () => SpecTypeId.ElectricalPotential),
            ("ELECTRICAL_CURRENT", () => SpecTypeId.Current),
            ("MASS", () => SpecTypeId.Mass),
        };

        private DefinitionFile(string filename)
        {
            Filename = filename;
            Groups = new DefinitionGroups(this);
        }

        public string Filename { get; }
        public DefinitionGroups Groups { get; }
        internal int MetaVersion { get; private set; } = 2;
        internal int MetaMinVersion { get; private set; } = 1;

        internal static ForgeTypeId SpecOf(string dataType)
        {
            var known = _dataTypes.FirstOrDefault(t => t.name == dataType);
            if (known.name is not null) return known.spec();
            return new ForgeTypeId(dataType);
        }

        internal static string DataTypeOf(ForgeTypeId spec)
        {
            var known = _dataTypes.FirstOrDefault(t => t.spec() == spec);
            return known.name ?? spec?.TypeId ?? "TEXT";
        }

        /// <summary>Reads the file. An empty file is a valid file with no groups; a line the format does not
        /// know throws.</summary>
        internal static DefinitionFile Read(string filename)
        {
            var file = new DefinitionFile(filename);
            var headers = new Dictionary<string, string[]>();
            var groupsById = new Dictionary<int, DefinitionGroup>();
            var pendingParams = new List<Dictionary<string, string>>();
            int lineNumber = 0;
            foreach (var rawLine in File.ReadAllLines(filename))
            {
                lineNumber++;
                var line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                var cells = line.Split('\t');
                if (cells[0].StartsWith("*"))
                {
                    headers[cells[0].Substring(1)] = cells;
                    continue;
                }
                if (!headers.TryGetValue(cells[0], out var header))
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                        "The shared parameter file is not valid (line " + lineNumber + "): " + filename);
                var row = new Dictionary<string, string>();
                for (int i = 1; i < header.Length && i < cells.Length; i++) row[header[i]] = cells[i];
                string Cell(string name) => row.TryGetValue(name, out var v) ? v : string.Empty;
                switch (cells[0])
                {
                    case "META":
                        if (int.TryParse(Cell("VERSION"), out var version)) file.MetaVersion = version;
                        if (int.TryParse(Cell("MINVERSION"), out var minVersion)) file.MetaMinVersion = minVersion;
                        break;
                    case "GROUP":
                        if (!int.TryParse(Cell("ID"), out var id))
                            throw new Autodesk.Revit.Exceptions.InvalidOperationException("Bad group id on line " + lineNumber);
                        var group = new DefinitionGroup(file, id, Cell("NAME"));
                        groupsById[id] = group;
                        file.Groups.Items.Add(group);
                        break;
                    case "PARAM":
                        pendingParams.Add(row);
                        break;
                }
            }
            foreach (var row in pendingParams)
            {
                string Cell(string name) => row.TryGetValue(name, out var v) ? v : string.Empty;
                if (!Guid.TryParse(Cell("GUID"), out var guid) || !int.TryParse(Cell("GROUP"), out var groupId) || !groupsById.TryGetValue(groupId, out var owner))
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("Bad parameter line in " + filename + ": " + Cell("NAME"));
                var definition = new ExternalDefinition(Cell("NAME"), SpecOf(Cell("DATATYPE")), guid, owner)
                {
                    DataCategory = Cell("DATACATEGORY"),
                    Visible = Cell("VISIBLE") != "0",
                    Description = Cell("DESCRIPTION"),
                    UserModifiable = Cell("USERMODIFIABLE") != "0",
                    HideWhenNoValue = Cell("HIDEWHENNOVALUE") == "1",
                };
                owner.Definitions.Items.Add(definition);
            }
            return file;
        }

        /// <summary>Writes the whole file back in the same format (UTF-16, as the host program writes it).</summary>
        internal void Write()
        {
            var sb = new StringBuilder();
            sb.Append("# This is a Revit shared parameter file.\r\n");
            sb.Append("# Do not edit manually.\r\n");
            sb.Append("*META\tVERSION\tMINVERSION\r\n");
            sb.Append("META\t").Append(MetaVersion).Append('\t').Append(MetaMinVersion).Append("\r\n");
            sb.Append("*GROUP\tID\tNAME\r\n");
            foreach (var group in Groups.Items)
                sb.Append("GROUP\t").Append(group.Id).Append('\t').Append(group.Name).Append("\r\n");
            sb.Append("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE\r\n");
            foreach (var group in Groups.Items)
            {
                foreach (var d in group.Definitions.Items.OfType<ExternalDefinition>())
                {
                    sb.Append("PARAM\t").Append(d.GUID.ToString("D")).Append('\t').Append(d.Name).Append('\t')
                      .Append(DataTypeOf(d.GetDataType())).Append('\t').Append(d.DataCategory).Append('\t')
                      .Append(group.Id).Append('\t').Append(d.Visible ? "1" : "0").Append('\t')
                      .Append(d.Description).Append('\t').Append(d.UserModifiable ? "1" : "0").Append('\t')
                      .Append(d.HideWhenNoValue ? "1" : "0").Append("\r\n");
                }
            }
            File.WriteAllText(Filename, sb.ToString(), Encoding.Unicode);
        }
    }

    public partial class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly DefinitionFile _file;
        internal readonly List<DefinitionGroup> Items = new List<DefinitionGroup>();

        internal DefinitionGroups(DefinitionFile file) { _file = file; }

        public DefinitionGroup get_Item(string name) => Items.FirstOrDefault(g => g.Name == name);
        public int Size => Items.Count;
        public bool Contains(DefinitionGroup item) => Items.Contains(item);

        public DefinitionGroup Create(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new Autodesk.Revit.Exceptions.ArgumentException("The group name is empty.");
            if (get_Item(name) is not null) throw new Autodesk.Revit.Exceptions.ArgumentException("The group \"" + name + "\" already exists.");
            var group = new DefinitionGroup(_file, Items.Count == 0 ? 1 : Items.Max(g => g.Id) + 1, name);
            Items.Add(group);
            _file.Write();
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, int id, string name)
        {
            File = file;
            Id = id;
            Name = name;
            Definitions = new Definitions(this);
        }

        internal DefinitionFile File { get; }
        internal int Id { get; }
        public string Name { get; }
        public Definitions Definitions { get; }
        public override string ToString() => Name;
    }

    public partial class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionGroup _group;
        internal readonly List<Definition> Items = new List<Definition>();

        internal Definitions(DefinitionGroup group) { _group = group; }

        public Definition get_Item(string name) => Items.FirstOrDefault(d => d.Name == name);
        public int Size => Items.Count;
        public bool Contains(Definition definition) => Items.Contains(definition);

        public IEnumerator<Definition> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
