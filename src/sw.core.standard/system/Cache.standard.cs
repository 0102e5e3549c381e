using System;
using System.Collections.Generic;
using System.Linq;

namespace com.galnotia.sw.core.system
{
    public class Cache : IDisposable
    {
        private readonly List<object> Objects = new List<object>();

        public static Cache Keys { get; } = new Cache();

        // 1.) Ein Objekt im Cache ablegen
        public void Add(object Entity)
        {
            Objects.Add(Entity);
        }


        // 2.) Das abgelegte Objekt vom Typ T holen, sonst null
        public T Get<T>()
        {
            return Objects.OfType<T>().FirstOrDefault();
        }


        // 3.) Cache leeren, damit Init ihn neu befüllen kann
        public void Dispose()
        {
            Objects.Clear();
        }

    }

}
