/*
 * Shows a page that loads grouped news as soon as it is constructed, flattens the chosen groups
 * into a single list for LoadNewsHomeView, and opens a detail page when an item is tapped.
 * CreateHotNewsTemplate builds an item view in code: an image that fills the cell, with a
 * see-through dark band at the bottom that holds the title. If loading fails, an alert is shown
 * and ItemsSource is not changed.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Helpers;
using FFImageLoading.Forms;
using ElriVia.Models;
using Newtonsoft.Json;
using System.Net.Http;


namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePage : ContentPage
    {
        public NewsHomePage ()
		{
			InitializeComponent();
			BackgroundColor = Color.FromHex("#EEEEEE");
            Title = "TIN THỜI SỰ ";
            // LoadData is async void, so the constructor does not wait for it and the list fills
            // in later, after the fetch finishes.
            LoadData();
        }

        /// <summary>
        /// Lists the news of the public category groups (GroupID below 99) in their Sort order,
        /// from the public home's 40-minute cache.
        /// </summary>
        async void LoadData()
        {
            System.Collections.Generic.List<AllGroupNewsModel> groups;
            try
            {
                groups = await new PagePublic.NewsHomePublicPageService().GetItemsAnotherAsync(false);
            }
            catch (Exception)
            {
                // Any exception from the fetch is reported as having no Internet connection, and
                // the early return leaves the current ItemsSource in place.
                await DisplayAlert("Thông báo", "Không có kết nối Internet", "OK");
                return;
            }
            // Groups are ordered by Sort before SelectMany joins their _ListNews lists, so each
            // group's items stay together; for example, the group with Sort 1 appears before the
            // group with Sort 2.
            LoadNewsHomeView.ItemsSource = groups.Where(g => g.GroupID < 99).OrderBy(g => g.Sort).SelectMany(g => g._ListNews).ToList();
        }

        void TapGestureRecognizer_HotNews(object sender, EventArgs e)
        {
            // The item is read from the tapped view's BindingContext rather than from the
            // CommandParameter bound to ID, and a sender whose context is not a ListNews is
            // ignored.
            var item = ((BindableObject)sender).BindingContext as ListNews;
            if (item != null)
                Navigation.PushAsync(new PagePublic.DetailHomePage(item.ID.ToString()));
        }

        DataTemplate CreateHotNewsTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill
                };
                image.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
                // With all-proportional flags, bounds (1, 1, 1, 1) make the image fill the whole
                // layout.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(1, 1, 1, 1));

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_HotNews;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                image.GestureRecognizers.Add(tap);

                var title = new Label
                {
                    FontSize = 18,
                    LineHeight = 1.2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                title.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(title, 0);
                object font;
                // Page resources are checked first and application resources second, and the value
                // found is cast to OnPlatform<string>.
                if (!Resources.TryGetValue("BoldRobotoFont", out font))
                    Application.Current.Resources.TryGetValue("BoldRobotoFont", out font);
                title.FontFamily = (OnPlatform<string>)font;

                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.Children.Add(title);

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(10, 5, 10, 0),
                    BackgroundColor = Color.Transparent
                };
                AbsoluteLayout.SetLayoutFlags(stack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(1, 1, 1, 1));
                stack.Children.Add(grid);

                var controls = new AbsoluteLayout
                {
                    BackgroundColor = new Color(0, 0, 0, 0.4)
                };
                // With x and y at 1, a width of 1 and a height of 0.35 place the band along the
                // bottom 35% of the cell.
                AbsoluteLayout.SetLayoutBounds(controls, new Rectangle(1, 1, 1, 0.35));
                AbsoluteLayout.SetLayoutFlags(controls, AbsoluteLayoutFlags.All);
                controls.Children.Add(stack);

                var layout = new AbsoluteLayout();
                layout.Children.Add(image);
                // Because controls is added after the image, it is drawn on top of it.
                layout.Children.Add(controls);
                return layout;
            });
        }
    }
}
