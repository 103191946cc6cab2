/*
 * Attaches handlers to WPF controls by reflection from a list of definitions. A definition applies
 * when the control is an instance of its target type, the control's type has an event of that
 * name, and the handler is of that event's delegate type. One method attaches the first applying
 * definition, the other every applying one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace AlriDex.WPF
{
    public static class EventUtility
    {
        /// <summary>
        /// 対象に割当可能な最初の定義のイベントを追加する。ignoreTypesの型（派生型を含む）は対象外。
        /// </summary>
        public static void AddFirstAssignableEvent(Control control, List<EventDefinition> definitions, List<Type> ignoreTypes = null)
        {
            // A null control or list does nothing; the first applying definition in list order
            // wins, so more specific target types belong first.
            if (control == null || definitions == null) return;
            // Ignore types are tested as instances, so listing Control would exclude every
            // control.
            if (ignoreTypes != null && ignoreTypes.Any(t => t.IsInstanceOfType(control))) return;
            var definition = definitions.FirstOrDefault(d => isAssignable(control, d));
            if (definition != null) addEvent(control, definition);
        }

        /// <summary>
        /// 対象に割当可能な全ての定義のイベントを追加する。
        /// </summary>
        public static void AddAllAssignableEvent(Control control, List<EventDefinition> definitions)
        {
            if (control == null || definitions == null) return;
            // Every applying definition is attached, so a definition listed twice adds its handler
            // twice.
            foreach (var definition in definitions.Where(d => isAssignable(control, d))) addEvent(control, definition);
        }

        static bool isAssignable(Control control, EventDefinition definition)
        {
            // IsInstanceOfType accepts derived controls, so a Button definition also applies to a
            // RepeatButton.
            if (definition?.TargetType == null || !definition.TargetType.IsInstanceOfType(control)) return false;
            // A missing name is looked up as the empty string, which finds no event and rejects
            // the definition.
            var eventInfo = control.GetType().GetEvent(definition.EventName ?? "");
            // The handler must be an instance of the event's exact delegate type, e.g. a
            // RoutedEventHandler for Click; a different but compatible delegate type is rejected.
            return eventInfo != null && definition.Handler != null && eventInfo.EventHandlerType.IsInstanceOfType(definition.Handler);
        }

        static void addEvent(Control control, EventDefinition definition)
        {
            control.GetType().GetEvent(definition.EventName).AddEventHandler(control, definition.Handler);
        }
    }
}
