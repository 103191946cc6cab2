/*
 * Places Revit family instances for a plot group and returns matching domain entities. Create
 * resolves and activates the group's symbol once. Then, for each location and value pair from Zip,
 * it finds the level, converts millimeter coordinates to Revit internal units and places a
 * non-structural instance. Each new instance id is wrapped with a fresh Guid.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.FamilyInstance;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using Belnedex.Revit.Infrastructure.Revit.Logics.Helpers;
using System;
using System.Collections.Generic;

namespace Belnedex.Revit.Infrastructure.Revit.Services.FamilyInstance
{
    public class FamilyInstanceFactory : IFamilyInstanceFactory
    {
        private readonly Autodesk.Revit.DB.Document _document;

        public FamilyInstanceFactory(Autodesk.Revit.DB.Document document)
        {
            _document = document;
        }

        public IList<FamilyInstanceEntity> Create(FamilySymbolPlotGroup plotGroup)
        {
            if (plotGroup == null)
                throw new ArgumentNullException(nameof(plotGroup));

            // FamilySymbolをDocumentから取得
            var revitSymbol = _document.GetRevitElementByDElementId<Autodesk.Revit.DB.FamilySymbol>(plotGroup.Symbol.RevitId);
            // A missing symbol aborts the call before any instance is placed.
            if (revitSymbol == null)
                throw new InvalidOperationException("FamilySymbol not found in the document.");

            // Activation must come before placement, because an inactive symbol cannot be used to
            // create instances.
            RevitDocumentHelper.ActivateFamilySymbol(_document, revitSymbol);
            var familyInstances = new List<FamilyInstanceEntity>();

            foreach (var (location, fiValues) in plotGroup.Zip())
            {
                // LocationからLevelを取得
                var level = _document.GetElement(location.Floor.Uid) as Level;

                // DimensionをRevitInnerUnitの単位値に変換
                var x = ConvertDimensionToIniternalUnits(location.Coordinate.X);
                var y = ConvertDimensionToIniternalUnits(location.Coordinate.Y);
                var z = ConvertDimensionToIniternalUnits(location.Coordinate.Z);

                // Each axis goes through the same conversion; for example, 1000 mm becomes about
                // 3.2808 feet, Revit's internal length unit.
                var xyz = new XYZ(x, y, z);

                // Revit APIを用いてFamilyInstanceを作成
                var rvtInstance = _document.Create.NewFamilyInstance(xyz, revitSymbol, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);

                // ドメインFamilyInstanceを生成
                var domainInstance = new FamilyInstanceEntity(
                  Guid.NewGuid(),
                  rvtInstance.Id.ToDElementId(),
                  plotGroup.Symbol,
                  location,
                  fiValues);

                familyInstances.Add(domainInstance);
            }

            // One entity is returned per Zip pair, in Zip order.
            return familyInstances;
        }

        private double ConvertDimensionToIniternalUnits(Belnedex.Revit.Domain.ValueObjects.Dimension value)
        {
            // A null dimension counts as zero, so a missing coordinate puts the instance at zero
            // on that axis.
            return UnitUtils.ConvertToInternalUnits((value ?? Belnedex.Revit.Domain.ValueObjects.Dimension.Zero).InMillimeters, UnitTypeId.Millimeters);
        }
    }
}
