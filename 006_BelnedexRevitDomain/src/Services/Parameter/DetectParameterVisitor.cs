/*
 * Compares the parameters actually found on a family symbol with an expected set and queues events
 * describing the differences. Each Visit marks its expected match as found and records excess or
 * changed values. CheckForMissingParameters should run after all visits, because it treats every
 * unmarked entry as missing. DispatchEvents then hands the queued events, grouped by type, to the
 * handler. The queue is never cleared, so events persist across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Events;
using Belnedex.Revit.Domain.Events.Parameter;

namespace Belnedex.Revit.Domain.Services.Parameter
{
    public class DetectParameterVisitor : IParameterVisitor
    {
        private readonly Dictionary<DBuiltInParameter, bool> _expBIParameters;
        private readonly Dictionary<DSharedParameter, bool> _expSharedParameters;


        ///<inheritdoc cref="IDetectParameterEventHandler{T}"/>
        public IDetectParameterEventHandler<DetectParameterEventsContainer>? ParameterEventsHandler { get; set; }

        private readonly ICollection<EventArgs> _pendingEvents = [];
        /// <summary>
        /// 未処理のイベントを取得します。
        /// </summary>
        public IReadOnlyList<EventArgs> GetPendingEvents() => _pendingEvents.ToList().AsReadOnly();

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="expectedParameters">期待される値。通常はバインディングで指定された期待される値</param>
        public DetectParameterVisitor(IEnumerable<DParameter> expectedParameters)
        {
            var expectedBuiltInParameters = expectedParameters.OfType<DBuiltInParameter>();
            var expectedSharedParameters = expectedParameters.OfType<DSharedParameter>();
            // Every expected parameter starts as not found. Duplicate keys under the parameter
            // type's equality make ToDictionary throw.
            _expBIParameters = expectedBuiltInParameters.ToDictionary(p => p, p => false);
            _expSharedParameters = expectedSharedParameters.ToDictionary(p => p, _ => false);
        }

        /// <summary>
        /// BIP。
        /// </summary>
        public void Visit(DBuiltInParameter parameter)
        {
            // Matching uses KeyTypeInfo rather than dictionary equality, and the first expected
            // entry with that key wins.
            var expected = _expBIParameters.Keys.FirstOrDefault( p => p.KeyTypeInfo == parameter.KeyTypeInfo);

            if ( expected == null)//余剰パラメータ
            {
                _pendingEvents.Add(new ParameterExcessFoundEventArgs(parameter.KeyTypeInfo, parameter.Value));
                return;
            }

            _expBIParameters[expected] = true;

            if (expected.Value != parameter.Value)
            {
                // The event carries the expected value, which is the value the parameter should
                // change to, not the value that was found.
                _pendingEvents.Add(new ParameterValueChangingEventArgs(
                        parameter.KeyTypeInfo,
                        expected.Value));
            }
        }

        /// <summary>
        /// 共有を処理します。
        /// </summary>
        public void Visit(DSharedParameter parameter)
        {
            var expected = _expSharedParameters.Keys.FirstOrDefault(p => p.KeyTypeInfo == parameter.KeyTypeInfo);

            //共有パラメータの余剰は認めない。
            if (expected == null)
            {
                // Unlike built-in parameters, an unexpected shared parameter is dropped without
                // any event.
                return;
            }

            _expSharedParameters[expected] = true;

            if(expected.Value != parameter.Value)
            {
                _pendingEvents.Add(new ParameterValueChangingEventArgs(
                        parameter.KeyTypeInfo,
                        expected.Value));
            }
        }

        /// <summary>
        /// definitionLayerから取得したパラメータ一覧と定義リポジトリの内容を比較して、存在しない共有パラメータを検出します。
        /// </summary>
        public void CheckForMissingParameters()
        {
            // Any built-in parameter that was not found aborts with an exception before missing
            // shared parameters are queued.
            int missinngBipCont = _expBIParameters.Where(p => !p.Value).Count();

            if(missinngBipCont > 0)
            {
                throw new InvalidOperationException($"{missinngBipCont}個の組込パラメータが見つかりませんでした");
            }
            


            // Each shared parameter that was not found becomes a not-exists event carrying its
            // expected value.
            var detects = _expSharedParameters
                .Where(p => !p.Value)
                .Select(p => new ParameterNotExistsEventArgs(p.Key.KeyTypeInfo, p.Key.Value));
            foreach (var detect in detects)
            {
                _pendingEvents.Add(detect);
            }
        }

        /// <summary>
        /// イベントを発行し、イベント処理の戻り値を返却します。ハンドラが無ければ引数のfamilySymbolを返却します。
        /// </summary>
        public Entities.FamilySymbolEntity? DispatchEvents(Entities.FamilySymbolEntity dFamilySymbol)
        {
            // Without a handler, the queued events are not dispatched and the symbol is returned
            // unchanged.
            if (ParameterEventsHandler == null) { return dFamilySymbol; }

            var container = new DetectParameterEventsContainer(
                _pendingEvents.OfType<ParameterNotExistsEventArgs>(),
                _pendingEvents.OfType<ParameterValueChangingEventArgs>(),
                _pendingEvents.OfType<ParameterExcessFoundEventArgs>()
              );
            // The handler's result, which may be null, is what the caller receives in place of the
            // symbol.
            return ParameterEventsHandler.Handle(dFamilySymbol, container);
        }
    }
}
