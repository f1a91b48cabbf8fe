/*
 * Builds, in code, the list cell for one related news item: a thumbnail on the left, and on the
 * right a title above a publish date. Each view is filled by a binding to ThumbImage, Title or
 * PublishDate on the cell's binding context. The labels' font family comes from a lookup that
 * tries the page's resources first, then the application's.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    public partial class NewsHomePage : ContentPage
    {
		private ViewCell CreateRelatedItemCell()
		{
			// The font is looked up once and shared by both labels; a null result leaves them on
			// the default font.
			var normalFont = FindFontResource("NormalFont");

			var thumbnail = new CachedImage
			{
				Opacity = 1d,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 100d,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Aspect = Aspect.AspectFill
			};
			thumbnail.SetBinding(CachedImage.SourceProperty, new Binding("ThumbImage"));
			Grid.SetRow(thumbnail, 0);
			Grid.SetColumn(thumbnail, 0);

			var titleLabel = new Label
			{
				TextColor = Color.Black,
				FontSize = 17d,
				Margin = new Thickness(10d, 4d, 0d, 0d),
				FontFamily = normalFont,
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 3
			};
			titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
			Grid.SetRow(titleLabel, 0);

			var dateLabel = new Label
			{
				TextColor = Color.Gray,
				FontSize = 12d,
				Margin = new Thickness(10d, 0d, 0d, 0d),
				FontFamily = normalFont,
				LineBreakMode = LineBreakMode.WordWrap
			};
			dateLabel.SetBinding(Label.TextProperty, new Binding("PublishDate"));
			Grid.SetRow(dateLabel, 1);

			var textGrid = new Grid();
			// Star heights split the text column 75 to 25, so in the 120-unit row the title gets
			// roughly 90 units and the date roughly 30.
			textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75d, GridUnitType.Star) });
			textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25d, GridUnitType.Star) });
			textGrid.Children.Add(titleLabel);
			textGrid.Children.Add(dateLabel);
			Grid.SetRow(textGrid, 0);
			Grid.SetColumn(textGrid, 1);

			var itemGrid = new Grid
			{
				RowSpacing = 1d,
				ColumnSpacing = 1d
			};
			itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120d) });
			// Star widths share what is left after the 1-unit spacing: 301 units wide gives the
			// thumbnail 105 and the text 195.
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35d, GridUnitType.Star) });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65d, GridUnitType.Star) });
			itemGrid.Children.Add(thumbnail);
			itemGrid.Children.Add(textGrid);

			var innerStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};
			innerStack.Children.Add(itemGrid);

			var outerStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(12d, 5d, 12d, 5d)
			};
			outerStack.Children.Add(innerStack);

			return new ViewCell { View = outerStack };
		}

		private string FindFontResource(string key)
		{
			// A page-level entry wins over an application entry with the same key, and a
			// non-string value yields null through the as cast instead of throwing.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value as string;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
				return appValue as string;
			return null;
		}
	}
}
