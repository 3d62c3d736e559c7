/*
 * Holds one entry of the page number strip, whether as a page label or an ellipsis, and raises
 * PageSelected whenever IsCurrentPage is set to true.
 */
using System;

namespace SYTERIA.Alert.IFIXControls
{
    public class PageItem
    {
        public PageItem(string page, bool isCurrentPage, bool isClickable)
        {
            // Fields are assigned directly, so building an item as current raises no event.
            this.page = page;
            this.isCurrentPage = isCurrentPage;
            this.isClickable = isClickable;
        }

        private string page;

        public string Page
        {
            get { return page; }
            set { page = value; }
        }

        private bool isCurrentPage;

        public bool IsCurrentPage
        {
            get { return isCurrentPage; }
            set { 
                isCurrentPage = value;
                // Setting true raises PageSelected each time, even if the item was already
                // current, while false raises nothing.
                if (value)
                {
                    EventHandler handler = PageSelected;
                    if (handler != null)
                        handler(this, new EventArgs());
                }
            }
        }

        private bool isClickable;

        public bool IsClickable
        {
            get { return isClickable; }
            set { isClickable = value; }
        }
        
        public event EventHandler PageSelected;
    }
}
