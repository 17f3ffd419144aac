// Stand-in for UniRx: a reactive int property that pushes its value to subscribers on subscribe
// and on every change, and TakeUntilDestroy, which ends a subscription with its component.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        T value;
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        public ReactiveProperty(T initialValue) { value = initialValue; }
        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                foreach (var o in observers.ToArray()) o.OnNext(value);
            }
        }
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return new Subscription(() => observers.Remove(observer));
        }
        public override string ToString() => value?.ToString();
    }

    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    class Subscription : IDisposable
    {
        Action dispose;
        public Subscription(Action dispose) { this.dispose = dispose; }
        public void Dispose() { dispose?.Invoke(); dispose = null; }
    }

    class Observer<T> : IObserver<T>
    {
        readonly Action<T> next;
        public Observer(Action<T> next) { this.next = next; }
        public void OnNext(T v) => next(v);
        public void OnError(Exception e) { }
        public void OnCompleted() { }
    }

    class UntilDestroyed<T> : IObservable<T>
    {
        readonly IObservable<T> source;
        readonly Component owner;
        public UntilDestroyed(IObservable<T> source, Component owner) { this.source = source; this.owner = owner; }
        public IDisposable Subscribe(IObserver<T> observer)
        {
            IDisposable sub = null;
            sub = source.Subscribe(new Observer<T>(v =>
            {
                if (owner == null) { sub?.Dispose(); return; }
                observer.OnNext(v);
            }));
            return sub;
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new Observer<T>(onNext));
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) => new UntilDestroyed<T>(source, target);
    }
}
