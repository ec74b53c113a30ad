/*
 * Displays a window that closes when the user presses Escape or when the message element's
 * mouse-down handler runs; both paths end in Close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Concurrent;

namespace SOFoundation.UserInterface
{
    public sealed partial class wdDemoVersionLimitations : Window
    {
        /// <summary>
        /// Becomes true once the Loaded handler runs and is false before that.
        /// </summary>
        private bool isLoaded;

        public wdDemoVersionLimitations()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            isLoaded = true;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Escape closes the window; this override acts on no other key.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if(e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void myDemoMessage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
