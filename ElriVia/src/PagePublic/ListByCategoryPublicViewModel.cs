/*
 * Supplies a bound view with a paged list of news items for one category. The constructor wires
 * Items' load-more callbacks and starts fetching page 1. Each later load requests the next page of
 * eight from the service. IsBusy is set around each load and raises change notifications.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Extended;

namespace ElriVia.PagePublic
{
    internal class ListByCategoryPublicViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Items per page. Both the next page number and the short-page check are derived from it.
        /// </summary>
        private const int PageSize = 8;

        public InfiniteScrollCollection<ElriVia.Models.NewsModel> Items { get; }

        private readonly ListByCategoryPublicService _dataService = new ListByCategoryPublicService();

        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public ListByCategoryPublicViewModel(int CategoryID)
        {
            Items = new InfiniteScrollCollection<ElriVia.Models.NewsModel>
            {
                OnLoadMore = async () =>
                    {
                        IsBusy = true;
                        int offset = Items.Count % PageSize;
                        int k = Items.Count / PageSize;

                        // A nonzero remainder means the last page came back short, so no more
                        // pages are requested. For example, 13 items gives 5 here and nothing is
                        // fetched.
                        if (offset < PageSize && offset > 0)
                        {
                            await Task.Delay(300);
                            IsBusy = false;
                            return null;
                        }
                        else
                        {
                            // Pages are numbered from 1. With 16 items, k is 2 and page 3 is
                            // requested.
                            var page = await _dataService.GetItemsAsync(k = k + 1, PageSize, CategoryID);
                            IsBusy = false;
                            return page;
                        }

                    },
                OnCanLoadMore = () =>
                {
                    // Loading stops once 160 items, twenty full pages, are held.
                    return Items.Count < 20 * PageSize;
                }

            };

            // Not awaited, so the constructor returns before page 1 arrives.
            DownloadDataAsync(CategoryID);
        }

        private async Task DownloadDataAsync(int CategoryID)
        {
            var page = await _dataService.GetItemsAsync(1, PageSize, CategoryID);
            Items.AddRange(page);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
