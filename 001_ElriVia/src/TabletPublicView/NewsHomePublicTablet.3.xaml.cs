using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SuaveControls.FloatingActionButton;
using ElriVia.Data;
using ElriVia.Helpers;
using Xamarin.Forms.Extended;
using ElriVia.Pages.NewsPage;
using FFImageLoading.Forms;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        public NewsHomePublicTablet()
        {
            InitializeComponent();
        }

        private DataTemplate CreateTopicItemTemplate()
        {
            // The factory runs once per item, so each card gets its own views and tap recognizer.
            return new DataTemplate(() =>
            {
                var topicImage = new CachedImage();
                topicImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");

                var topicTap = new TapGestureRecognizer();
                topicTap.Tapped += TapGestureRecognizer_Topic;
                // The handler gets this item's HomeUrl through the sender's CommandParameter,
                // since the event has no item argument.
                topicTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
                topicImage.GestureRecognizers.Add(topicTap);

                var imageContainer = new AspectRatioContainer();
                // Proportional bounds give the image the full width and the top 80% of the card's
                // height. On a 300-unit-tall card the image is 240 tall.
                AbsoluteLayout.SetLayoutBounds(imageContainer, new Rectangle(0, 0, 1, 0.8));
                AbsoluteLayout.SetLayoutFlags(imageContainer, AbsoluteLayoutFlags.All);
                imageContainer.SetValue(ContentView.ContentProperty, topicImage);

                object boldFont;
                // Page resources take precedence over application resources. If neither defines
                // the font, FontFamily stays null. A non-string resource makes the cast throw.
                if (!Resources.TryGetValue("BoldRobotoFont", out boldFont))
                    Application.Current.Resources.TryGetValue("BoldRobotoFont", out boldFont);

                var titleLabel = new Label
                {
                    FontSize = 24,
                    LineHeight = 1.2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = (string)boldFont
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                Grid.SetRow(titleLabel, 0);

                var titleGrid = new Grid();
                titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                titleGrid.Children.Add(titleLabel);

                var titleStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(10, 10, 10, 0),
                    BackgroundColor = Color.Transparent
                };
                titleStack.Children.Add(titleGrid);

                var viewControlsTopic = new AbsoluteLayout { StyleId = "ViewControls_Topic" };
                // With proportional position 1,1, this 0.2-high band sits flush with the bottom
                // edge. On a 300-unit-tall card it is 60 tall, starting at 240, just under the
                // image.
                AbsoluteLayout.SetLayoutBounds(viewControlsTopic, new Rectangle(1, 1, 1, 0.2));
                AbsoluteLayout.SetLayoutFlags(viewControlsTopic, AbsoluteLayoutFlags.All);
                viewControlsTopic.Children.Add(titleStack);

                var topicLayout = new AbsoluteLayout();
                AbsoluteLayout.SetLayoutFlags(topicLayout, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(topicLayout, new Rectangle(1, 1, 1, 1));
                topicLayout.Children.Add(imageContainer);
                topicLayout.Children.Add(viewControlsTopic);

                return topicLayout;
            });
        }
    }
}
