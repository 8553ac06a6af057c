/*
 * Event data holding one changed item as an object, together with how the collection changed.
 */
using System;

namespace Galletor.Hunter.Combat.Events
{
    public class CollectionChangeEventArgs : EventArgs
    {
        public object Item { get; set; }

        public CollectionChangeMethod Method { get; set; }
    }
}
