using System;
using System.Collections.Generic;
using System.Globalization;

namespace State
{
    /// <summary>
    /// One section of the player's saved state: a dictionary kept under Key inside the dictionary
    /// it is initialized with (or that dictionary itself when Key is null). A change notifies the
    /// listeners, which is how a parent section learns of changes in its children.
    /// </summary>
    public class StateHandler : Observable
    {
        private string key;

        protected IDictionary<string, object> state;

        public virtual string Key
        {
            get { return key; }
            set { key = value; }
        }

        public virtual void Initialize(IDictionary<string, object> topLevelState)
        {
            state = Key == null ? topLevelState : GetOrCreateContainer(topLevelState, Key);
            OnStateChanged();
        }

        /// <summary>
        /// Runs whenever the handler is pointed at a (new) saved state.
        /// </summary>
        protected virtual void OnStateChanged()
        {
        }

        /// <summary>
        /// Reads a value, converting numbers that came back from JSON as another numeric type.
        /// </summary>
        public T GetValue<T>(string key, T defaultValue)
        {
            object value;
            if (state == null || !state.TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Lets the value's type name T where the caller does not.
        /// </summary>
        protected void SetValue<T>(string key, T value, bool save = true)
        {
            SetValue<T>(key, (object)value, save);
        }

        /// <summary>
        /// Stores the value; with save, listeners hear of a real change. With save false the
        /// value is only kept (e.g. a countdown written every tick).
        /// </summary>
        protected virtual void SetValue<T>(string key, object value, bool save = true)
        {
            object old;
            if (state.TryGetValue(key, out old) && Equals(old, value))
            {
                return;
            }
            state[key] = value;
            if (save)
            {
                NotifyListenersCallback(this);
            }
        }

        protected virtual void NotifyListenersCallback(Observable target)
        {
            NotifyListeners();
        }

        protected T BuildStateHandler<T>() where T : StateHandler, new()
        {
            return BuildStateHandlerWithCallback<T>(state, NotifyListenersCallback);
        }

        protected T BuildStateHandlerWithCallback<T>(IDictionary<string, object> parentState, Action<Observable> callback) where T : StateHandler, new()
        {
            T handler = new T();
            handler.Initialize(parentState);
            handler.AddListener(callback);
            return handler;
        }

        protected T BuildStateHandlerWithKeyAndCallback<T>(string key, IDictionary<string, object> parentState, Action<Observable> callback) where T : StateHandler, new()
        {
            T handler = new T();
            handler.Key = key;
            handler.Initialize(parentState);
            handler.AddListener(callback);
            return handler;
        }

        /// <summary>
        /// The dictionary saved under key in this handler's state, made when missing.
        /// </summary>
        protected IDictionary<string, object> GetOrCreateStateContainer(string key)
        {
            return GetOrCreateContainer(state, key);
        }

        /// <summary>
        /// The handler cached under key, built on first use inside the container named
        /// containerKey; its changes reach this handler's listeners.
        /// </summary>
        protected T GetOrCreate<T>(Dictionary<string, T> cache, string containerKey, string key) where T : StateHandler, new()
        {
            T handler;
            if (!cache.TryGetValue(key, out handler))
            {
                handler = BuildStateHandlerWithKeyAndCallback<T>(key, GetOrCreateStateContainer(containerKey), NotifyListenersCallback);
                cache[key] = handler;
            }
            return handler;
        }

        private static IDictionary<string, object> GetOrCreateContainer(IDictionary<string, object> parent, string key)
        {
            object value;
            IDictionary<string, object> container;
            if (parent.TryGetValue(key, out value) && (container = value as IDictionary<string, object>) != null)
            {
                return container;
            }
            container = new Dictionary<string, object>();
            parent[key] = container;
            return container;
        }
    }
}
