namespace Common {
    /// <summary>
    /// Ring buffer.
    /// </summary>
    public class Ring<T> {
        /// <summary>
        /// Slots in use run from m_start for m_size slots, wrapping past the end back to 0.
        /// </summary>
        public T[] m_buf;
        private int m_start;
        private int m_size;

        /// <summary>
        /// Constructor with capacity.
        /// </summary>
        public Ring(int capacity) {
            m_buf = new T[capacity];
            m_start = 0;
            m_size = 0;
        }

        /// <summary>
        /// Constructor with pre set buffer.
        /// </summary>
        public Ring(T[] buf) {
            // The array is used as given and counts as full, with the oldest element at index 0.
            m_buf = buf;
            m_start = 0;
            m_size = buf.Length;
        }

        /// <summary>
        /// Capacity.
        /// </summary>
        public int Capacity {
            get { return m_buf.Length; }
        }

        /// <summary>
        /// Number of used slots.
        /// </summary>
        public int Size {
            get { return m_size; }
        }

        /// <summary>
        /// Push a element into the buffer. No growing.
        /// </summary>
        public void Push(T data) {
            // Precondition: Size < Capacity. The slot after the last element is (m_start + m_size)
            // mod Capacity; with capacity 4, start 3 and size 2, it is 1.
            int i = m_start + m_size;
            if (i >= Capacity) { i -= Capacity; }
            m_buf[i] = data;
            m_size++;
        }

        /// <summary>
        /// Pop a element from the buffer.
        /// </summary>
        public T Pop() {
            // Precondition: Size > 0. Takes the oldest element.
            T r = m_buf[m_start];
            m_start = m_start + 1 == Capacity ? 0 : m_start + 1;
            m_size--;
            return r;
        }

        /// <summary>
        /// Copy all elements to a array.
        /// </summary>
        public T[] ToArray() {
            // Copies in order from oldest to newest, following the wrap.
            int i = m_start;
            T[] buf = new T[Size];
            for (int j = 0; j != Size; j++) {
                buf[j] = m_buf[i];
                i = i + 1 == Capacity ? 0 : i + 1;
            }
            return buf;
        }
    }
}
