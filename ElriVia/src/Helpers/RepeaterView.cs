/*
 * Shows one view per item of ItemsSource and keeps that list of views in step with the source.
 * Setting either bindable property rebuilds every child. A source that raises CollectionChanged
 * also triggers a rebuild on each change, because OnItemsSourceChanged moves that subscription
 * from the old collection to the new one.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace ElriVia.Helpers
{
    /// <summary>
    /// A stack that shows one view per item of ItemsSource, made from ItemTemplate. The templates
    /// here return ViewCells, so the cell's View is shown with the item as its BindingContext.
    /// </summary>
    public class RepeaterView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView), null,
                propertyChanged: (b, o, n) => ((RepeaterView)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView), null,
                propertyChanged: (b, o, n) => ((RepeaterView)b).Populate());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Another name for the StackLayout's own Orientation, so reading or setting it reads or
        /// sets Orientation.
        /// </summary>
        public StackOrientation StackOrientation
        {
            get => Orientation;
            set => Orientation = value;
        }

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            // Unsubscribing first means changes to a source that has been replaced no longer
            // rebuild this view.
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            Populate();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Populate();

        void Populate()
        {
            // Clearing comes before the null checks, so a null source or template leaves the stack
            // empty instead of showing stale views. Any single add or remove rebuilds every view.
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                // A DataTemplateSelector picks a template for each item, so one list can mix
                // layouts.
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                // Content that is neither a ViewCell nor a View makes this cast throw
                // InvalidCastException.
                var view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
