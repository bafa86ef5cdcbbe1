using System.Collections;
using System.Collections.Generic;

namespace Common {
    /// <summary>
    /// Single linked list.
    /// </summary>
    public class SList<T> : IEnumerable<T> {
        /// <summary>
        /// The list is mutable, and any node can serve as the head of the rest of the list.
        /// </summary>
        public T m_data;
        public SList<T> m_next;

        public SList() {
            this.m_data = default(T);
            this.m_next = null;
        }

        public SList(T data) {
            this.m_data = data;
            this.m_next = null;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// Grow the list. Tail call.
        /// </summary>
        public SList<T> Link(T data) {
            // Replaces any existing rest of the list. The returned new node allows chains such as
            // a.Link(x).Link(y).
            this.m_next = new SList<T>(data);
            return this.m_next;
        }

        /// <summary>
        /// Grow the list. Tail call.
        /// </summary>
        public SList<T> Link(SList<T> l) {
            // Linking back to an earlier node makes enumeration endless.
            this.m_next = l;
            return this.m_next;
        }

        /// <summary>
        /// Returns enumerator for this list.
        /// </summary>
        public IEnumerator<T> GetEnumerator() {
            SList<T> l = this;
            while (l != null) {
                yield return l.m_data;
                l = l.m_next;
            }
        }
    }
}
