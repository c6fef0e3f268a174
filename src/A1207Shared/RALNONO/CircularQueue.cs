using System;
using System.Linq;
using System.Threading;

namespace A1207Shared.RALNONO
{
    /// <summary>
    /// Represent the Circular queue buffer
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public partial class CircularQueue<T>
    {
        /// <summary>
        /// Ring buffer over _Data: items live from _Begin up to _End, wrapping at the array end.
        /// _Begin == _End means empty, so one slot always stays unused to tell full from empty.
        /// </summary>
        T[] _Data;
        int _Begin;
        int _End;

        /// <summary>
        /// One lock guards both Enqueue and both Dequeue overloads; Read, Clean and the size
        /// queries take no lock.
        /// </summary>
        object _Lock = new object();//Generate lock thread object  

        /// <summary>
        /// Byte width of one T, used to turn element counts into byte offsets for Buffer.BlockCopy.
        /// It must match the real size of T, e.g. 2 for short, or copies land at wrong offsets.
        /// </summary>
        int _SizeOf_T = 1;

        /// <summary>
        /// Construc the queue
        /// </summary>
        /// <param name="size">Size of array to store data</param>
        public CircularQueue(int size = 1048576, int t_sizeof_bytes = 1)
        {
            // Default 1048576 elements. With the one-slot rule, at most 1048575 can be held at
            // once.
            _Data = new T[size];
            _SizeOf_T = t_sizeof_bytes;
        }

        /// <summary>
        /// Clean the circular queue
        /// </summary>
        public void Clean()
        {
            // Only the indices are reset; old items stay in the array and are overwritten by later
            // enqueues.
            _Begin = _End = 0;
        }

        /// <summary>
        /// Capacity of queue buffer
        /// </summary>
        public int Capacity
        {
            get { return _Data.Length; }
        }

        /// <summary>
        /// Check if the queue is empty
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            return _Begin == _End;
        }

        /// <summary>
        /// Chech if the queue is full
        /// </summary>
        /// <returns></returns>
        public bool IsFull()
        {
            // Full when advancing _End by one would meet _Begin. Example: capacity 8, _Begin 3,
            // _End 2 is full with 7 items.
            return (_End + 1) % Capacity == _Begin;
        }

        /// <summary>
        /// Used memory
        /// </summary>
        /// <returns></returns>
        public int Used()
        {
            // Wrapped case. Example: capacity 8, _Begin 6, _End 2 gives 8 - 6 + 2 = 4 used.
            if (_Begin > _End)
                return Capacity - _Begin + _End;
            else
                return _End - _Begin;
        }

        /// <summary>
        /// Free memory
        /// </summary>
        /// <returns></returns>
        public int Free()
        {
            return Capacity - Used();
        }

        /// <summary>
        /// Cheche for ability to add the data to queue buffer
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool CanEnqueue(T[] data)
        {
            // Free() counts the reserved slot as free, so the block must leave that slot unused;
            // otherwise _End would land on _Begin and the queue would read as empty.
            return !IsFull() && !(Free() <= data.Length);
        }

        /// <summary>
        /// Chech for ability to retrieve data from queue buffer
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public bool CanDequeue(int count)
        {
            // A count of zero or less always passes.
            return Used() >= count;
        }

        /// <summary>
        /// Thread save method
        /// </summary>
        /// <param name="data"></param>
        public void Enqueue(T[] data)
        {
            lock (_Lock)//lock other threads for this scope
            {
                if (!CanEnqueue(data))
                {
                    // A full queue is reported with StackOverflowException. Callers have to catch
                    // this type, and the data is not stored.
                    throw new StackOverflowException();
                }

                EnqueueInt(data);
            }
        }

        /// <summary>
        /// Thread save method
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public T[] Dequeue(int count)
        {
            lock (_Lock)//lock other threads for this scope
            {
                // Returns null, not a short array, when fewer than count items are queued.
                if (Used() < count)
                    return null;

                return DequeueInt(count);
            }
        }

        /// <summary>
        /// Thread save method
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public T[] Dequeue(T[] prefix, T[] suffix)
        {
            lock (_Lock)//lock other threads for this scope
            {
                if (IsEmpty())
                    return null;

                // A frame must start exactly at _Begin. Leading bytes that do not match the prefix
                // are never skipped here, so this overload keeps returning null until they are
                // removed another way.
                if (!IsStartsWith(prefix, _Begin))
                    return null;

                // Looks for the first suffix match at or after _Begin, including offset 0, and
                // removes everything up to and including the suffix. Example: suffix length 2
                // found at offset 10 dequeues 12 items.
                for (int i = 0; i < Used(); i++)
                    if (IsStartsWith(suffix, _Begin + i))
                        return DequeueInt(i + suffix.Length);

                return null;
            }
        }

        /// <summary>
        /// Read data from queue buffer
        /// </summary>
        /// <param name="from"></param>
        /// <param name="count"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool Read(int from, int count, out T[] result)
        {
            // True when the window ends at or before the last queued item.
            bool inRange = from + count <= Used();
            // Read does not move _Begin; from is relative to the current head, wrapping past the
            // array end.
            result = new T[count];
            int start = (from + _Begin) % _Data.Length;

            // One copy when the window ends before the array end. Otherwise it is split into a
            // tail piece and a piece from index 0.
            if ((start + result.Length) * _SizeOf_T < _Data.Length * _SizeOf_T)
            {
                Buffer.BlockCopy(_Data, start * _SizeOf_T, result, 0, result.Length * _SizeOf_T);
                return inRange;
            }

            // The tail part runs from start to the array end. The rest continues from index 0.
            Buffer.BlockCopy(_Data, start * _SizeOf_T, result, 0, (_Data.Length - start) * _SizeOf_T);
            Buffer.BlockCopy(_Data, 0, result, (_Data.Length - start) * _SizeOf_T, (count - _Data.Length + start) * _SizeOf_T);
            return inRange;
        }

        /// <summary>
        /// Callers must have checked space under _Lock first. This method trusts that data fits.
        /// </summary>
        private void EnqueueInt(T[] data)
        {
            // Strict less-than: a block that ends exactly at the array end takes the split path,
            // with an empty second copy.
            if ((_End + data.Length) * _SizeOf_T < _Data.Length * _SizeOf_T)//Check if the data could be saved with the end of queue
            {
                Buffer.BlockCopy(data, 0, _Data, _End * _SizeOf_T, data.Length * _SizeOf_T);
            }
            else
            {
                Buffer.BlockCopy(data, 0, _Data, _End * _SizeOf_T, (_Data.Length - _End) * _SizeOf_T);//save data before _End till the the end of array
                Buffer.BlockCopy(data, (_Data.Length - _End) * _SizeOf_T, _Data, 0, (data.Length - _Data.Length + _End) * _SizeOf_T);//save data till the _Begin start
            }

            // Modulo wraps _End back to the start. Example: capacity 8, _End 6, 3 items gives (6 +
            // 3) % 8 = 1.
            _End = (_End + data.Length) % _Data.Length;//Set new value of End
        }

        /// <summary>
        /// Callers must first check that count items are queued. This method only copies and
        /// advances _Begin.
        /// </summary>
        private T[] DequeueInt(int count)
        {
            T[] result = new T[count];
            if ((_Begin + result.Length) * _SizeOf_T < _Data.Length * _SizeOf_T)//Get data in one piece
            {
                Buffer.BlockCopy(_Data, _Begin * _SizeOf_T, result, 0, result.Length * _SizeOf_T);
            }
            else
            {
                Buffer.BlockCopy(_Data, _Begin * _SizeOf_T, result, 0, (_Data.Length - _Begin) * _SizeOf_T);//Get first piece
                Buffer.BlockCopy(_Data, 0, result, (_Data.Length - _Begin) * _SizeOf_T, (count - _Data.Length + _Begin) * _SizeOf_T);//Get second piece of data
            }

            // Example: capacity 8, _Begin 6, count 4 gives (6 + 4) % 8 = 2.
            _Begin = (_Begin + count) % _Data.Length;

            return result;
        }
    }
}
