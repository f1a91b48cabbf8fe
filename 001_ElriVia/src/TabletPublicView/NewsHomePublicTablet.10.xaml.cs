using FFImageLoading.Forms;
using MvvmHelpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ElriVia.ViewModel;
using ElriVia.Model;
using ElriVia.Helpers;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System.Net.Http;
using Xamarin.Forms.Extended;
using ElriVia.Services.Langues;

namespace ElriVia.TabletPublicView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsHomePublicTablet : ContentPage
    {
        RepeaterView<ParentModel> repeaterView;

        public NewsHomePublicTablet()
        {
            try
            {
                // InitializeComponent must run before scrollRepeater is used, because that field
                // is created by the XAML load.
                InitializeComponent();
                StackLayout stackView = new StackLayout();
                
                // The template is built once for each item, and its binding paths are plain
                // strings resolved against ParentModel. Renaming ID, ThumbImageUrl, Title or
                // DatePublish there blanks the cell without a compile error.
                repeaterView = new RepeaterView<ParentModel>()
                {
                    ItemTemplate = new DataTemplate(() =>
                    {
                        // A 190 row holds the 180-high centred image with 5 spare above and below.
                        // The 40/60 star columns split a 1000-wide cell into about 400 for the
                        // image and 600 for the text.
                        Grid topViewCell = new Grid
                        {
                            RowDefinitions = { new RowDefinition { Height = new GridLength(190) },
                            },
                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) },
                            },
                            RowSpacing = 1,
                            ColumnSpacing = 1,
                        };

                        var itemTap = new TapGestureRecognizer();
                        itemTap.Tapped += Reapter_Tapped;
                        // Reapter_Tapped reads the item's ID from the recognizer's
                        // CommandParameter, so this binding must stay on the gesture.
                        itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ID"));
                        topViewCell.GestureRecognizers.Add(itemTap);

                        topViewCell.Children.Add(new CachedImage
                        {
                            Aspect = Aspect.AspectFill,
                            HeightRequest = 180,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Opacity = 1,
                            VerticalOptions = LayoutOptions.Center
                        }.Bind(CachedImage.SourceProperty, "ThumbImageUrl"), row: 0, column: 0);

                        // In this Add overload the first number is the column and the second is
                        // the row, so the text grid goes in column 1, row 0.
                        topViewCell.Children.Add(new Grid
                        {
                            RowDefinitions = { new RowDefinition { Height = new GridLength(75, GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(25, GridUnitType.Star) },
                            },
                            Children = {
                               new Label {
                                   TextColor=new Color(0,0,0,1),
                                   FontSize =  26,
                                   FontFamily = (string)Application.Current.Resources["NormalFont"],
                                   Margin=new Thickness(10,20,0,0),
                                  LineBreakMode = LineBreakMode.TailTruncation,
                                  MaxLines = 3
                               }.Bind(Label.TextProperty, "Title").Row(0),
                               new Label {
                                   TextColor=Color.Gray,
                                   FontSize = 20,
                                   FontFamily = (string)Application.Current.Resources["NormalFont"],
                                   LineBreakMode = LineBreakMode.WordWrap,
                                   Margin=new Thickness(10,0,0,10),
                               }.Bind(Label.TextProperty, "DatePublish").Row(1)
                            }
                        }.Row(0).Column(1), 1, 0);
                        StackLayout sapViemModel = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                topViewCell
                            },
                        };
                        StackLayout stackViiewmodel = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { sapViemModel,  },
                            Margin=new Thickness(0,5,0,5),
                         
                        };

                        // The template must return a Cell, so the layout is wrapped in a ViewCell.
                        var cell = new ViewCell { View = stackViiewmodel };


                        return cell;
                    })
                };
                stackView.Children.Add(repeaterView);



                scrollRepeater.Content = stackView;
            }
            catch (Exception ex)
            {
                // Any failure while the page is being built is shown as an alert instead of
                // escaping the constructor.
                DisplayAlert(AppResources.Error, ex.Message, AppResources.OK);
            }
        }

    }
}
