/*
 * Runs a filtered news search and pages its results into an infinitely scrolling list. The
 * constructor wires an InfiniteScrollCollection whose load-more callback calls
 * SearchPageService.SearchKeywordNextPage for the next page of eight. It then fires the first
 * request through SearchKeyword, which alerts the user when nothing matches. The next page number
 * is derived from the item count, a partial page ends loading, and IsBusy wraps each request so a
 * view can show progress. Items raises change notification when it is replaced, so a view bound to
 * it picks up a new collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ElriVia.Models;
using ElriVia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Extended;

namespace ElriVia.ViewModels
{
    class SearchViewModel : INotifyPropertyChanged
    {
        #region constuction area

        const int PageSize = 8;
        InfiniteScrollCollection<PrimaryModel> _items;
        /// <summary>
        /// Assigned once in the constructor; the setter notifies so that bindings see a replaced
        /// collection.
        /// </summary>
        public InfiniteScrollCollection<PrimaryModel> Items
        {
            get
            {
                return _items;
            }

            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }


        bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }

            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        int _cus;
        public int Cus
        {
            get
            {
                return _cus;
            }

            set
            {
                _cus = value;
                OnPropertyChanged("Cus");
            }
        }



        string _startd;
        public string Startd
        {
            get
            {
                return _startd;
            }

            set
            {
                _startd = value;
                OnPropertyChanged("Startd");
            }
        }

        string _endd;
        public string Endd
        {
            get
            {
                return _endd;
            }

            set
            {
                _endd = value;
                OnPropertyChanged("Endd");
            }
        }
        private readonly SearchPageService _dataService = new SearchPageService();

        /// <summary>
        /// The lambdas and the first download use these parameters directly. None of the Cus,
        /// Startd or Endd properties is assigned here, and Category and Title have no matching
        /// properties.
        /// </summary>
        public SearchViewModel(int Cus, string Category, string Title, string Startd, string Endd)
        {
            Items = new InfiniteScrollCollection<PrimaryModel>
            {
                OnLoadMore = async () =>
                {
                    IsBusy = true;

                    // load the next page
                    int number = Items.Count % PageSize;                                   //để so sánh số lượng còn lại có nhỏ hơn 8 ko 
                    
                    int page = Items.Count / PageSize;
                  
                    // A remainder modulo PageSize is always below it, so any partial page stops
                    // loading.
                    // With 16 items page 3 is requested; with 13 items nothing is.
                    if(number<PageSize && number> 0)
                    {
                        IsBusy = false;
                        return null;
                    }
                    else
                    {
                        // The assignment turns the count of full pages into a one-based page
                        // number: with 24 items, page is 3 and becomes 4 before the call,
                        // continuing from the page 1 fetched by SearchKeyword.
                        var items = await _dataService.SearchKeywordNextPage(Cus, Category, Title, Startd, Endd, page = page + 1, PageSize);
                        IsBusy = false;

                        return items;
                   }
                    
                },
                OnCanLoadMore = () =>
                {
                    // Checked before each load. At 96 items the count is under 100, so page 13 is
                    // still requested and the list can reach 104; after that, loading stops.
                    return Items.Count < 100; 
                }
            };
            // Not awaited, so the constructor returns while the first search is still running.
            DownloadDataAsync(Cus, Category, Title, Startd, Endd);
        }
        #endregion

        #region network data handling
        //download the data from online
        private async Task DownloadDataAsync(int Cus, string Category, string Title, string startd, string endd)
        {
            // The first page goes through SearchKeyword rather than the next-page method, with
            // page fixed at 1.
            var items = await _dataService.SearchKeyword(Cus, Category, Title, startd, endd, 1, PageSize);
            Items.AddRange(items);
            // Runs after AddRange, so an empty result leaves the list empty. It then shows an
            // alert on the current main page, and the method finishes only after the user
            // dismisses it.
            if(items.Count==0)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Không tìm thấy tin mà bạn muốn", "OK");   
            }
        }

        #endregion

        // handles the notifty property chage when we need to show the progressbar
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass their names explicitly; the CallerMemberName default applies only when
        /// no name is given.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
