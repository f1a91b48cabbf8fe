using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElriVia.TabletPublicView
{
    public partial class NewsHomePublicTablet : ContentPage
    {
        private void __InitComponentRuntime() {
            // Loading the XAML registers the x:Name entries, so it has to run before any
            // FindByName call below.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::ElriVia.TabletPublicView.NewsHomePublicTablet));
            // Each lookup must match an x:Name in the XAML. A name missing from the XAML leaves
            // its field null, and an element of another type makes the cast throw.
            NewsList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "NewsList");
            frm_hotnnews = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "frm_hotnnews");
            carouselView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CarouselView>(this, "carouselView");
            indicatorView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.IndicatorView>(this, "indicatorView");
            stl_1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_1");
            lblgroup1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup1");
            lblname1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname1");
            rpt1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt1");
            stl_10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_10");
            lblgroup10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup10");
            lblname10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname10");
            frm_hotnnews_topic = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "frm_hotnnews_topic");
            carouselView_Topic = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CarouselView>(this, "carouselView_Topic");
            indicatorView_Topic = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.IndicatorView>(this, "indicatorView_Topic");
            stl_2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_2");
            lblgroup2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup2");
            lblname2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname2");
            rpt2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt2");
            stl_3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_3");
            lblgroup3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup3");
            lblname3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname3");
            rpt3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt3");
            stl_9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_9");
            lblgroup9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup9");
            lblname9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname9");
            Videolayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Videolayout");
            imageshow = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.AbsoluteLayout>(this, "imageshow");
            VideoImg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "VideoImg");
            VideoTitle = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "VideoTitle");
            rpt9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt9");
            stl_4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_4");
            lblgroup4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup4");
            lblname4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname4");
            rpt4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt4");
            stl_5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_5");
            lblgroup5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup5");
            lblname5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname5");
            rpt5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt5");
            stl_6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_6");
            lblgroup6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup6");
            lblname6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname6");
            rpt6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt6");
            stl_7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_7");
            lblgroup7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup7");
            lblname7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname7");
            rpt7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt7");
            stl_8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stl_8");
            lblgroup8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblgroup8");
            lblname8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblname8");
            rpt8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElriVia.Helpers.RepeaterView>(this, "rpt8");
            ADSlayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "ADSlayout");
            ViewADS = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CarouselView>(this, "ViewADS");
        }

        private DataTemplate CreateHotNewsItemTemplate()
        {
            // The factory runs once for each item view the carousel creates. Each card therefore
            // gets its own controls and tap recognizer, bound to that item's ThumbImageUrl, ID and
            // Title.
            return new DataTemplate(() =>
            {
                // AspectFill crops the picture so that it fills the whole card without
                // letterboxing.
                var image = new CachedImage { StyleId = "_image", Aspect = Aspect.AspectFill };
                image.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
                // With all flags proportional, a size of 1 x 1 fills the parent. The position of 1
                // then has no effect: on an 800-wide card, x = (800 - 800) * 1 = 0.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(1, 1, 1, 1));

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_HotNews;
                // The tap handler gets the tapped item's ID as the event parameter, so it knows
                // which story to open.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
                image.GestureRecognizers.Add(tap);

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
                    title.FontFamily = (OnPlatform<string>)boldFont;
                }

                // A single star row lets the title take the full height of the overlay, and the
                // label centres its text vertically.
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.Children.Add(title);

                // The top margin of 15 keeps the first line of the title off the top edge of the
                // dark strip.
                var titleStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(10, 15, 10, 0),
                    BackgroundColor = Color.Transparent
                };
                AbsoluteLayout.SetLayoutFlags(titleStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(titleStack, new Rectangle(1, 1, 1, 1));
                titleStack.Children.Add(grid);

                var viewControls = new AbsoluteLayout
                {
                    StyleId = "ViewControls",
                    BackgroundColor = new Color(0, 0, 0, 0.4)
                };
                // The y of 1 with a height of 0.3 anchors the strip to the bottom. On a 600-high
                // card the strip is 180 high and starts at y = (600 - 180) * 1 = 420.
                AbsoluteLayout.SetLayoutBounds(viewControls, new Rectangle(1, 1, 1, 0.3));
                AbsoluteLayout.SetLayoutFlags(viewControls, AbsoluteLayoutFlags.All);
                viewControls.Children.Add(titleStack);

                // Later children are drawn above earlier ones, so the overlay is added after the
                // image to sit on top of the picture.
                var layout = new AbsoluteLayout();
                layout.Children.Add(image);
                layout.Children.Add(viewControls);
                return layout;
            });
        }
    }
}
