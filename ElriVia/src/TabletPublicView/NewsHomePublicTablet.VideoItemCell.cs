/*
 * Builds, in code, the row template for a video list: a two-column grid with a thumbnail on the
 * left and a title and icon on the right. Every view binds to properties of the row's item
 * (ThumbImageUrl, Title, VideoUrl, HomeUrl), so the cell shows whichever item the list gives it as
 * binding context. Taps on the grid or the thumbnail both call TapGestureRecognizer_Video, with
 * the item's HomeUrl as the command parameter.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.TabletPublicView
{
	public partial class NewsHomePublicTablet : ContentPage
	{

		/// <summary>
		/// Each call builds a new view tree, so no controls are shared between rows.
		/// </summary>
		private ViewCell CreateVideoItemCell ()
		{
			var outerStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness (0, 5, 0, 5)
			};
			var innerStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};

			var itemGrid = new Grid
			{
				RowSpacing = 1,
				ColumnSpacing = 1
			};
			// A single row with a fixed height of 170, which leaves room for the thumbnail's 160
			// height request.
			itemGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (170) });
			// The star widths split the grid 35:65; for example, at 1000 units wide the thumbnail
			// column gets about 350 and the text column about 650, less the 1-unit column spacing.
			itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (35, GridUnitType.Star) });
			itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (65, GridUnitType.Star) });

			var gridTap = new TapGestureRecognizer ();
			gridTap.Tapped += TapGestureRecognizer_Video;
			gridTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
			itemGrid.GestureRecognizers.Add (gridTap);

			var thumbLayout = new AbsoluteLayout ();
			Grid.SetRow (thumbLayout, 0);
			Grid.SetColumn (thumbLayout, 0);

			var thumbImage = new CachedImage
			{
				Opacity = 1,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 160,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Aspect = Aspect.AspectFill,
				Margin = new Thickness (12, 0, 12, 0)
			};
			thumbImage.SetBinding (CachedImage.SourceProperty, "ThumbImageUrl");
			AbsoluteLayout.SetLayoutFlags (thumbImage, AbsoluteLayoutFlags.All);
			// With proportional flags, the bounds (0, 0, 1, 1) make the image fill the whole
			// AbsoluteLayout.
			AbsoluteLayout.SetLayoutBounds (thumbImage, new Rectangle (0, 0, 1, 1));

			// Uses the same handler and HomeUrl parameter as the grid's recognizer, so a tap on
			// the thumbnail opens the same item.
			var imageTap = new TapGestureRecognizer ();
			imageTap.Tapped += TapGestureRecognizer_Video;
			imageTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, "HomeUrl");
			thumbImage.GestureRecognizers.Add (imageTap);

			thumbLayout.Children.Add (thumbImage);
			itemGrid.Children.Add (thumbLayout);

			var textGrid = new Grid ();
			Grid.SetRow (textGrid, 0);
			Grid.SetColumn (textGrid, 1);
			// The title gets about three quarters of the 170 height and the icon row about one
			// quarter.
			textGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (75, GridUnitType.Star) });
			textGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (25, GridUnitType.Star) });

			var titleLabel = new Label
			{
				TextColor = Color.Black,
				FontSize = 24,
				Margin = new Thickness (15, 4, 0, 0),
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 4
			};
			titleLabel.SetBinding (Label.TextProperty, "Title");
			Grid.SetRow (titleLabel, 0);

			object normalFont;
			// Page resources are checked first, then the application's. If neither defines
			// NormalFont, the font stays null and the label uses the default font. App.xaml's
			// fonts are OnPlatform<string> values.
			if (!Resources.TryGetValue ("NormalFont", out normalFont) && Application.Current != null)
				Application.Current.Resources.TryGetValue ("NormalFont", out normalFont);
			titleLabel.FontFamily = (OnPlatform<string>)normalFont;

			textGrid.Children.Add (titleLabel);

			var videoIcon = new Image
			{
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness (15, 0, 0, 5),
				HeightRequest = 48
			};
			videoIcon.SetBinding (Image.SourceProperty, "VideoUrl");
			Grid.SetRow (videoIcon, 1);
			textGrid.Children.Add (videoIcon);

			itemGrid.Children.Add (textGrid);
			innerStack.Children.Add (itemGrid);
			outerStack.Children.Add (innerStack);

			// The outer stack's top and bottom margins of 5 put roughly 10 units between adjacent
			// rows.
			return new ViewCell { View = outerStack };
		}
	}
}
