/*
 * Models a menu entry with its child entries, each child being a category name and a type ID. Both
 * classes offer a parameterless constructor and one that fills the main fields.
 */
using System.Collections.Generic;

namespace ElriVia.Models
{
    public class MenuChild
    {
        public string CategoryName { get; set; }
        public int TypeID { get; set; }
        public MenuChild() { }
        public MenuChild(string name, int typeID)
        {
            CategoryName = name;
            TypeID = typeID;
        }
    }

    public class Menus
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public string Icon { get; set; }
        public int Sort { get; set; }
        public bool isNews { get; set; }
        public List<MenuChild> Childs { get; set; }
        public bool showMenu { get; set; }
        public bool IsVisible { get; set; }
        public Menus() { }
        /// <summary>
        /// Sort, showMenu and IsVisible are not set here and stay 0, false and false until
        /// assigned.
        /// </summary>
        public Menus(string name, List<MenuChild> childs, string icon, int id, bool isnews)
        {
            Name = name;
            Childs = childs;
            Icon = icon;
            Id = id;
            isNews = isnews;
        }
    }
}
