/*
 * Prepares a family's parameters. One of its symbols is found, and a visitor built from the
 * requested parameters walks that symbol. The visitor then dispatches its events against the
 * symbol's family, and the result replaces the incoming entity. A NeededParameterHandler over the
 * shared repository is attached to the visitor for that dispatch.
 */
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Events;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Infrastructure.Revit.EventHandlers;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;
using System;
using System.Collections.Generic;

namespace Belnedex.Revit.Infrastructure.Revit.UseCases
{
    public class PrepareFamilyParametersUseCase : IPrepareFamilyParametersUseCase
    {
        private readonly ExternalDefinitionRepository _repository;
        private readonly IFamilySymbolFinder _symbolFinder;

        public PrepareFamilyParametersUseCase(
            ExternalDefinitionRepository repository,
            IFamilySymbolFinder familySymbolFinder)
        {
            _repository = repository;
            _symbolFinder = familySymbolFinder;
        }

        public FamilyEntity Execute(FamilyEntity dFamily, ISet<DParameter> setParameters)
        {
            FamilySymbolEntity symbol = _symbolFinder.FindAny(dFamily);
            // A family with no symbol cannot be prepared, so this throws instead of returning the
            // input unchanged.
            if (symbol == null)
            {
                throw new InvalidOperationException($"{dFamily.Name} のシンボルが見つかりません.");
            }

            //指定したプロジェクトパラメータを取得できるようにFamilyエンティティ内に登録のみ行う.
            var visitor = new PrepareParameterVisitor(setParameters);
            symbol.Accept(visitor);
            // The handler is attached after Accept and before DispatchEvents, so it is in place
            // when the events are dispatched.
            visitor.NeededParameterHandler = new NeededParameterHandler(_repository);

            //イベントが発生したら登録したイベント内で処理される＆FamilyEntityが返却される.
            dFamily = visitor.DispatchEvents(symbol.Family);

            return dFamily;
        }
    }
}
