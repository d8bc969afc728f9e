/*
 * Contract for one wizard step: a shared Objects dictionary, its content, titles, which navigation
 * moves it allows, and activation and navigation hooks that return bool.
 */
using System.Collections.Specialized;
using System.Windows;

namespace Dravenex.Windows.Wizard
{
    public interface IWizardPage
    {
        ListDictionary Objects { get; set; }
        FrameworkElement PageContent { get; }
        string Title { get; }
        string Caption { get; }
        bool AllowNext { get; }
        bool AllowBack { get; }
        bool AllowFinish { get; }
        bool Activated { get; }
        void OnActivate();
        bool OnDeactivate();
        bool OnNext();
        bool OnBack();
        bool OnFinish();
        bool OnCancel();

    }
}
