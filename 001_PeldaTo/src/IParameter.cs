/*
 * Describes a parameter definition, with a Guid key, a separate Revit-side key, a name and a unit
 * Guid. It also describes a value accessor that checks, reads and writes that parameter on a Revit
 * element.
 */
using System;
using Autodesk.Revit.DB;

namespace PeldaTo
{
    public interface IParameter : IEntityKey<Guid>
    {
        #region プロパティ

        object RevitKey { get; }
        string Name { get; }
        /// <summary>
        /// Can be turned into a UnitTypeKeys value through SefrUtilities.ToUnitTypeKey.
        /// </summary>
        Guid UnitUid { get; }

        #endregion

        Parameter GetRevitParameter( Element element );
    }


    public interface IParameterValue
    {
        Guid Uid { get; }
        IParameter Parameter { get; }


        // 検査に使う
        bool IsValid( Element element );


        object GetValue( Element element );

        bool SetValue( Element element, object value );
    }
}
