using FFImageLoading.Forms;
using ElriVia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElriVia.Views
{
	public partial class NewsHomePublicPage : ContentPage
	{
		public NewsHomePublicPage()
		{
			InitializeComponent();
			this.Resources.Add("BgGradient", new CustomGradient
			{
				Angle = 90,
				StartColor = Color.FromHex("#0072e5"),
				EndColor = Color.FromHex("#31C6FD")
			});

		}

		private DataTemplate CreateNewsItemTemplate()
		{
			// The factory runs once per created cell, so each row gets its own tap recognizer and
			// views, and nothing is shared between rows.
			return new DataTemplate(() =>
			{
				var itemGrid = new Grid
				{
					RowSpacing = 1,
					ColumnSpacing = 1
				};
				// Fixed 120-unit row; the thumbnail is 100 high and centred, which leaves 10 above
				// and below.
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
				// Star widths split what remains after the 1-unit column spacing 35:65. A 361-wide
				// row gives 126 for the thumbnail and 234 for the text.
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });

				var tapGesture = new TapGestureRecognizer();
				tapGesture.Tapped += Reapter_Tapped;
				// Bound against the cell's item, so each tap carries that item's ID.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");
				itemGrid.GestureRecognizers.Add(tapGesture);

				var thumbImage = new CachedImage
				{
					Opacity = 1,
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 100,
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
				// Of the 120-unit row, the title gets 90 and the date 30.
				textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });
				textGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });

				var titleLabel = new Label
				{
					TextColor = Color.Black,
					FontSize = 17,
					Margin = new Thickness(10, 4, 0, 0),
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 3
				};
				titleLabel.SetBinding(Label.TextProperty, "Title");
				titleLabel.SetDynamicResource(Label.FontFamilyProperty, "NormalFont");
				Grid.SetRow(titleLabel, 0);
				textGrid.Children.Add(titleLabel);

				var dateLabel = new Label
				{
					TextColor = Color.Gray,
					FontSize = 12,
					Margin = new Thickness(10, 0, 0, 0),
					LineBreakMode = LineBreakMode.WordWrap
				};
				dateLabel.SetBinding(Label.TextProperty, "DatePublish");
				dateLabel.SetDynamicResource(Label.FontFamilyProperty, "NormalFont");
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
					Margin = new Thickness(0, 5, 0, 5)
				};
				outerStack.Children.Add(innerStack);

				return new ViewCell { View = outerStack };
			});
		}
    }
}
