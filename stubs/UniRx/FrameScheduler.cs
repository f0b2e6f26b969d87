// Stand-in for UniRx's main-thread scheduler: game-time (Time.time) actions run in Engine.Ticked; like UniRx's,
// they belong to the "MainThreadDispatcher" object, and destroying it cancels them.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    internal sealed class FrameScheduler : IScheduler
    {
        internal static readonly FrameScheduler Instance = new FrameScheduler();
        /// <summary>
        /// Not part of UniRx: bumped on each Engine reset so Post drops answers begun before it.
        /// </summary>
        internal static int Generation;
        sealed class Item { public double Due; public long Seq; public Action Run; public bool Cancelled; }
        static readonly List<Item> items = new List<Item>();
        static long seq;

        static FrameScheduler()
        {
            Engine.Ticked += Tick;
            Engine.Resetting += () => { lock (items) { items.Clear(); Generation++; } };
        }

        /// <summary>
        /// Game time counted from the Unix epoch, where UniRx's main-thread scheduler reports
        /// wall-clock time.
        /// </summary>
        public DateTimeOffset Now => DateTimeOffset.UnixEpoch.AddSeconds(Time.time);

        static GameObject dispatcher;

        static IDisposable Add(double due, Action run)
        {
            if (dispatcher == null)
            {
                dispatcher = new GameObject("MainThreadDispatcher");
                UnityEngine.Object.DontDestroyOnLoad(dispatcher);
                dispatcher.AddComponent<MainThreadDispatcher>();
            }
            var it = new Item { Due = due, Run = run };
            lock (items) { it.Seq = seq++; items.Add(it); }
            // Disposing only flags the item; the next Tick drops it without running it.
            return Disposable.Create(() => it.Cancelled = true);
        }

        internal static void CancelAll()
        {
            lock (items) { items.ForEach(i => i.Cancelled = true); items.Clear(); }
        }

        // Runs on the next frame unless the engine was reset since gen was read (answers from other threads).
        internal static void Post(int gen, Action run) => Add(double.NegativeInfinity, () => { if (gen == Generation) run(); });

        // Calls f every frame (starting next frame) until it returns false or the result is disposed.
        internal static IDisposable EveryFrame(Func<bool> f)
        {
            var d = new SerialDisposable();
            Action loop = null;
            loop = () => { if (f()) d.Disposable = Add(Time.time, loop); };
            d.Disposable = Add(Time.time, loop);
            return d;
        }

        static void Tick()
        {
            double now = Time.time + 1e-4;
            List<Item> due;
            lock (items)
            {
                due = items.FindAll(i => i.Cancelled || i.Due <= now);
                items.RemoveAll(i => i.Cancelled || i.Due <= now);
            }
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Seq.CompareTo(b.Seq));
            foreach (var i in due)
            {
                if (i.Cancelled) continue;
                try { i.Run(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, TimeSpan.Zero, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, dueTime - Now, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var inner = new SingleAssignmentDisposable();
            var cancel = Add(Time.time + Math.Max(0, dueTime.TotalSeconds), () => inner.Disposable = action(this, state));
            return new CompositeDisposable(cancel, inner);
        }
    }

    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        void OnDestroy() => FrameScheduler.CancelAll();
    }
}
