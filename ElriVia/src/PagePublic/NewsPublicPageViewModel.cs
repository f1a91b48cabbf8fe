/*
 * Supplies a bound view with a paged list of news items across all categories. The constructor
 * wires Items' load-more callbacks and starts fetching page 1. Each further load asks the service
 * for the next page of eight and toggles IsBusy, which raises PropertyChanged, before and after.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Extended;

namespace ElriVia.PagePublic
{
    internal class NewsPublicPageViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Page size shared by the first fetch, the next-page calculation and the load limit.
        /// </summary>
        private const int PageSize = 8;

        public InfiniteScrollCollection<ElriVia.Models.NewsModel> Items { get; }

        private readonly NewsPublicPageService _dataService = new NewsPublicPageService();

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

        public NewsPublicPageViewModel()
        {
            Items = new InfiniteScrollCollection<ElriVia.Models.NewsModel>
            {
                OnLoadMore = async () =>
                    {
                        IsBusy = true;
                        int offset = Items.Count % PageSize;
                        int k = Items.Count / PageSize;

                        // A short last page leaves a nonzero remainder, which ends paging. For
                        // example, 21 items gives 5, so null is returned after a brief delay.
                        if (offset < PageSize && offset > 0)
                        {
                            await Task.Delay(300);
                            IsBusy = false;
                            return null;
                        }
                        else
                        {
                            // The next page number is one past the number of full pages held. For
                            // example, 8 items requests page 2.
                            var page = await _dataService.GetItemsAsync(k = k + 1, PageSize );
                            IsBusy = false;
                            return page;
                        }

                    },
                OnCanLoadMore = () =>
                {
                    // Caps the list at 20 × 8 = 160 items.
                    return Items.Count < 20 * PageSize;
                }

            };

            // Fire-and-forget: page 1 is appended whenever the request completes.
            DownloadDataAsync();
        }

        private async Task DownloadDataAsync()
        {
            var page = await _dataService.GetItemsAsync(1, PageSize);
            Items.AddRange(page);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
