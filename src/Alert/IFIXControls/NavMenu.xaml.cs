/*
 * Fills a list box with menu entries from the client cache and reports a selection by storing the
 * chosen entry in SelectedMenu and then raising MenuItemClick with null arguments, so handlers
 * must read SelectedMenu.
 */
using SYTERIA.Data;
using SYTERIA.IFIXControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// Interaction logic for NavMenu.xaml
    /// </summary>
    public partial class NavMenu : UserControl
    {
        public NavMenu()
        {
            InitializeComponent();

            LoadMenuItem();
        }

        private void LoadMenuItem()
        {
            try
            {
                // Any exception while loading is swallowed, so the menu can come up empty or
                // partly filled.
                IList<MenuMappingModel> menus = ClientCache.Instance.MenuMappingList;
                if (menus != null && menus.Count > 0)
                {
                    foreach (MenuMappingModel menu in menus)
                    {
                        MyListBoxItem item = new MyListBoxItem();
                        item.Content = menu.Title;
                        // The model is kept in Tag so the selection handler can recover it.
                        item.Tag = menu;
                        this.mylist.Items.Add(item);
                    }
                }
            }
            catch
            {
            }
        }

        public MenuMappingModel SelectedMenu { get; set; }

        public event EventHandler MenuItemClick;

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MyListBoxItem item = mylist.SelectedItem as MyListBoxItem;

            if (item != null)
            {
                MenuMappingModel menu = item.Tag as MenuMappingModel;
                if (menu != null)
                {
                    // Set before the event fires, because the event carries no data of its own.
                    this.SelectedMenu = menu;
                    if (MenuItemClick != null)
                        MenuItemClick(null, null);
                }
            }
        }
    }
}
