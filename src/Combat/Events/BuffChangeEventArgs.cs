/*
 * Holds the buffs added and the buffs removed in one change, as two arrays.
 */
using System;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Events
{
    public class BuffChangeEventArgs : EventArgs
    {
        public UnitBuff[] Add { get; set; }

        public UnitBuff[] Remove { get; set; }
    }
}
