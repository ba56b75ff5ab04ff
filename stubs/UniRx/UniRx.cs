// Stand-in for UniRx (not the real library): the types and operators that the game's scripts call,
// handing the Rx work on to System.Reactive. Timers run on a scheduler that a hidden dispatcher
// advances each frame by the scaled frame time, so they fire on the main thread in game time.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public struct Pair<T>
    {
        public T Previous { get; }
        public T Current { get; }

        public Pair(T previous, T current)
        {
            Previous = previous;
            Current = current;
        }
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void OnNext(T value)
        {
            foreach (var o in observers.ToArray())
                if (observers.Contains(o)) o.OnNext(value);
        }

        public void OnError(Exception error)
        {
            foreach (var o in observers.ToArray()) o.OnError(error);
            observers.Clear();
        }

        public void OnCompleted()
        {
            foreach (var o in observers.ToArray()) o.OnCompleted();
            observers.Clear();
        }

        /// <summary>
        /// A subscriber added after OnCompleted or OnError is kept and gets later values in this
        /// stub, while UniRx's Subject sends it the completion or error at once and keeps nothing.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return Disposable.Create(() => observers.Remove(observer));
        }
    }

    /// <summary>Sends its value on subscribe and each new value that differs from the last.</summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] T value;
        [NonSerialized] readonly Subject<T> changes = new Subject<T>();

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) => value = initialValue;

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changes.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = changes.Subscribe(observer);
            observer.OnNext(value);
            return subscription;
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    public class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> items = new List<IDisposable>();
        bool disposed;

        public void Add(IDisposable item)
        {
            if (disposed) item.Dispose();
            else items.Add(item);
        }

        public void Clear()
        {
            var all = items.ToArray();
            items.Clear();
            foreach (var item in all) item.Dispose();
        }

        public void Dispose()
        {
            disposed = true;
            Clear();
        }
    }

    /// <summary>Advances the timers by the scaled frame time and counts frames.</summary>
    public class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher current;
        internal static HistoricalScheduler scheduler;
        internal static Subject<long> frames;

        internal static void Ensure()
        {
            if (current) return;
            scheduler = new HistoricalScheduler();
            frames = new Subject<long>();
            current = new GameObject("[UniRx]").AddComponent<MainThreadDispatcher>();
        }

        void Update()
        {
            scheduler.AdvanceBy(TimeSpan.FromSeconds(Time.deltaTime));
            frames.OnNext(Time.frameCount);
        }
    }

    public static class Observable
    {
        static IScheduler Scheduler
        {
            get
            {
                MainThreadDispatcher.Ensure();
                return MainThreadDispatcher.scheduler;
            }
        }

        static IObservable<long> Frames
        {
            get
            {
                MainThreadDispatcher.Ensure();
                return MainThreadDispatcher.frames;
            }
        }

        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, Scheduler);
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, Scheduler);
        public static IObservable<long> TimerFrame(int dueTimeFrameCount) => Rx.Take(Rx.Skip(Frames, dueTimeFrameCount - 1), 1);

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, Scheduler);
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) => Rx.Select(source, selector);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);
        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);

        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) =>
            Rx.Defer(() =>
            {
                onSubscribe();
                return source;
            });

        public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source) =>
            Rx.Select(Rx.Where(Rx.Buffer(source, 2, 1), b => b.Count == 2), b => new Pair<T>(b[0], b[1]));

        /// <summary>Sends the property's value on subscribe, then at each frame where it changed.</summary>
        public static IObservable<P> ObserveEveryValueChanged<S, P>(this S source, Func<S, P> propertySelector) where S : class =>
            Rx.DistinctUntilChanged(Rx.Defer(() => Rx.StartWith(Rx.Select(Frames, _ => propertySelector(source)), propertySelector(source))));

        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject target) =>
            Rx.TakeUntil(source, Triggers.ObservableTriggerExtensions.Trigger<Triggers.ObservableDisableTrigger>(target).Subject);

        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) => source.TakeUntilDisable(target.gameObject);

        /// <summary>
        /// An error reaching this subscription is only logged here; UniRx's Subscribe with just an
        /// onNext rethrows it.
        /// </summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(System.Reactive.Observer.Create(onNext, e => Debug.LogException(e)));

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposed when the object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject target) where T : IDisposable
        {
            if (!target) disposable.Dispose();
            else Triggers.ObservableTriggerExtensions.Trigger<Triggers.ObservableDestroyTrigger>(target).disposables.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component target) where T : IDisposable => disposable.AddTo(target.gameObject);

        public static void AddTo(this Component target, IDisposable disposable) => disposable.AddTo(target);

        public static IObservable<Unit> OnClickAsObservable(this Button button) =>
            Rx.Create<Unit>(o =>
            {
                UnityEngine.Events.UnityAction call = () => o.OnNext(Unit.Default);
                button.onClick.AddListener(call);
                return Disposable.Create(() => button.onClick.RemoveListener(call));
            });

        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) =>
            Rx.Create<float>(o =>
            {
                UnityEngine.Events.UnityAction<float> call = o.OnNext;
                slider.onValueChanged.AddListener(call);
                return Disposable.Create(() => slider.onValueChanged.RemoveListener(call));
            });
    }
}

namespace UniRx.Triggers
{
    using UnityEngine.EventSystems;

    public abstract class ObservableTrigger<T> : MonoBehaviour
    {
        internal readonly Subject<T> Subject = new Subject<T>();
    }

    public class ObservableDisableTrigger : ObservableTrigger<Unit>
    {
        void OnDisable() => Subject.OnNext(Unit.Default);
    }

    public class ObservableDestroyTrigger : MonoBehaviour
    {
        internal readonly CompositeDisposable disposables = new CompositeDisposable();

        void OnDestroy() => disposables.Dispose();
    }

    public class ObservablePointerClickTrigger : ObservableTrigger<PointerEventData>, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData) => Subject.OnNext(eventData);
    }

    public class ObservablePointerUpTrigger : ObservableTrigger<PointerEventData>, IPointerUpHandler
    {
        public void OnPointerUp(PointerEventData eventData) => Subject.OnNext(eventData);
    }

    public class ObservableDragTrigger : ObservableTrigger<PointerEventData>, IDragHandler
    {
        public void OnDrag(PointerEventData eventData) => Subject.OnNext(eventData);
    }

    public static class ObservableTriggerExtensions
    {
        internal static T Trigger<T>(GameObject target) where T : Component => target.GetComponent<T>() ?? target.AddComponent<T>();

        public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component c) => Trigger<ObservablePointerClickTrigger>(c.gameObject).Subject;
        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component c) => Trigger<ObservablePointerUpTrigger>(c.gameObject).Subject;
        public static IObservable<PointerEventData> OnDragAsObservable(this Component c) => Trigger<ObservableDragTrigger>(c.gameObject).Subject;
    }
}
