// Stand-in for UniRx's Observable, Subscribe and AddTo, handed on to System.Reactive on the frame loop.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, FrameScheduler.Instance);

        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Rx.Timeout(source, dueTime, FrameScheduler.Instance);

        /// <summary>
        /// Changes are sampled once per frame-loop Tick with the default equality comparer; UniRx
        /// also offers a comparer and a choice of frame timing.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class =>
            Rx.Create<TProperty>(o =>
            {
                if (Dead(source)) { o.OnCompleted(); return Disposable.Empty; }
                var last = propertySelector(source);
                o.OnNext(last);
                return FrameScheduler.EveryFrame(() =>
                {
                    if (Dead(source)) { o.OnCompleted(); return false; }
                    var v = propertySelector(source);
                    if (!EqualityComparer<TProperty>.Default.Equals(v, last)) { last = v; o.OnNext(v); }
                    return true;
                });
            });

        static bool Dead(object source) => source == null || (source is UnityEngine.Object u && u == null);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            System.ObservableExtensions.Subscribe(source, onNext, onError);
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable =>
            AddTo(disposable, component == null ? null : component.gameObject);

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            var trigger = gameObject.GetComponent<DisposeOnDestroy>();
            if (trigger == null) trigger = gameObject.AddComponent<DisposeOnDestroy>();
            trigger.list.Add(disposable);
            return disposable;
        }
    }

    internal class DisposeOnDestroy : MonoBehaviour
    {
        internal readonly List<IDisposable> list = new List<IDisposable>();

        void OnDestroy()
        {
            foreach (var d in list.ToArray()) d.Dispose();
            list.Clear();
        }
    }
}
