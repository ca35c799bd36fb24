/*
 * Holds one menu entry's id, title, icon and target type; the target type defaults to this class.
 */
using System;

namespace TalsaVex.MainHome
{
    public class PageUtamaMasterMenuItem
    {
        public string Icon { get; set; } = "";

        public PageUtamaMasterMenuItem()
        {
            TargetType = typeof(PageUtamaMasterMenuItem);
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public bool showIcon
        {
            get
            {
                // Stays false while Icon keeps its empty default.
                return !Icon.Equals("");
            }
        }
        public Type TargetType { get; set; }
    }
}
