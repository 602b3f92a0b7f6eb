/*
 * Stand-in for WPF's System.ComponentModel.PropertyChangedEventManager (WindowsBase), which this
 * platform lacks: subscribes a handler to one named property of a source. Unlike WPF's, it holds
 * its handlers strongly until they are removed. See README.md.
 */
using System.Collections.Generic;

namespace System.ComponentModel
{
    /// <summary>
    /// Subscribes handlers to the change of one named property.
    /// </summary>
    public static class PropertyChangedEventManager
    {
        #region Fields
        private static readonly Dictionary<Tuple<INotifyPropertyChanged, EventHandler<PropertyChangedEventArgs>, string>, PropertyChangedEventHandler> _handlers =
            new Dictionary<Tuple<INotifyPropertyChanged, EventHandler<PropertyChangedEventArgs>, string>, PropertyChangedEventHandler>();
        #endregion // Fields

        #region Methods
        /// <summary>
        /// Calls the handler whenever the source raises a change of the named property.
        /// </summary>
        public static void AddHandler(
            INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            PropertyChangedEventHandler filter = (sender, e) =>
            {
                if (String.Equals(e.PropertyName, propertyName))
                {
                    handler(sender, e);
                }
            };

            lock (_handlers)
            {
                var key = Tuple.Create(source, handler, propertyName);
                RemoveHandler(source, handler, propertyName);
                _handlers.Add(key, filter);
            }

            source.PropertyChanged += filter;
        }

        /// <summary>
        /// Stops calling the handler for the source's named property.
        /// </summary>
        public static void RemoveHandler(
            INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            PropertyChangedEventHandler filter;
            lock (_handlers)
            {
                var key = Tuple.Create(source, handler, propertyName);
                if (!_handlers.TryGetValue(key, out filter))
                {
                    return;
                }

                _handlers.Remove(key);
            }

            source.PropertyChanged -= filter;
        }
        #endregion // Methods
    } // System.ComponentModel.PropertyChangedEventManager {Class}
} // System.ComponentModel {Namespace}
