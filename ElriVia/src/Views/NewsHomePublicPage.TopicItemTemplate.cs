namespace ElriVia.Views {
public partial class NewsHomePublicPage : global::Xamarin.Forms.ContentPage {
private sealed partial class TopicItemTemplate {
/// <summary>
/// Builds one tile. Its binding context must supply ThumbImageUrl, HomeUrl and Title.
/// </summary>
internal object LoadDataTemplate() {
var itemLayout = new global::Xamarin.Forms.AbsoluteLayout();
var topicLayout = new global::Xamarin.Forms.AbsoluteLayout();
var nameScope = new global::Xamarin.Forms.Internals.NameScope();
// Each tile gets its own name scope, so every instance can register the same "ViewControls_Topic"
// name without clashing.
global::Xamarin.Forms.Internals.NameScope.SetNameScope(itemLayout, nameScope);
((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("ViewControls_Topic", topicLayout);
if (topicLayout.StyleId == null)
topicLayout.StyleId = "ViewControls_Topic";
global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(itemLayout, global::Xamarin.Forms.AbsoluteLayoutFlags.All);
global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(itemLayout, new global::Xamarin.Forms.Rectangle(1, 1, 1, 1));

var thumbnailContainer = new global::ElriVia.Helpers.AspectRatioContainer();
global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(thumbnailContainer, new global::Xamarin.Forms.Rectangle(0, 0, 1, 0.75));
global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(thumbnailContainer, global::Xamarin.Forms.AbsoluteLayoutFlags.All);
var thumbnailImage = new global::FFImageLoading.Forms.CachedImage();
thumbnailImage.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, new global::Xamarin.Forms.Binding("ThumbImageUrl"));
var thumbnailTap = new global::Xamarin.Forms.TapGestureRecognizer();
thumbnailTap.Tapped += root.TapGestureRecognizer_Topic;
// The Tapped handler receives the tapped item's HomeUrl as TappedEventArgs.Parameter.
thumbnailTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new global::Xamarin.Forms.Binding("HomeUrl"));
thumbnailImage.GestureRecognizers.Add(thumbnailTap);
thumbnailContainer.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, thumbnailImage);
itemLayout.Children.Add(thumbnailContainer);

// With all-proportional flags, a y of 1 pins this block to the bottom, so it fills the lower
// quarter below the thumbnail's top 0.75.
global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(topicLayout, new global::Xamarin.Forms.Rectangle(1, 1, 1, 0.25));
global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(topicLayout, global::Xamarin.Forms.AbsoluteLayoutFlags.All);
var titleStack = new global::Xamarin.Forms.StackLayout();
titleStack.Orientation = global::Xamarin.Forms.StackOrientation.Vertical;
titleStack.Margin = new global::Xamarin.Forms.Thickness(10, 10, 10, 0);
titleStack.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
var titleGrid = new global::Xamarin.Forms.Grid();
titleGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(1, global::Xamarin.Forms.GridUnitType.Star) });

var titleLabel = new global::Xamarin.Forms.Label();
titleLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Title"));
titleLabel.FontSize = 18;
titleLabel.LineHeight = 1.2;
// Titles longer than two lines are cut at the end.
titleLabel.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
titleLabel.MaxLines = 2;
titleLabel.TextColor = global::Xamarin.Forms.Color.Black;
titleLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
titleLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
global::Xamarin.Forms.Grid.SetRow(titleLabel, 0);
object boldFont;
// Page resources win; otherwise the app-wide value is used, and that indexer throws if neither
// defines "BoldRobotoFont". App.xaml's fonts are OnPlatform<string> values.
if (!root.Resources.TryGetValue("BoldRobotoFont", out boldFont))
boldFont = global::Xamarin.Forms.Application.Current.Resources["BoldRobotoFont"];
titleLabel.FontFamily = (global::Xamarin.Forms.OnPlatform<string>)boldFont;

titleGrid.Children.Add(titleLabel);
titleStack.Children.Add(titleGrid);
topicLayout.Children.Add(titleStack);
itemLayout.Children.Add(topicLayout);
return itemLayout;
}
}
private sealed partial class TopicItemTemplate {
internal object[] parentValues;
internal NewsHomePublicPage root;
}
}
}
