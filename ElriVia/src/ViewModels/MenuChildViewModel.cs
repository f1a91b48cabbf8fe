/*
 * Wraps one MenuChild for display in a menu group, passing its category name and type id through
 * read-only and handing back the wrapped child unchanged.
 */
using ElriVia.Models;

namespace ElriVia.ViewModels
{
    public class MenuChildViewModel
    {
        MenuChild _child;
        public MenuChildViewModel(MenuChild child)
        {
            _child = child;
        }
        public string CName
        {
            get { return _child.CategoryName; }
        }
        public int TypeID
        {
            get { return _child.TypeID; }
        }
        public MenuChild Child
        {
            get { return _child; }
        }
    }
}
