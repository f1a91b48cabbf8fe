/*
 * Builds, in code, the view tree for one topic item: an absolute layout with a thumbnail in the
 * top three quarters and a title area in the bottom quarter. The thumbnail binds to ThumbImageUrl
 * and the title to Title. Tapping the thumbnail raises root's TapGestureRecognizer_Topic, with the
 * item's HomeUrl bound as the recognizer's CommandParameter. root must be assigned before
 * LoadDataTemplate runs, because both the tap hookup and the font lookup dereference it.
 */
using ElriVia.Helpers;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElriVia.Views {
    public partial class NewsHomePublicPage : ContentPage {
        private sealed partial class TopicItemTemplate {
            internal object LoadDataTemplate() {
                var itemLayout = new AbsoluteLayout();
                var topicLayout = new AbsoluteLayout();
                // Each call makes a new scope on its own item root, so every generated item
                // resolves "ViewControls_Topic" to its own topic layout without name clashes.
                var nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(itemLayout, nameScope);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("ViewControls_Topic", topicLayout);
                if (topicLayout.StyleId == null)
                    topicLayout.StyleId = "ViewControls_Topic";
                AbsoluteLayout.SetLayoutFlags(itemLayout, AbsoluteLayoutFlags.All);
                // With AbsoluteLayoutFlags.All the bounds are proportions, so (1, 1, 1, 1) makes
                // the item fill its parent.
                AbsoluteLayout.SetLayoutBounds(itemLayout, new Rectangle(1, 1, 1, 1));

                var thumbnailContainer = new AspectRatioContainer();
                // Proportional bounds: x 0, y 0, full width and 0.75 of the parent height.
                AbsoluteLayout.SetLayoutBounds(thumbnailContainer, new Rectangle(0, 0, 1, 0.75));
                AbsoluteLayout.SetLayoutFlags(thumbnailContainer, AbsoluteLayoutFlags.All);
                var thumbnailImage = new CachedImage();
                thumbnailImage.SetBinding(CachedImage.SourceProperty, new Binding("ThumbImageUrl"));
                var thumbnailTap = new TapGestureRecognizer();
                thumbnailTap.Tapped += root.TapGestureRecognizer_Topic;
                thumbnailTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("HomeUrl"));
                thumbnailImage.GestureRecognizers.Add(thumbnailTap);
                thumbnailContainer.SetValue(ContentView.ContentProperty, thumbnailImage);
                itemLayout.Children.Add(thumbnailContainer);

                // A proportional y places the child at y × (parent height − child height). For a
                // parent 200 tall, 1 × (200 − 50) = 150, so this quarter sits directly under the
                // thumbnail.
                AbsoluteLayout.SetLayoutBounds(topicLayout, new Rectangle(1, 1, 1, 0.25));
                AbsoluteLayout.SetLayoutFlags(topicLayout, AbsoluteLayoutFlags.All);
                var titleStack = new StackLayout();
                titleStack.Orientation = StackOrientation.Vertical;
                titleStack.Margin = new Thickness(10, 10, 10, 0);
                titleStack.BackgroundColor = Color.Transparent;
                var titleGrid = new Grid();
                titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.FontSize = 18;
                titleLabel.LineHeight = 1.2;
                titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                // Titles longer than two lines are cut at the end.
                titleLabel.MaxLines = 2;
                titleLabel.TextColor = Color.Black;
                titleLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                titleLabel.VerticalTextAlignment = TextAlignment.Center;
                Grid.SetRow(titleLabel, 0);
                object boldFont;
                // Page resources win; otherwise the app-wide value is used, and that indexer throws
                // if neither defines "BoldRobotoFont". App.xaml's fonts are OnPlatform<string> values.
                if (!root.Resources.TryGetValue("BoldRobotoFont", out boldFont))
                    boldFont = Application.Current.Resources["BoldRobotoFont"];
                // The cast throws if the resource is some other type. Assigning it to a string
                // property uses OnPlatform's implicit conversion to the current platform's value.
                titleLabel.FontFamily = (OnPlatform<string>)boldFont;

                titleGrid.Children.Add(titleLabel);
                titleStack.Children.Add(titleGrid);
                topicLayout.Children.Add(titleStack);
                itemLayout.Children.Add(topicLayout);
                return itemLayout;
            }
        }
        private sealed partial class TopicItemTemplate {
            internal object[] parentValues;
            /// <summary>
            /// The owning page. It supplies the tap handler and the page-level resources.
            /// </summary>
            internal NewsHomePublicPage root;
        }
    }
}
