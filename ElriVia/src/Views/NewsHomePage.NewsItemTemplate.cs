/*
 * Builds the cell template for the news list: each cell is a fixed-height row with a cropped
 * thumbnail on the left and the title above the publish date on the right, bound to the item's
 * ThumbImageUrl, Title and DatePublish. Tapping a row calls Reapter_Tapped with the item's ID as
 * the gesture's command parameter. The label font comes from FindNormalFont, which checks page
 * resources before application resources.
 */
namespace ElriVia.Views
{
	using Helpers;
	using FFImageLoading.Forms;
	using Models;
	using Newtonsoft.Json;
	using Plugin.Connectivity;
	using Plugin.Connectivity.Abstractions;
	using Rg.Plugins.Popup.Services;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Extended;
	using Xamarin.Forms.Xaml;

	public partial class NewsHomePage : ContentPage
	{
		private DataTemplate CreateNewsItemTemplate()
		{
			// The factory runs once for each cell the list creates, so each cell gets its own
			// grid, gesture and Tapped subscription.
			return new DataTemplate(() =>
			{
				var itemGrid = new Grid
				{
					RowSpacing = 1d,
					ColumnSpacing = 1d
				};
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120d, GridUnitType.Absolute) });
				// The star widths split the row 35:65, so a 360-unit-wide row gives the image 126
				// units and the text 234.
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35d, GridUnitType.Star) });
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65d, GridUnitType.Star) });

				var tapGesture = new TapGestureRecognizer();
				tapGesture.Tapped += Reapter_Tapped;
				// ID is read from the cell's binding context, so the tapped item's ID travels as
				// the command parameter.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
				itemGrid.GestureRecognizers.Add(tapGesture);

				var thumbImage = new CachedImage
				{
					Opacity = 1d,
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 100d,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Aspect = Aspect.AspectFill
				};
				thumbImage.SetBinding(CachedImage.SourceProperty, "ThumbImageUrl");
				Grid.SetRow(thumbImage, 0);
				Grid.SetColumn(thumbImage, 0);
				itemGrid.Children.Add(thumbImage);

				var textGrid = new Grid();
				Grid.SetRow(textGrid, 0);
				Grid.SetColumn(textGrid, 1);
				// The title gets three quarters of the 120-unit row (90 units) and the date gets
				// the other 30.
				textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75d, GridUnitType.Star) });
				textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25d, GridUnitType.Star) });

				var titleLabel = new Label
				{
					TextColor = Color.Black,
					FontSize = 17d,
					Margin = new Thickness(10d, 4d, 0d, 0d),
					FontFamily = FindNormalFont(),
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 3
				};
				titleLabel.SetBinding(Label.TextProperty, "Title");
				Grid.SetRow(titleLabel, 0);
				textGrid.Children.Add(titleLabel);

				var dateLabel = new Label
				{
					TextColor = Color.Gray,
					FontSize = 12d,
					Margin = new Thickness(10d, 0d, 0d, 0d),
					FontFamily = FindNormalFont(),
					LineBreakMode = LineBreakMode.WordWrap
				};
				dateLabel.SetBinding(Label.TextProperty, "DatePublish");
				Grid.SetRow(dateLabel, 1);
				textGrid.Children.Add(dateLabel);

				itemGrid.Children.Add(textGrid);

				var innerStack = new StackLayout
				{
					Orientation = StackOrientation.Vertical
				};
				innerStack.Children.Add(itemGrid);

				var outerStack = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Margin = new Thickness(0d, 5d, 0d, 5d)
				};
				outerStack.Children.Add(innerStack);

				return new ViewCell { View = outerStack };
			});
		}

		private string FindNormalFont()
		{
			object value;
			// A page-level NormalFont wins over the application one. A missing entry or a value
			// that is not a string yields null.
			if (Resources != null && Resources.TryGetValue("NormalFont", out value))
			{
				return value as string;
			}
			if (Application.Current != null && Application.Current.Resources != null
				&& Application.Current.Resources.TryGetValue("NormalFont", out value))
			{
				return value as string;
			}
			return null;
		}
	}
}
