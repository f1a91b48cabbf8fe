/*
 * Part of the tablet news home page: after the XAML loads, the named elements are looked up into
 * fields, and the template for hot-news items is built. Each item's view is a full-size image with
 * a darkened band along its bottom, and the item's title sits in that band. Tapping the image
 * raises TapGestureRecognizer_HotNews with the item's ID.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElriVia.TabletPublicView
{
    public partial class NewsHomePublicTablet : ContentPage
    {
        /// <summary>
        /// The XAML has to be loaded first, because FindByName only finds names that the loaded
        /// XAML registered. A name that is missing from the XAML leaves its field null.
        /// </summary>
        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(NewsHomePublicTablet));
            NewsList = this.FindByName<ListView>("NewsList");
            frm_hotnnews = this.FindByName<Frame>("frm_hotnnews");
            carouselView = this.FindByName<CarouselView>("carouselView");
            indicatorView = this.FindByName<IndicatorView>("indicatorView");
            stl_1 = this.FindByName<StackLayout>("stl_1");
            lblgroup1 = this.FindByName<Label>("lblgroup1");
            lblname1 = this.FindByName<Label>("lblname1");
            rpt1 = this.FindByName<Helpers.RepeaterView>("rpt1");
            stl_10 = this.FindByName<StackLayout>("stl_10");
            lblgroup10 = this.FindByName<Label>("lblgroup10");
            lblname10 = this.FindByName<Label>("lblname10");
            frm_hotnnews_topic = this.FindByName<Frame>("frm_hotnnews_topic");
            carouselView_Topic = this.FindByName<CarouselView>("carouselView_Topic");
            indicatorView_Topic = this.FindByName<IndicatorView>("indicatorView_Topic");
            stl_2 = this.FindByName<StackLayout>("stl_2");
            lblgroup2 = this.FindByName<Label>("lblgroup2");
            lblname2 = this.FindByName<Label>("lblname2");
            rpt2 = this.FindByName<Helpers.RepeaterView>("rpt2");
            stl_3 = this.FindByName<StackLayout>("stl_3");
            lblgroup3 = this.FindByName<Label>("lblgroup3");
            lblname3 = this.FindByName<Label>("lblname3");
            rpt3 = this.FindByName<Helpers.RepeaterView>("rpt3");
            stl_9 = this.FindByName<StackLayout>("stl_9");
            lblgroup9 = this.FindByName<Label>("lblgroup9");
            lblname9 = this.FindByName<Label>("lblname9");
            Videolayout = this.FindByName<StackLayout>("Videolayout");
            imageshow = this.FindByName<AbsoluteLayout>("imageshow");
            VideoImg = this.FindByName<Image>("VideoImg");
            VideoTitle = this.FindByName<Label>("VideoTitle");
            rpt9 = this.FindByName<Helpers.RepeaterView>("rpt9");
            stl_4 = this.FindByName<StackLayout>("stl_4");
            lblgroup4 = this.FindByName<Label>("lblgroup4");
            lblname4 = this.FindByName<Label>("lblname4");
            rpt4 = this.FindByName<Helpers.RepeaterView>("rpt4");
            stl_5 = this.FindByName<StackLayout>("stl_5");
            lblgroup5 = this.FindByName<Label>("lblgroup5");
            lblname5 = this.FindByName<Label>("lblname5");
            rpt5 = this.FindByName<Helpers.RepeaterView>("rpt5");
            stl_6 = this.FindByName<StackLayout>("stl_6");
            lblgroup6 = this.FindByName<Label>("lblgroup6");
            lblname6 = this.FindByName<Label>("lblname6");
            rpt6 = this.FindByName<Helpers.RepeaterView>("rpt6");
            stl_7 = this.FindByName<StackLayout>("stl_7");
            lblgroup7 = this.FindByName<Label>("lblgroup7");
            lblname7 = this.FindByName<Label>("lblname7");
            rpt7 = this.FindByName<Helpers.RepeaterView>("rpt7");
            stl_8 = this.FindByName<StackLayout>("stl_8");
            lblgroup8 = this.FindByName<Label>("lblgroup8");
            lblname8 = this.FindByName<Label>("lblname8");
            rpt8 = this.FindByName<Helpers.RepeaterView>("rpt8");
            ADSlayout = this.FindByName<StackLayout>("ADSlayout");
            ViewADS = this.FindByName<CarouselView>("ViewADS");
        }

        /// <summary>
        /// The DataTemplate runs this lambda each time CreateContent is called. Every item
        /// therefore gets its own controls and its own handler subscription.
        /// </summary>
        private DataTemplate CreateHotNewsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage { StyleId = "_image", Aspect = Aspect.AspectFill };
                // The binding resolves against the BindingContext that the list sets for each
                // item, for example RepeaterView sets the item itself.
                image.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
                // With proportional flags on all four values, a width and height of 1 make the
                // image as large as the layout. An x of 1 then gives (parentWidth − childWidth) ×
                // 1 = 0, so the image sits at the origin and covers the whole layout.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(1, 1, 1, 1));

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_HotNews;
                // The Tapped event args carry this CommandParameter, so the handler receives the
                // tapped item's ID.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                image.GestureRecognizers.Add(tap);

                // Titles longer than three lines are cut and end with an ellipsis.
                var title = new Label
                {
                    FontSize = 32,
                    LineHeight = 1.2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                title.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(title, 0);
                object boldFont;
                // Page resources are checked before application resources. If neither defines the
                // key, the platform's default font stays. App.xaml's fonts are OnPlatform<string>
                // values.
                if (Resources.TryGetValue("BoldRobotoFont", out boldFont)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue("BoldRobotoFont", out boldFont)))
                {
                    // The cast throws InvalidCastException if the resource has any other type.
                    // OnPlatform<string> converts implicitly to the value set for the running
                    // platform.
                    title.FontFamily = (OnPlatform<string>)boldFont;
                }

                var grid = new Grid();
                // A single star row gives the title all of the grid's height, and
                // VerticalTextAlignment centres the text within it.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.Children.Add(title);

                var titleStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(10, 15, 10, 0),
                    BackgroundColor = Color.Transparent
                };
                AbsoluteLayout.SetLayoutFlags(titleStack, AbsoluteLayoutFlags.All);
                // The stack fills the band. Its margin keeps the title 10 units from the sides and
                // 15 from the top of the band.
                AbsoluteLayout.SetLayoutBounds(titleStack, new Rectangle(1, 1, 1, 1));
                titleStack.Children.Add(grid);

                // Black at 0.4 alpha darkens the image behind the title so that white text stays
                // readable.
                var viewControls = new AbsoluteLayout
                {
                    StyleId = "ViewControls",
                    BackgroundColor = new Color(0, 0, 0, 0.4)
                };
                // The band covers the full width and 30% of the height, anchored to the bottom.
                // For a layout 400 tall the band is 120 tall, and its y is (400 − 120) × 1 = 280.
                AbsoluteLayout.SetLayoutBounds(viewControls, new Rectangle(1, 1, 1, 0.3));
                AbsoluteLayout.SetLayoutFlags(viewControls, AbsoluteLayoutFlags.All);
                viewControls.Children.Add(titleStack);

                var layout = new AbsoluteLayout();
                // Children added later draw on top, so the image has to go in before the band.
                layout.Children.Add(image);
                layout.Children.Add(viewControls);
                return layout;
            });
        }
    }
}
