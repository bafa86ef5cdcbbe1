/*
 * A continuation-style task runner on the .NET thread pool. A Context holds a stack of pending
 * tasks, the last result in m_arg, and a cancel token. Run queues one pool work item that pushes
 * the task and then loops: it pops a task and calls Forward, which may set m_arg, push more tasks,
 * or return null to stop. Pair pushes its second task under its first, so the first's result
 * reaches the second through m_arg, and TT builds such pairs. Parallel starts each child in its
 * own context and resumes the outer context only from the child that finishes last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Common {
    /// <summary>
    /// A flag the loop checks between steps. Cancelling does not interrupt a Forward that is
    /// already running.
    /// </summary>
    public class CancelToken {
        private bool m_cancel;
        public CancelToken() { }
        public bool Canceled { get { return m_cancel; } }
        public void Cancel() { m_cancel = true; }
    }

    public class Context {
        /// <summary>
        /// Tasks still to run; the top one runs next.
        /// </summary>
        public Stack<Task> m_tasks;
        /// <summary>
        /// The result of the last step, read as the input of the next.
        /// </summary>
        public object m_arg;
        public CancelToken m_token;
        public Context() : this(new CancelToken()) { }
        public Context(CancelToken token) {
            m_tasks = new Stack<Task>();
            m_arg = null;
            m_token = token;
        }
        public Task Pop() { return m_tasks.Pop(); }
        public Context Push(Task task) { m_tasks.Push(task); return this; }
        public void Cancel() { m_token.Cancel(); }
    }

    public abstract class Task {
        /// <summary>
        /// Runs one step. Returns the context to go on with, or null to end the loop running it.
        /// </summary>
        protected abstract Context Forward(Context ctx);

        protected Task() { }

        public void Run() { Run(new Context()); }
        public void Run(CancelToken token) { Run(new Context(token)); }

        /// <summary>
        /// Returns at once; the loop runs on a pool thread.
        /// </summary>
        public void Run(Context ctx) {
            TP(() => {
                ctx.Push(this);
                Loop(ctx);
            });
        }

        private static void Loop(Context ctx) {
            while (true) {
                if (ctx == null) { break; }
                if (ctx.m_tasks.Count == 0) { break; }
                // Cancellation is seen only between steps, and the remaining tasks stay on the
                // stack.
                if (ctx.m_token != null && ctx.m_token.Canceled) { break; }

                Task task = ctx.Pop();
                ctx = task.Forward(ctx);
            }
        }

        private static void TP(Action action) {
            ThreadPool.QueueUserWorkItem(obj => {
                action.Invoke();
            });
        }
    }

    /// <summary>
    /// Marks a task whose step leaves an R in m_arg; this is not checked at run time.
    /// </summary>
    public abstract class Task<R> : Task { protected Task() { } }

    public class Constant<R> : Task<R> {
        private R m_value;

        public Constant(R value) { m_value = value; }

        protected override Context Forward(Context ctx) {
            ctx.m_arg = m_value;
            return ctx;
        }
    }

    /// <summary>
    /// Ignores the incoming m_arg. The constructors that return a Task&lt;R&gt; push the produced
    /// task so that it runs next and supplies the result.
    /// </summary>
    public class FuncTask<R> : Task<R> {
        // ctx -> ctx
        private Func<Context, Context> m_func;

        public FuncTask(Func<R> func) {
            m_func = ctx => {
                ctx.m_arg = func.Invoke();
                return ctx;
            };
        }
        public FuncTask(Func<Context, R> func) {
            m_func = ctx => {
                ctx.m_arg = func.Invoke(ctx);
                return ctx;
            };
        }
        public FuncTask(Func<Task<R>> func) {
            m_func = ctx => {
                ctx.Push(func.Invoke());
                return ctx;
            };
        }
        public FuncTask(Func<Context, Task<R>> func) {
            m_func = ctx => {
                ctx.Push(func.Invoke(ctx));
                return ctx;
            };
        }
        public FuncTask(Func<Context, Context> func) {
            m_func = func;
        }

        protected override Context Forward(Context ctx) {
            return m_func.Invoke(ctx);
        }
    }

    /// <summary>
    /// Forward casts m_arg to T, which throws if the previous step left some other type.
    /// </summary>
    public class FuncTask<T, R> : Task<R> {
        // ctx -> arg -> ctx
        private Func<Context, T, Context> m_func;

        public FuncTask(Func<T, R> func) {
            m_func = (ctx, t) => {
                ctx.m_arg = func.Invoke(t);
                return ctx;
            };
        }
        public FuncTask(Func<Context, T, R> func) {
            m_func = (ctx, t) => {
                ctx.m_arg = func.Invoke(ctx, t);
                return ctx;
            };
        }
        public FuncTask(Func<T, Task<R>> func) {
            m_func = (ctx, t) => {
                ctx.Push(func.Invoke(t));
                return ctx;
            };
        }
        public FuncTask(Func<Context, T, Task<R>> func) {
            m_func = (ctx, t) => {
                ctx.Push(func.Invoke(ctx, t));
                return ctx;
            };
        }
        public FuncTask(Func<Context, T, Context> func) {
            m_func = func;
        }

        protected override Context Forward(Context ctx) {
            return m_func.Invoke(ctx, (T)ctx.m_arg);
        }
    }

    /// <summary>
    /// Reads m_arg without replacing it, so the next task still sees the same value.
    /// </summary>
    public class ActionTask<T> : Task {
        // ctx -> arg -> unit
        private Action<Context, T> m_func;

        public ActionTask(Action<T> func) { m_func = (ctx, t) => func.Invoke(t); }
        public ActionTask(Action<Context, T> func) { m_func = func; }
        public ActionTask(Func<T, ActionTask<T>> func) { m_func = (ctx, t) => ctx.Push(func.Invoke(t)); }
        public ActionTask(Func<Context, T, ActionTask<T>> func) { m_func = (ctx, t) => ctx.Push(func.Invoke(ctx, t)); }
        protected override Context Forward(Context ctx) { m_func.Invoke(ctx, (T)ctx.m_arg); return ctx; }
    }

    /// <summary>
    /// Leaves m_arg untouched, so the value passes through to the next task.
    /// </summary>
    public class ActionTask : Task {
        // ctx -> unit
        private Action<Context> m_func;

        public ActionTask(Action func) { m_func = ctx => func(); }
        public ActionTask(Action<Context> func) { m_func = func; }
        public ActionTask(Func<Task> func) { m_func = ctx => ctx.Push(func()); }
        public ActionTask(Func<Context, Task> func) { m_func = ctx => ctx.Push(func(ctx)); }
        protected override Context Forward(Context ctx) { m_func.Invoke(ctx); return ctx; }
    }

    // run all tasks in pool. Continue with every result once all of them terminate.
    public class Parallel<T> : Task<T[]> {
        private Task<T>[] m_ts;

        public Parallel(params Task<T>[] ts) { m_ts = ts; }

        protected override Context Forward(Context ctx) {
            // n counts the children still running. Interlocked.Decrement lets exactly one child
            // see zero.
            int n = m_ts.Length;
            var result = new T[n];
            for (int i = 0; i != m_ts.Length; i++) {
                int ii = i;
                Context c = new Context();
                c.m_token = ctx.m_token;
                // Each child's continuation stores its result at its own index. With three
                // children, two return null and end their own loops. The one that decrements to
                // zero sets ctx.m_arg to the full array and returns ctx, so the outer stack goes
                // on on that thread.
                c.Push(new FuncTask<T[]>(c_ => {
                    result[ii] = (T)c_.m_arg;
                    if (0 == Interlocked.Decrement(ref n)) {
                        ctx.m_arg = result;
                        return ctx;
                    }
                    else {
                        return null;
                    }
                }));
                m_ts[ii].Run(c);
            }
            // Stops the caller's loop here; the outer context resumes later on the thread of the
            // last child to finish.
            return null;
        }
    }

    public class Pair : Task {
        // Task -> Task
        private Task m_first;
        private Task m_second;

        public Pair(Task first, Task second) { m_first = first; m_second = second; }
        protected override Context Forward(Context ctx) {
            // Second goes on the stack before first so it pops after first and after everything
            // first pushes.
            ctx.Push(m_second);
            return ctx.Push(m_first);
        }
    }

    public class Pair<R> : Task<R> {
        // Task -> Task<R>
        private Task m_first;
        private Task<R> m_second;

        public Pair(Task first, Task<R> second) { m_first = first; m_second = second; }
        protected override Context Forward(Context ctx) {
            ctx.Push(m_second);
            return ctx.Push(m_first);
        }
    }

    // Task Combinators.
    public class TT {
        // () -> ()
        public static Task Bind<T>(T first, Action<T> second) {
            // Wraps a plain value so it reaches second through m_arg.
            return new Pair(new Constant<T>(first), new ActionTask<T>(second));
        }

        public static Task Bind<T>(Task<T> first, Action<T> second) {
            return new Pair(first, new ActionTask<T>(second));
        }

        public static Task Bind<T>(Func<T> first, Action<T> second) {
            return new Pair(new FuncTask<T>(first), new ActionTask<T>(second));
        }

        // () -> R
        public static Task<R> Bind<T, R>(T value, Func<T, R> second) {
            return new Pair<R>(new Constant<T>(value), new FuncTask<T, R>(second));
        }

        /// <summary>
        /// The Task&lt;R&gt; result is second's value, because second runs last.
        /// </summary>
        public static Task<R> Bind<T, R>(Task<T> first, Func<T, R> second) {
            return new Pair<R>(first, new FuncTask<T, R>(second));
        }

        public static Task<R> Bind<T, R>(Func<T> first, Func<T, R> second) {
            return new Pair<R>(new FuncTask<T>(first), new FuncTask<T, R>(second));
        }
    }
}
