/*
 * Models one expandable menu group as a bindable collection that holds its child rows only while
 * the group is expanded. The constructor wraps each child once into a private list. Setting
 * Expanded to true copies that list in with AddRange, and setting it to false empties the
 * collection, so bound lists see rows appear and vanish. Name, Icon, Id and isNews read straight
 * through to the wrapped Menus.
 */
using MvvmHelpers;
using System.ComponentModel;
using ElriVia.Models;

namespace ElriVia.ViewModels
{
    public class MenuViewModel : ObservableRangeCollection<MenuChildViewModel>, INotifyPropertyChanged
    {
        public MenuViewModel(Menus menus, bool expanded = false)
        {
            Menuls = menus;
            _expanded = expanded;

            foreach (var child in menus.Childs)
            {
                childmenu.Add(new MenuChildViewModel(child));
            }
            // Starting expanded fills the collection directly, because _expanded is already set
            // and the setter would see no change.
            if (expanded)
            {
                AddRange(childmenu, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
            }
        }
        /// <summary>
        /// Leaves Menuls null, so Name, Icon, Id and isNews must not be read until Menuls is
        /// assigned.
        /// </summary>
        public MenuViewModel()
        {
        }

        /// <summary>
        /// Holds every wrapped child for the object's lifetime; the collection itself is only the
        /// visible copy, so collapsing clears the collection and never this list.
        /// </summary>
        MvvmHelpers.ObservableRangeCollection<MenuChildViewModel> childmenu = new MvvmHelpers.ObservableRangeCollection<MenuChildViewModel>();


        bool _expanded;
        public bool Expanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                // Equal values return early, so repeated sets neither notify nor add the children
                // a second time.
                if (_expanded != value)
                {
                    _expanded = value;
                    // StateIcon is derived from Expanded, so both are raised or a bound image
                    // keeps showing the old arrow.
                    OnPropertyChanged(new PropertyChangedEventArgs("Expanded"));
                    OnPropertyChanged(new PropertyChangedEventArgs("StateIcon"));
                    if (_expanded)
                    {
                        AddRange(childmenu, System.Collections.Specialized.NotifyCollectionChangedAction.Add);

                    }
                    else
                    {
                        Clear();
                    }
                }
            }
        }
        public string StateIcon
        {
            get
            {
                // A group with no children shows no arrow in either state, e.g. a group built from
                // an empty child list.
                if (Expanded)
                {
                    if (childmenu.Count == 0)
                        return "";
                    else return "arrow_sub.png";
                }
                else
                {
                    if (childmenu.Count == 0)
                        return "";
                    else return "arrow_plus.png";
                }
            }
        }
        public string Name
        {
            get { return Menuls.Name; }
        }
        public Menus Menuls { get; set; }

        public string Icon { get { return Menuls.Icon; } }

        public int Id { get { return Menuls.Id; } }

        /// <summary>
        /// true if it is news category
        /// </summary>
        public bool isNews { get { return Menuls.isNews; } }
    }
}
