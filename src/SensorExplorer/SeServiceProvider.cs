using System;
using System.Collections.Generic;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer
{
    /// <summary>
    /// The program's one service bank: each system registers the interfaces it offers and finds
    /// the others' by interface type.
    /// </summary>
    internal class SeServiceProvider : ISeServiceProvider
    {
        private static readonly SeServiceProvider Instance = new SeServiceProvider();
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static ISeServiceProvider GetInstance()
        {
            return Instance;
        }

        public void RegisterService<T>(T service)
        {
            _services[typeof(T)] = service;
        }

        public T RetrieveService<T>()
        {
            object service;
            return _services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
        }
    }
}
