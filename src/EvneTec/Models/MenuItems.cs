/*
 * Holds a menu entry's title, icon string and the target Type linked to it.
 */
using System;

namespace EvneTec.Models
{
    public class MenuItems
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public Type TargetType { get; set; }      
    }
}
