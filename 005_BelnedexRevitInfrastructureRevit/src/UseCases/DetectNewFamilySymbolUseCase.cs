/*
 * Picks or creates the family type that will carry a set of parameter values. It asks the finder
 * for the closest type and inspects it with a DetectParameterVisitor, returning it as is when the
 * match is perfect and no value would change. Otherwise it duplicates the type under the
 * selector's name in its own transaction, then runs a second visitor with a Revit event handler to
 * write the values onto the copy.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Events.Parameter;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Infrastructure.Revit.EventHandlers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.UseCases
{
    /// <summary>
    /// 名前も値も合うタイプがあればそれを使い、無ければ一番近いタイプを指定名で複製して値を書き込みます。
    /// </summary>
    public class DetectNewFamilySymbolUseCase : IDetectNewFamilySymbolUseCase
    {
        private readonly Document _document;
        private readonly IFamilySymbolFinder _familySymbolFinder;
        private readonly IFamilySymbolDuplicator _familySymbolDuplicator;

        public DetectNewFamilySymbolUseCase(Document document, IFamilySymbolFinder familySymbolFinder, IFamilySymbolDuplicator familySymbolDuplicator)
        {
            _document = document;
            _familySymbolFinder = familySymbolFinder;
            _familySymbolDuplicator = familySymbolDuplicator;
        }

        public FamilySymbolEntity Execute(FamilyEntity family, IFamilySymbolEqualSelector selector, IEnumerable<DParameter> setParameters)
        {
            var baseSymbol = _familySymbolFinder.FindClosest(family, selector, out var matchLevel);
            if (baseSymbol == null)
            {
                throw new InvalidOperationException($"{family.Name} のタイプが見つかりません.");
            }

            // 組込みパラメータが足りなければここで例外
            var detector = new DetectParameterVisitor(setParameters);
            baseSymbol.Accept(detector);
            detector.CheckForMissingParameters();
            // Both conditions are required. A perfect match whose pending events include a
            // ParameterValueChangingEventArgs still goes on to duplication, and the values land on
            // the copy, not the base type.
            if (matchLevel == MatchLevel.Perfect && !detector.GetPendingEvents().OfType<ParameterValueChangingEventArgs>().Any())
            {
                return baseSymbol;
            }

            FamilySymbolEntity newSymbol;
            using (var transaction = new Transaction(_document, "ファミリタイプの複製"))
            {
                transaction.Start();
                newSymbol = _familySymbolDuplicator.Duplicate(baseSymbol, selector.SymbolName);
                transaction.Commit();
            }

            // The first visitor had no ParameterEventsHandler. This one is bound to the document,
            // and the caller receives what DispatchEvents returns for the new symbol.
            var writer = new DetectParameterVisitor(setParameters) { ParameterEventsHandler = new DetectParameterEventHandler(_document) };
            newSymbol.Accept(writer);
            return writer.DispatchEvents(newSymbol);
        }
    }
}
