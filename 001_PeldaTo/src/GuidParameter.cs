/*
 * An immutable parameter description built from a list row; Key identifies the entry, while
 * RevitKey, a boxed Guid, fetches the parameter from a Revit element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;

namespace PeldaTo
{
    public class GuidParameter : IParameter, IEntityKey<Guid>
    {
        public GuidParameter(Guid uid, Guid revitKey, string name)
        {
            Key = uid;
            RevitKey = revitKey;
            Name = name;
        }

        public Guid Key { get; }           // 自動実装プロパティのgetter。  

        public object RevitKey { get; }    // 自動実装プロパティのgetter。  

        public string Name { get; }        // 自動実装プロパティのgetter。  

        /// <summary>
        /// Never set, so it is always Guid.Empty.
        /// </summary>
        public Guid UnitUid { get; }

        public Parameter GetRevitParameter(Element element)
        {
            return element?.get_Parameter((Guid)this.RevitKey);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
