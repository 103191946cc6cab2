/*
 * Attaches to a Window and relays its rendered, closing and closed events to the ViewModelBase in
 * its DataContext, which is where the OnLoaded, OnClosing and OnClosed overrides get called. The
 * subscriptions made in OnAttached are removed in OnDetaching.
 */
using System.ComponentModel;
using System.Windows;

using Microsoft.Xaml.Behaviors;

namespace SyraNex.Features.Common
{
    public class WindowBehavior<T> : Behavior<Window>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // ContentRendered serves as the load signal, so the view model's OnLoaded runs after
            // the window's content is first drawn.
            AssociatedObject.ContentRendered += Window_ContentRendered;
            AssociatedObject.Closing += Window_Closing;
            AssociatedObject.Closed += Window_Closed;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ContentRendered -= Window_ContentRendered;
            AssociatedObject.Closing -= Window_Closing;
            AssociatedObject.Closed -= Window_Closed;
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // Each handler acts only when the window is a T and its DataContext is a
            // ViewModelBase; otherwise the event passes through untouched.
            if (sender is T)
            {
                Window window = sender as Window;
                ViewModelBase viewModelBase = window.DataContext as ViewModelBase;
                if (null != viewModelBase)
                {
                    viewModelBase.OnLoadedEvent(window);
                }
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (sender is T)
            {
                Window window = sender as Window;
                ViewModelBase viewModelBase = window.DataContext as ViewModelBase;
                if (null != viewModelBase)
                {
                    // The view model's answer becomes the cancel flag: OnClosing returning true
                    // keeps the window open, while the default false lets it close.
                    e.Cancel = viewModelBase.OnClosingEvent();
                }
            }
        }
        private void Window_Closed(object sender, System.EventArgs e)
        {
            if (sender is T)
            {
                Window window = sender as Window;
                ViewModelBase viewModelBase = window.DataContext as ViewModelBase;
                if (null != viewModelBase)
                {
                    viewModelBase.OnClosedEvent();
                }
            }
        }
    }
}
