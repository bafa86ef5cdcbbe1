/*
 * A persistent singly linked list in Lisp style, where null stands for the empty list, so the
 * static helpers take and return lists that may be null. Nodes are set only by the constructors
 * and never change afterwards, so lists can share tails. Concat copies the left list and reuses
 * the right one as it is. Reverse, Concat and Length recurse once per node.
 */
using System.Collections;
using System.Collections.Generic;

namespace Common {
    // immutable cons list
    public class LList<T> : IEnumerable<T> {
        private T m_car;
        private LList<T> m_cdr;
        public LList() {
            m_car = default(T);
            m_cdr = null;
        }
        public LList(T car, LList<T> cdr = null) {
            m_car = car;
            m_cdr = cdr;
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public static LList<T> Cons(T car, LList<T> cdr = null) {
            return new LList<T>(car, cdr);
        }

        public static LList<T> Reverse(LList<T> orig) {
            return ReverseIter(orig, null);
        }

        private static LList<T> ReverseIter(LList<T> orig, LList<T> acc) {
            if (orig == null) {
                return acc;
            }
            else {
                // Builds the reversed list in the accumulator: (1 2 3) gives acc = (1), then (2
                // 1), then (3 2 1).
                return ReverseIter(orig.Cdr(), Cons(orig.Car(), acc));
            }
        }

        public static LList<T> Concat(LList<T> left, LList<T> right) {
            if (left == null) {
                return right;
            }
            else {
                return Cons(left.Car(), Concat(left.Cdr(), right));
            }
        }

        public static void Split(LList<T> orig, int n, out LList<T> head, out LList<T> tail) {
            head = null;
            tail = orig;
            // Moves up to n nodes from the front into head in reverse order, then flips head back.
            // For (1 2 3) with n = 2, head = (1 2) and tail = (3), and tail is the original's own
            // node. An n of 0 or less gives head null and tail orig. An n past the length gives
            // tail null.
            for (; tail != null && n > 0; --n) {
                head = Cons(tail.Car(), head);
                tail = tail.Cdr();
            }
            head = head == null ? null : Reverse(head);
        }

        public static int Length(LList<T> l) {
            if (l == null) {
                return 0;
            }
            else {
                return 1 + Length(l.Cdr());
            }
        }

        public T Car() { return m_car; }
        public LList<T> Cdr() { return m_cdr; }

        public T Last() {
            // Walks to the final node. On a node made by the parameterless constructor it returns
            // default(T).
            return m_cdr == null ? m_car : m_cdr.Last();
        }

        public IEnumerator<T> GetEnumerator() {
            LList<T> l = this;
            // Starts at this node, so a node made by the parameterless constructor yields one
            // default value.
            while (l != null) {
                yield return l.m_car;
                l = l.m_cdr;
            }
        }
    }
}
