/*
 * Builds the list of news categories offered for searching. The constructor calls GetChoice, which
 * reads menu.json when the stored "IsLogged" property reads as true and menu_public.json
 * otherwise. GetChoice keeps only the entries marked isNews, adds a header entry with Id 0, and
 * numbers what is left. The constructor then sorts by that number so the header comes first.
 * MyChoice notifies bindings when it changes, while SelectedChoice only stores its value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.IO;
using Newtonsoft.Json;
using ElriVia.Views;

namespace ElriVia.ViewModels
{
    public class SearchNewsViewModel : INotifyPropertyChanged
    {
        private string _myChoice;
        public List<ChoiceNews> SearchsList { get; set; }

        /// <summary>
        /// GetChoice replaces this list with the deserialized menu. It starts empty, so if the
        /// chosen JSON file does not exist, GetChoice returns an empty list with no header entry.
        /// </summary>
        private List<ChoiceNews> _data = new List<ChoiceNews>();
        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.  
        // The CallerMemberName attribute that is applied to the optional propertyName  
        // parameter causes the property name of the caller to be substituted as an argument.  
        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));


        public string MyChoice
        {
            get => _myChoice;
            set
            {
                // The equality check stops PropertyChanged from firing again when the same string
                // is assigned.
                if (_myChoice != value)
                {
                    _myChoice = value;
                    OnPropertyChanged();
                }
            }

        }



        /// <summary>
        /// Backing store for SelectedChoice, declared as a private auto-property rather than a
        /// field.
        /// </summary>
        private ChoiceNews _selectedChoice { get; set; }


        /// <summary>
        /// The setter only stores the new value; unlike MyChoice, it raises no PropertyChanged.
        /// </summary>
        public ChoiceNews SelectedChoice
        {
            get => _selectedChoice;
            set
            {
                if (_selectedChoice != value)
                {
                    _selectedChoice = value;
                }
            }
        }

        public SearchNewsViewModel()
        {
            // Sorting by index moves the header entry, which has index 0, ahead of the categories.
            // GetChoice numbered the categories from 1 in the order they appear in the file.
            SearchsList = GetChoice().OrderBy(t => t.index).ToList();
        }

        public List<ChoiceNews> GetChoice()
        {
            if(Application.Current.Properties.ContainsKey("IsLogged"))
            {
                // The registration flow saves this flag as the string "true". If the stored value
                // is not a string, `as` yields null, Convert.ToBoolean returns false, and the
                // public menu is read.
                if (Convert.ToBoolean(Application.Current.Properties["IsLogged"] as string))
                {
                    if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu.json")))
                    {
                        using (StreamReader sr = new StreamReader(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu.json")))
                        {

                            List<ChoiceNews> listMenu = JsonConvert.DeserializeObject<List<ChoiceNews>>(sr.ReadToEnd());
                            // Only the logged-in menu drops entries with Id 5, and it does so
                            // before the isNews filter runs.
                            listMenu.RemoveAll(r => r.Id == 5);
                            // The header entry is appended after the file's items. Its isNews is
                            // false, but the filter below keeps it because its Id is 0.
                            listMenu.Add(new ChoiceNews() { Id = 0, Name = "-- Các loại tin --" });
                            _data = listMenu;
                            // Walking backwards means a removal never shifts the entries not yet
                            // visited. Every item whose isNews is false and whose Id is not 0 is
                            // dropped.
                            for (int i = _data.Count - 1; i >= 0; i--)
                            {
                                if (!_data[i].isNews && _data[i].Id != 0)
                                {
                                    _data.Remove(_data[i]);

                                }
                            }
                        }
                    }

                }
                else
                {
                    if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                    {
                        using (StreamReader sr = new StreamReader(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                        {

                            List<ChoiceNews> listMenu = JsonConvert.DeserializeObject<List<ChoiceNews>>(sr.ReadToEnd());
                            listMenu.Add(new ChoiceNews() { Id = 0, Name = "-- Các loại tin --" });
                            _data = listMenu;
                            for (int i = _data.Count - 1; i >= 0; i--)
                            {
                                if (!_data[i].isNews && _data[i].Id != 0)
                                {
                                    _data.Remove(_data[i]);

                                }
                            }

                        }
                    }

                }
            }
            else
            {
                if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                {
                    using (StreamReader sr = new StreamReader(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "menu_public.json")))
                    {

                        List<ChoiceNews> listMenu = JsonConvert.DeserializeObject<List<ChoiceNews>>(sr.ReadToEnd());
                        listMenu.Add(new ChoiceNews() { Id = 0, Name = "-- Các loại tin --" });
                        _data = listMenu;
                        for (int i = _data.Count - 1; i >= 0; i--)
                        {
                            if (!_data[i].isNews && _data[i].Id != 0)
                            {
                                _data.Remove(_data[i]);

                            }
                        }

                    }
                }            
            }
            // Numbers the surviving entries by position. For example, [A, B, header] gives A=1,
            // B=2 and header=0. Any entry with Id 0, including one read from the file, gets 0.
            for(int i=0;i<_data.Count;i++)
            {
                if(_data[i].Id==0)
                {
                    _data[i].index = 0;
                }
                else
                {
                    _data[i].index = i + 1;
                }
            }
            return _data;
        }
    }

    /// <summary>
    /// A menu entry deserialized from the JSON files. Id, isNews and index drive the filtering and
    /// ordering in GetChoice.
    /// </summary>
    public class ChoiceNews
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public bool isNews { get; set; }
        public int index { get; set; }
    }
}
