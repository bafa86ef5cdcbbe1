/*
 * Static helpers: generic swap, min and max; delegate calls that tolerate null; small Map, Foldl
 * and Filter functions; ToString that joins items with spaces; and counting and printing the bits
 * of a 32-bit value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Common {
    public static class Tools {
        public static void Swap<T>(ref T a, ref T b) {
            T t = a; a = b; b = t;
        }

        public static T Min<T>(T a, T b) where T: IComparable {
            // On a tie this returns b, and so does Max.
            return a.CompareTo(b) < 0 ? a : b;
        }

        public static T Max<T>(T a, T b) where T : IComparable {
            return a.CompareTo(b) > 0 ? a : b;
        }

        // () -> void
        public static void SafeApply(Action func) {
            // A null delegate is skipped, so an event with no subscribers can be raised without a
            // check.
            if (func != null) {
                func.Invoke();
            }
        }

        // A -> void
        public static void SafeApply<A>(this Action<A> func, A a) {
            if (func != null) {
                func.Invoke(a);
            }
        }

        // A B -> void
        public static void SafeApply<A, B>(Action<A, B> func, A a, B b) {
            if (func != null) {
                func.Invoke(a, b);
            }
        }

        // A B C -> void
        public static void SafeApply<A, B, C>(Action<A, B, C> func, A a, B b, C c) {
            if (func != null) {
                func.Invoke(a, b, c);
            }
        }

        // A -> R
        public static R SafeApply<A, R>(R fallback, Func<A, R> func, A a) {
            // A null function yields the fallback and is not called.
            return func == null ? fallback : func.Invoke(a);
        }

        // A B -> R
        public static R SafeApply<A, B, R>(R fallback, Func<A, B, R> func, A a, B b) {
            return func == null ? fallback : func.Invoke(a, b);
        }

        // A B C -> R
        public static R SafeApply<A, B, C, R>(R fallback, Func<A, B, C, R> func, A a, B b, C c) {
            return func == null ? fallback : func.Invoke(a, b, c);
        }

        /// <summary>
        /// Lazy: f runs only as the result is enumerated, and again on each new enumeration.
        /// </summary>
        public static IEnumerable<B> Map<A, B>(this IEnumerable<A> args, Func<A, B> f) {
            IEnumerator<A> iter = args.GetEnumerator();
            while (iter.MoveNext()) {
                yield return f.Invoke(iter.Current);
            }
        }

        /// <summary>
        /// Eager, filling a new array of the same length.
        /// </summary>
        public static B[] Map<A, B>(this A[] args, Func<A, B> f) {
            B[] result = new B[args.Length];
            for (int i = 0; i != args.Length; i++) {
                result[i] = f.Invoke(args[i]);
            }
            return result;
        }

        /// <summary>
        /// Works on an untyped Array by boxing each element as object for f.
        /// </summary>
        public static R[] Map<R>(Array args, Func<object, R> f) {
            var result = new R[args.Length];
            for (int i = 0; i != args.Length; i++) {
                result[i] = f.Invoke(args.GetValue(i));
            }
            return result;
        }

        /// <summary>
        /// A left fold: orig 0, args 1, 2, 3 and addition give ((0+1)+2)+3 = 6.
        /// </summary>
        public static B Foldl<A, B>(B orig, IEnumerable<A> args, Func<B, A, B> f) {
            IEnumerator<A> arg = args.GetEnumerator();
            while (arg.MoveNext()) {
                orig = f.Invoke(orig, arg.Current);
            }
            return orig;
        }

        public static B Foldl<A, B>(B orig, A[] args, Func<B, A, B> f) {
            for (int i = 0; i != args.Length; i++) {
                orig = f.Invoke(orig, args[i]);
            }
            return orig;
        }

        /// <summary>
        /// Lazy: pred runs as the result is enumerated.
        /// </summary>
        public static IEnumerable<A> Filter<A>(this IEnumerable<A> args, Func<A, bool> pred) {
            IEnumerator<A> iter = args.GetEnumerator();
            while (iter.MoveNext()) {
                if (pred.Invoke(iter.Current)) {
                    yield return iter.Current;
                }
            }
        }

        public static A[] ToArray<A>(IEnumerable<A> args) {
            return new List<A>(args).ToArray();
        }

        public static string ToString<A>(IEnumerable<A> args) {
            // Joins items with single spaces, so {1, 2, 3} gives "1 2 3".
            return string.Join(" ", ToArray(Map(args, arg => arg.ToString())));
        }

        public static string ToString<T>(T[] args) {
            return string.Join(" ", Map(args, arg => arg.ToString()));
        }

        public static UInt32 BitCount(UInt32 n) {
            // Sums bits in parallel, first in pairs, then nibbles, bytes and halves. For n = 1011b
            // the first step leaves 10 in bits 0–1 and 01 in bits 2–3, and the next step adds them
            // to 3.
            n = (n & 0x55555555) + ((n >> 1) & 0x55555555);
            n = (n & 0x33333333) + ((n >> 2) & 0x33333333);
            n = (n & 0x0f0f0f0f) + ((n >> 4) & 0x0f0f0f0f);
            n = (n & 0x00ff00ff) + ((n >> 8) & 0x00ff00ff);
            n = (n & 0x0000ffff) + ((n >> 16) & 0x0000ffff);
            return n;
        }

        public static string BitString(UInt32 n) {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i != 32; i++) {
                // Least significant bit first, so 6 prints as "011" followed by 29 zeros.
                builder.Append(((n >> i) & 1) != 0 ? 1 : 0);
            }
            return builder.ToString();
        }
    }
}
