// Stand-in for Xamarin.Forms.Extended.InfiniteScrolling (not served by any registry): a collection
// that loads its next page on demand, and a ListView behaviour that asks for it when the list's
// last row appears.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }
        Task LoadMoreAsync();
    }

    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader
    {
        /// <summary>Returns the next page, or null when there is none.</summary>
        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        public Func<bool> OnCanLoadMore { get; set; }

        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                return;
            foreach (var item in items)
                Add(item);
        }

        public async Task LoadMoreAsync()
        {
            if (OnLoadMore == null)
                return;
            AddRange(await OnLoadMore());
        }
    }

    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty IsLoadingMoreProperty =
            BindableProperty.Create(nameof(IsLoadingMore), typeof(bool), typeof(InfiniteScrollBehavior), false, BindingMode.TwoWay);

        public bool IsLoadingMore
        {
            get => (bool)GetValue(IsLoadingMoreProperty);
            set => SetValue(IsLoadingMoreProperty, value);
        }

        ListView _list;

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            _list = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnListBindingContextChanged;
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.BindingContextChanged -= OnListBindingContextChanged;
            bindable.ItemAppearing -= OnItemAppearing;
            _list = null;
            base.OnDetachingFrom(bindable);
        }

        void OnListBindingContextChanged(object sender, EventArgs e) => BindingContext = _list.BindingContext;

        async void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (IsLoadingMore || !(_list.ItemsSource is IList items) || items.Count == 0)
                return;
            if (!Equals(items[items.Count - 1], e.Item))
                return;
            if (items is IInfiniteScrollLoader loader && loader.CanLoadMore)
            {
                // Says it is loading while the page loads, and that it is not once the load has returned.
                IsLoadingMore = true;
                await loader.LoadMoreAsync();
                IsLoadingMore = false;
            }
        }
    }
}
