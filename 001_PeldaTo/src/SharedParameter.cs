/*
 * Describes one shared parameter to register. Its Guid and name are used to find the definition in
 * the shared parameter file, and its category and parameter group decide where it is bound.
 */
using AlriDex.Common;
using log4net;
using System;
using Autodesk.Revit.DB;
using AlriDex.WPF;

namespace PeldaTo {
    public class SharedParameter {
        public SharedParameter( Guid uid, string name, BuiltInCategory category, BuiltInParameterGroup group ) {
            Uid = uid;
            Name = name;
            Category = category;
            Group = group;
        }

        public Guid Uid { get; }
        public string Name { get; }
        public BuiltInCategory Category { get; }
        public BuiltInParameterGroup Group { get; }

        public override string ToString() {
            return Name;
        }
    }
}
