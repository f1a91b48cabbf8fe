using FFImageLoading.Forms;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Threading.Tasks;

using System.Net.Http;
using System.Collections.ObjectModel;
using ElriVia.Utils;
using ElriVia.Models;
using ElriVia.Services;

namespace ElriVia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewsHomePublicPage : ContentPage
	{
		int pageIndex = 1;
		private bool isLoading;
		IDataService dataService = new DataService();
		public event EventHandler OnUpdated;

		public string language { get; set; }

		public NewsHomePublicPage()
		{
			InitializeComponent();
			language = Preferences.Get("Language", "");

			SetLocalization();
			SildeMenu.IsPresented = false;
			Preferences.Set("NewsPublishCategoryBackIndex", 0);
			searchComboBox.ItemsSource = new string[] { Language.Title, Language.Content };
		}
		private void SetLocalization()
		{
			searchComboBox.Title = Language.SelectCategory;
			SearchEntry.Placeholder = Language.Search;
		}

		private ViewCell CreateNewsItemCell()
		{
			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += Reapter_Tapped;
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ID");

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

			// Title gets 75% of the row height and the date 25%.
			var textGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(75, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength(25, GridUnitType.Star) }
				}
			};
			Grid.SetRow(textGrid, 0);
			Grid.SetColumn(textGrid, 1);
			textGrid.Children.Add(titleLabel);
			textGrid.Children.Add(dateLabel);

			var itemGrid = new Grid
			{
				RowSpacing = 1,
				ColumnSpacing = 1,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(120) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) }
				}
			};
			itemGrid.GestureRecognizers.Add(tapGesture);
			itemGrid.Children.Add(thumbImage);
			itemGrid.Children.Add(textGrid);

			var innerStack = new StackLayout { Orientation = StackOrientation.Vertical };
			innerStack.Children.Add(itemGrid);

			var outerStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(0, 5, 0, 5)
			};
			outerStack.Children.Add(innerStack);

			return new ViewCell { View = outerStack };
		}

		private async Task RefreshNews(int index, string keyword, string searchType, bool refresh)
		{
			// The flag ends up as the requested index only after a successful load; if GetNews
			// throws, it keeps 1, or 0 on a refresh.
			Preferences.Set("NewsPublishCategoryBackIndex", 1);

			if (refresh)
			{
				Preferences.Set("NewsPublishCategoryBackIndex", 0);
				using (var scope = new LoadingScope())
				{
					// Pages are requested as index + 1 with 10 items each, so Search(1) asks for
					// page 2 and Search(3) for page 4.
					ObservableCollection<News> news = await dataService.GetNews(Tin.StatusSD, index + 1, 10, keyword, searchType);

					LoadState(news);

					Preferences.Set("NewsPublishCategoryBackIndex", index);
				}
			}
			else
			{

				using (var scope = new LoadingScope())
				{
					ObservableCollection<News> news = await dataService.GetNews(Tin.StatusSD, index + 1, 10, keyword, searchType);

					LoadState(news);
					Preferences.Set("NewsPublishCategoryBackIndex", index);
				}

			}

		}
		
		public void LoadState(ObservableCollection<News> news)
		{
			// The list is replaced by the fetched page, not appended to, so only the latest page
			// is shown.
			recentNewsList.ItemsSource = news;
			if (news.Count == 0)
			{
				HideLoadMoreIndicator();

				btnMore.IsVisible = false;
				btnMoreTop.IsVisible = false;
				prgLoadMoreTodayNews.IsVisible = false;
				prgLoadMoreTodayNewsTop.IsVisible = false;
			}
			else if (news.Count < 10)
			{
				btnMore.IsVisible = false;
				btnMoreTop.IsVisible = false;
				prgLoadMoreTodayNews.IsVisible = false;
				prgLoadMoreTodayNewsTop.IsVisible = false;
				HideLoadMoreIndicator();
			}
			else
			{
				btnMore.IsVisible = true;
				btnMoreTop.IsVisible = true;
				prgLoadMoreTodayNews.IsVisible = true;
				prgLoadMoreTodayNewsTop.IsVisible = true;
			}
		}


		public void Search(int indexs)
		{
			// Search returns before the load finishes, so callers cannot await it or see its
			// exceptions.
			Device.InvokeOnMainThreadAsync(async () =>
			{
				using (var scope = new LoadingScope())
				{
					string keyword = SearchEntry.Text;
					int searchType = searchComboBox.SelectedIndex;
					// Combo index 1 (Content) becomes search type 2; index 0 (Title) and -1
					// (nothing selected) pass through unchanged.
					if (searchType == 1)
					{
						searchType = 2;
					}
					string key = "";
					if (keyword != null)
					{
						// A null entry text searches with an empty key; otherwise the key is
						// trimmed and lowercased.
						key = keyword.Trim().ToLower();
					}
					Preferences.Set("ReporterTitle", "content");
					// Stores the search type minus one: Title gives -1, Content gives 1, no
					// selection gives -2.
					Preferences.Set("indexComboBox", searchType - 1);
					await RefreshNews(indexs, key, searchType.ToString(), true);
				}

			});
		}

		private void btnMessage_Clicked(object sender, EventArgs e)
		{
			SildeMenu.IsPresented = !SildeMenu.IsPresented;
		}
		public async Task RegisterEvent()
		{
			await Task.Delay(0);

			SearchEntry.Completed += (s, e) =>
			{
				Preferences.Set("ReporterTitle", Language.Search);
				// Search overwrites both preferences set here with its own values.
				Preferences.Set("indexComboBox", searchComboBox.SelectedIndex);
				Search(1);
			};
			prgLoadMoreTodayNews.IsEnabled = false;
			prgLoadMoreTodayNewsTop.IsEnabled = false;

		}

		private async void Reapter_Tapped(object sender, EventArgs e)
		{
			using (var scope = new LoadingScope())
			{
				// The tapped grid inherits the cell's binding context, which must be a News item
				// or the cast throws.
				News item = (News)((View)sender).BindingContext;
				var nav = new NavigationPage(new NewsContentPublicPage(item.ID));
				// Full-screen presentation keeps iOS from showing the modal as a sheet.
				Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetModalPresentationStyle(nav.On<Xamarin.Forms.PlatformConfiguration.iOS>(), Xamarin.Forms.PlatformConfiguration.iOSSpecific.UIModalPresentationStyle.FullScreen);
				await Navigation.PushModalAsync(nav, true);
			}

		}
		private void BtnMore_Clicked(object sender, EventArgs e)
		{
			btnMore.IsVisible = false;
			btnMoreTop.IsVisible = false;
			prgLoadMoreTodayNews.IsVisible = true;
			prgLoadMoreTodayNewsTop.IsVisible = true;

			// The index is bumped before searching, so the next page is requested.
			pageIndex++;
			Search(pageIndex);
		}

		private void ContentPage_Appearing(object sender, EventArgs e)
		{
			MessagingCenter.Subscribe<object>(this, MessageHelper.LoadMoreItemsEventDone, (sonder) =>
			{
				IsBusy = false;
				isLoading = false;
				HideLoadMoreIndicator();
				isLoading = false;
			});
		}

		private void BtnHideKeyboad(object sender, FocusEventArgs e)
		{
		}
    }
}
