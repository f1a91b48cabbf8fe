/*
 * Backs a paged, infinitely scrolling news list. The constructor builds an
 * InfiniteScrollCollection whose load-more callback asks NewsPrimaryService for the next page of
 * ten items, and then starts fetching page 1 in the background. Page numbers come from how many
 * items the collection already holds, so paging relies on each earlier request having returned a
 * full page. IsBusy is raised around each load so a view can show progress, and no further load is
 * attempted once 160 items are held.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ElriVia.Models;
using ElriVia.Services;
using Xamarin.Forms.Extended;
using Xamarin.Forms;

namespace ElriVia.ViewModels
{

    class NewsPrimaryViewModel : INotifyPropertyChanged
    {
        #region constuction area
        public InfiniteScrollCollection<PrimaryModel> Items { get; }

        /// <summary>
        /// Items per request, and also the divisor that turns the current item count into the next
        /// page number.
        /// </summary>
        const int PageSize = 10;

        bool _isBusy;
        /// <summary>
        /// Set to true at the start of each load-more call and back to false on both return paths,
        /// raising change notification each time.
        /// </summary>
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

        string _cat;
        public string Cat
        {
            get
            {
                return _cat;
            }

            set
            {
                _cat = value;
                OnPropertyChanged("Cat");
            }
        }
        private readonly NewsPrimaryService _dataService = new NewsPrimaryService();

        /// <summary>
        /// The load-more lambda and the first download use these parameters directly, so requests
        /// always use the values given here; this constructor does not assign the Cus and Cat
        /// properties.
        /// </summary>
        public NewsPrimaryViewModel(int Cus, string Cat)
        {
            Items = new InfiniteScrollCollection<PrimaryModel>
            {
                OnLoadMore = async () =>
                {
                    IsBusy = true;

                    // load the next page
                    int number = Items.Count % PageSize;
                    
                    int page = Items.Count / PageSize;
                  
                    // Any remainder is a short final page, so no request is made. With 23 items
                    // the remainder is 3 and nothing loads; with 30 it is 0 and page 4 is
                    // requested.
                    if(number> 0)
                    {
                        IsBusy = false;
                        return null;
                    }
                    else
                    {
                        // The assignment turns the count of full pages into a one-based page
                        // number: 20 items give 20 / 10 = 2, and page 3 is requested.
                        var items = await _dataService.GetItemsAsync(Cus, Cat, page = page + 1, PageSize);
                        IsBusy = false;

                        return items;
                   }
                    
                },
                OnCanLoadMore = () =>
                {
                    // Caps the list at 16 pages of 10; at 160 items no further load is attempted.
                    return Items.Count < 160; 
                }
            };
            // Not awaited, so the constructor returns before page 1 arrives and the items appear
            // when the request completes.
            DownloadDataAsync(Cus, Cat);
        }
        #endregion

        #region network data handling
        //download the data from online
        private async Task DownloadDataAsync(int Cus, string Cat)
        {
            // Always requests page 1; every later page comes through OnLoadMore.
            var items = await _dataService.GetItemsAsync(Cus, Cat, 1, PageSize);
            Items.AddRange(items);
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
