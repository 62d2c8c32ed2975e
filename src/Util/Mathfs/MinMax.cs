/*
 * Serializable pair holding a minimum and a maximum of any type, with no ordering check.
 */
using System;

namespace Util.Mathfs
{
    [Serializable]
    public struct MinMax<T>
    {
        public T Min;
        public T Max;
        public MinMax(T min,T max)
        {
            this.Min = min;
            this.Max = max;
        }
    }
}
