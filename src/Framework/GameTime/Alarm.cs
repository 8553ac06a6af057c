/*
 * Pairs a trigger time, compared against server milliseconds, with the callback TimeManager runs
 * once that time has passed.
 */
using System;

namespace Galletor.Hunter.Framework.GameTime
{
    public class Alarm
    {
        public Alarm(long timestamp, Action handler)
        {
            Timestamp = timestamp;
            Handler = handler;
        }

        public long Timestamp { get; private set; }
        public Action Handler { get; private set; }
    }
}
