using System.Collections.Generic;

namespace A1207Shared.RALNONO
{
    public partial class CircularQueue<T>
    {
        /// <summary>
        /// Check if the queued data at the ring index position starts with the pattern
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="position">Index into the ring, wrapping past the array end</param>
        /// <returns></returns>
        private bool IsStartsWith(T[] pattern, int position)
        {
            // Only queued items count: the pattern must end at or before _End.
            position %= Capacity;
            var available = (_End - position + Capacity) % Capacity;
            if (pattern.Length > available)
                return false;

            for (int i = 0; i < pattern.Length; i++)
                if (!EqualityComparer<T>.Default.Equals(_Data[(position + i) % Capacity], pattern[i]))
                    return false;

            return true;
        }
    }
}
