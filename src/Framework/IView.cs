/*
 * Views can be shown, hidden and disposed, and they hold a settable controller reference.
 */
using System;


namespace Galletor.Hunter.Framework
{
    public interface IView : IDisposable
    {
        IController Controller { get; set; }
        bool IsDisposed { get; }

        void Hide();
        void Show();
    }
}
