/*
 * Drives a multi-page wizard inside an IWizardWindow by routing the window's events (load, next,
 * back, finish, cancel, close, help) into virtual On* methods. On Next or Back, the current page
 * gets a veto, then CurrentPage changes. Setting CurrentPage runs OnCurrentPageChanged, which
 * deactivates the old page, moves the new page's content into the presenter's Grid, registers its
 * name and starts the page animation. The buttons are disabled during a change and restored from
 * the saved flags once the animation path ends. The constructor creates and wires the window, so
 * overrides of CreateWindow or InitializeWindow run before any subclass constructor body.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dravenex.Windows.Data;
using System.Collections.Specialized;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Interop;
using AlreRo.Transition;

namespace Dravenex.Windows.Wizard
{
    public class Wizard : IDisposable
    {
        protected static int idxAutoPageName = 0;

        protected IWizardWindow window;
        protected WizardPageCollection pages;
        /// <summary>
        /// The constructor stores the wizard itself under the key "Wizard". A dictionary assigned
        /// through Objects replaces this one entirely.
        /// </summary>
        protected ListDictionary objects;

        /// <summary>
        /// -1 means no page is shown yet, so the first assignment of InitialPage, even 0, differs
        /// and fires OnCurrentPageChanged.
        /// </summary>
        protected int currentPage = -1;
        protected int initialPage;

        /// <summary>
        /// finished and cancelled stop OnClosing from turning a later window close into a cancel.
        /// closing stops OnCancel from closing the window a second time.
        /// </summary>
        protected bool finished;
        protected bool cancelled;
        protected bool closing;

        protected bool result;

        protected WizardPageAnimation pageAnimation = WizardPageAnimation.Fade;

        /// <summary>
        /// The high word of RenderCapability.Tier is the WPF rendering tier. When it is zero, the
        /// rotate transition and the delayed button restore are skipped.
        /// </summary>
        protected static int _wpfIndexRate = System.Windows.Media.RenderCapability.Tier >> 16;
        /// <summary>
        /// Gets Whether the save value of The Back button is enabled.
        /// </summary>
        /// <value>
        /// True if is back saved; otherwise, false.
        /// </value>
        private bool IsBackSaved { get; set; }
        /// <summary>
        /// Gets Whether the save value of The Next button is enabled.
        /// </summary>
        /// <value>
        /// True if is next saved; otherwise, false.
        /// </value>
        private bool IsNextSaved { get; set; }
        /// <summary>
        /// Gets Whether the save value of The Finish button is enabled.
        /// </summary>
        /// <value>
        /// True if is finish saved; otherwise, false.
        /// </value>
        private bool IsFinishSaved { get; set; }

        /// <summary>
        /// Pages are added after construction. They should be in place before the window loads,
        /// because OnLoad hands Objects only to the pages present then.
        /// </summary>
        public Wizard()
            : base()
        {
            pages = new WizardPageCollection();
            objects = new ListDictionary();
            objects["Wizard"] = this;

            CreateWindow();
            InitializeWindow();
        }

        /// <summary>
        /// When true, OnLoad activates no page and closes the window right after raising Load, and
        /// OnNewTemplate leaves the presenter content untouched.
        /// </summary>
        public bool PreloadWizard { get; set; }
        public IWizardWindow Window { get { return window; } }
        public WizardPageCollection Pages { get { return pages; } }

        public void SetAnimationEnabled(bool animationEnabled)
        {
            if (window != null)
            {
                IsAnimationEnabled = animationEnabled;
            }
        }

        /// <summary>
        /// Setting a different index calls OnCurrentPageChanged with the previous index. That
        /// handler may write the old index back if the old page refuses to deactivate. Setting the
        /// same value does nothing.
        /// </summary>
        public int CurrentPage
        {
            get { return currentPage; }
            set
            {
                if (value != currentPage)
                {
                    int oldPageIdx = currentPage;
                    currentPage = value;
                    OnCurrentPageChanged(oldPageIdx);
                }
            }
        }

        public bool IsAnimationEnabled { get; set; }

        public int InitialPage
        {
            get { return initialPage; }
            set { initialPage = value; }
        }

        public bool Result
        {
            get { return result; }
            set { result = value; }
        }

        public WizardPageAnimation PageAnimation
        {
            get { return pageAnimation; }
            set { pageAnimation = value; }
        }

        protected virtual string WizardCaption { get { return null; } }
        protected virtual ImageSource WizardIcon { get { return null; } }

        /// <summary>
        /// Blocks until the window closes, then returns result. OnLoad resets result to false, and
        /// only OnFinished sets it to true, unless Result is assigned directly.
        /// </summary>
        public virtual bool ShowDialog()
        {
            window.Window.ShowDialog();
            return result;
        }

        /// <summary>
        /// Setting the Win32 owner through WindowInteropHelper makes the dialog modal to a non-WPF
        /// parent window. The nullable return here is always a plain true or false.
        /// </summary>
        public virtual bool? ShowDialog(IntPtr hWndParent)
        {
            System.Windows.Window win = window.Window;
            WindowInteropHelper wih = new WindowInteropHelper(win);
            wih.Owner = hWndParent;
            win.ShowDialog();
            return result;
        }

        public ListDictionary Objects { get { return objects; } set { objects = value; } }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Out-of-range indices and null titles both give an empty string. For example, the -1 that
        /// GetNextPage returns on the last page gives an empty string.
        /// </summary>
        public string SafeGetPageTitle(int idxPage)
        {
            string pageTitle = string.Empty;
            if (0 <= idxPage && idxPage < Pages.Count)
            {
                IWizardPage page = Pages[idxPage];
                pageTitle = page.Title;
                if (pageTitle == null)
                {
                    pageTitle = string.Empty;
                }
            }

            return pageTitle;
        }

        // Perform next & previous
        public void NextPage()
        {
            OnNext();
        }

        public void PreviousPage()
        {
            OnBack();
        }

        // Declare event handler management methods
        public event EventHandler Load;
        public event EventHandler Next;
        public event EventHandler Back;
        public event EventHandler Finished;
        public event EventHandler Cancel;
        public event EventHandler Help;

        /// <summary>
        /// Returns null when there is no window or the presenter content is not a Grid.
        /// OnCurrentPageChanged dereferences it without checking, so a Grid must be in place first,
        /// which OnNewTemplate provides unless PreloadWizard is set.
        /// </summary>
        protected Grid PageContainer
        {
            get
            {
                Grid container = null;
                if (window != null)
                {
                    container = window.ContentPresenter.Content as Grid;
                }

                return container;
            }
        }

        // Wizard window initialization and event management
        protected virtual void CreateWindow()
        {
            window = new WizardWindow();
        }

        /// <summary>
        /// WizardCaption and WizardIcon are read here, inside the base constructor, so their
        /// overrides cannot rely on fields set by a subclass constructor. A null icon leaves the
        /// window's icon unchanged.
        /// </summary>
        protected virtual void InitializeWindow()
        {
            window.Load += new System.EventHandler(window_Load);
            window.NewTemplate += new System.EventHandler(window_NewTemplate);
            window.Close += new System.EventHandler(window_Close);
            window.Next += new System.EventHandler(window_Next);
            window.Back += new System.EventHandler(window_Back);
            window.Finish += new System.EventHandler(window_Finish);
            window.Cancel += new System.EventHandler(window_Cancel);
            window.Help += new System.EventHandler(window_Help);
            window.WizardCaption = WizardCaption;
            ImageSource icon = WizardIcon;
            if (icon != null)
            {
                window.WizardIcon = icon;
            }
        }

        // Wizard events management
        protected virtual void OnLoad()
        {
            // Resetting the flags lets the same wizard be shown again from a clean state.
            finished = false;
            cancelled = false;
            closing = false;
            result = false;

            // Every page gets the same dictionary, so a value stored by one page is visible to all
            // the others.
            foreach (IWizardPage page in Pages)
            {
                page.Objects = Objects;
            }

            // Lo spostammo X abilitare la visualizzazione preventiva del WIZARD.
            if (!PreloadWizard)
            {
                // This assignment is what shows and activates the first page, through
                // OnCurrentPageChanged.
                CurrentPage = InitialPage;
            }

            if (Load != null)
            {
                Load(this, EventArgs.Empty);
            }

            if (PreloadWizard)
            {
                // In preload mode the window closes right after Load, so ShowDialog returns at
                // once.
                Window.Window.Close();
            }
        }

        protected virtual void OnNewTemplate()
        {
            if (!PreloadWizard)
            {
                // The empty Grid becomes PageContainer. Without it, PageContainer is null and the
                // first page change fails.
                window.ContentPresenter.Content = new Grid();
            }
        }

        protected virtual void OnNext()
        {
            // The page's OnNext acts as a veto: false keeps the current page. The Next event is
            // raised either way, even when the page refused or the wizard is already on the last
            // page.
            if (Pages[currentPage].OnNext())
            {
                if (currentPage < Pages.Count - 1)
                {
                    StartTransitionEffectIfNeeded(RotateDirection.Right);

                    OnNextPage();
                }
            }

            if (Next != null)
            {
                Next(this, EventArgs.Empty);
            }
        }

        protected virtual void OnBack()
        {
            // This mirrors OnNext: the page may veto, there is no move from index 0, and Back is
            // always raised.
            if (Pages[currentPage].OnBack())
            {
                if (currentPage > 0)
                {
                    StartTransitionEffectIfNeeded(RotateDirection.Left);

                    OnPreviousPage();
                }
            }

            if (Back != null)
            {
                Back(this, EventArgs.Empty);
            }
        }

        private void StartTransitionEffectIfNeeded(RotateDirection direction)
        {
            // Swapping in a new Grid with a direction set starts the presenter's rotate
            // transition. This runs before the index changes, so OnCurrentPageChanged sees the new
            // empty Grid as PageContainer while the old content still sits in the released one.
            if (IsAnimationEnabled)
                if (_wpfIndexRate != 0)
                {
                    this.window.ContentPresenter.RotateDirection = direction;
                    
                    this.window.ContentPresenter.Content = new Grid();
                }
        }

        protected virtual void OnFinished()
        {
            // finished is set before Window.Close, so OnClosing, if the close reaches it, does not
            // treat this as a cancel. Finished is raised only after the window is closed.
            Dispose();

            finished = true;
            result = true;

            window.Window.Close();

            if (Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }

        protected virtual void OnCancel()
        {
            // Every page is told about the cancel, not only the current one.
            foreach (IWizardPage page in Pages)
            {
                page.OnCancel();
            }

            Dispose();

            cancelled = true;

            // When the cancel came from the window closing, closing is already true, so Close is
            // not called again.
            if (!closing)
            {
                window.Window.Close();
            }

            if (Cancel != null)
            {
                Cancel(this, EventArgs.Empty);
            }
        }

        protected virtual void OnHelp()
        {
            MessageBox.Show("This feature is not implemented yet");

            if (Help != null)
            {
                Help(this, EventArgs.Empty);
            }
        }

        // Wizard pages management
        protected virtual void OnCurrentPageChanged(int oldPageIdx)
        {
            IWizardPage oldPage = (0 <= oldPageIdx && oldPageIdx < Pages.Count) ? Pages[oldPageIdx] : null;
            if (oldPage != null)
            {
                // OnDeactivate returning false vetoes the change. The field is restored directly
                // rather than through the property, so no second change runs, and the new page is
                // never activated.
                if (oldPage.OnDeactivate() == false)
                {
                    currentPage = oldPageIdx;
                    // With the rotate transition on, the presenter already shows a new Grid, so the
                    // refused page's content moves into it.
                    Panel oldContainer = oldPage.PageContent.Parent as Panel;
                    // The content is moved only when it sits in a Grid other than the current one,
                    // which happens only after a rotate transition.
                    if (oldContainer != null && oldContainer != PageContainer)
                    {
                        MoveToPageContainer(oldPage.PageContent);
                    }
                    return;
                }
            }

            // This leaves at most the last child, the page shown until now, so during a fade the
            // container holds just the old and the new page. It also removes an old page whose
            // fade-out from an earlier change has not finished.
            while (PageContainer.Children.Count > 1)
            {
                PageContainer.Children.RemoveAt(0);
            }

            IWizardPage newPage = (0 <= CurrentPage && CurrentPage < Pages.Count) ? Pages[CurrentPage] : null;
            if (newPage != null)
            {
                window.PageCaption = newPage.Caption ?? string.Empty;

                int idxPreviousPage = GetPreviousPage();
                int idxNextPage = GetNextPage();
                // Back and Next depend on both the page's permission and an existing neighbour.
                // For example, on page 0 of 3, GetPreviousPage gives -1 so Back stays off, and
                // GetNextPage gives 1. The buttons are then disabled so no click lands mid-change,
                // and the animation paths restore these saved values.
                IsBackSaved = newPage.AllowBack && (idxPreviousPage >= 0);
                IsNextSaved = newPage.AllowNext && (idxNextPage >= 0);
                IsFinishSaved = newPage.AllowFinish;
                window.IsBackEnabled = false;
                window.IsNextEnabled = false;
                window.IsFinishEnabled = false;

                window.TitlePreviousPage = SafeGetPageTitle(idxPreviousPage);
                window.TitleNextPage = SafeGetPageTitle(idxNextPage);
                // NaN clears any fixed size so the content stretches to the Grid.
                newPage.PageContent.Width = double.NaN;
                newPage.PageContent.Height = double.NaN;
                // Storyboards find their target by name, so nameless content gets one from the
                // shared counter before being registered in the window's name scope.
                if (string.IsNullOrEmpty(newPage.PageContent.Name))
                {
                    newPage.PageContent.Name = string.Format("WizardPageContent{0}", idxAutoPageName++);
                }
                window.Window.RegisterName(newPage.PageContent.Name, newPage.PageContent);
                MoveToPageContainer(newPage.PageContent);

                // OnActivate runs only after the content is in the container and named.
                newPage.OnActivate();

                // The animation comes last because its storyboards resolve the name registered
                // above.
                BeginPageAnimation(oldPage, newPage);
            }
        }

        /// <summary>
        /// With the rotate transition on, a page's content stays in the Grid that the presenter
        /// let go, so it leaves that Grid before it joins the current one.
        /// </summary>
        private void MoveToPageContainer(FrameworkElement content)
        {
            Panel previousContainer = content.Parent as Panel;
            if (previousContainer != null)
            {
                previousContainer.Children.Remove(content);
            }
            PageContainer.Children.Add(content);
        }

        protected virtual void BeginPageAnimation(IWizardPage oldPage, IWizardPage newPage)
        {
            // Any value other than Fade, including None, takes the no-animation path.
            switch (pageAnimation)
            {
                case WizardPageAnimation.Fade:
                    BeginPageAnimationFade(oldPage, newPage);
                    break;
                case WizardPageAnimation.None:
                default:
                    BeginPageAnimationNone(oldPage, newPage);
                    break;
            }
        }

        protected virtual void BeginPageAnimationNone(IWizardPage oldPage, IWizardPage newPage)
        {
            // The old content is removed at once and the buttons come back right away.
            EndPageAnimation(oldPage, newPage);
            window.IsBackEnabled = IsBackSaved;
            window.IsNextEnabled = IsNextSaved;
            window.IsFinishEnabled = IsFinishSaved;
        }

        protected virtual void BeginPageAnimationFade(IWizardPage oldPage, IWizardPage newPage)
        {
            if (newPage != null)
            {
                // Fade in effect.
                DoubleAnimation opacityInAnimation = new DoubleAnimation();
                opacityInAnimation.From = 0.0;
                opacityInAnimation.To = 1.0;
                opacityInAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                // Storyboard.Begin(window.Window) resolves this target name in the window's name
                // scope, which is why the content was registered there.
                Storyboard.SetTargetName(opacityInAnimation, newPage.PageContent.Name);
                Storyboard.SetTargetProperty(opacityInAnimation, new PropertyPath(UIElement.OpacityProperty));

                Storyboard stb = new Storyboard();
                stb.Children.Add(opacityInAnimation);
                stb.Begin(window.Window);
            }
            if (oldPage != null)
            {
                
                // Fade out effect for transition.
                if (IsAnimationEnabled && _wpfIndexRate != 0) // index indicating the equipment performance curve. 
                {
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
                    {
                        // Restore & repeat button state
                        window.IsBackEnabled = IsBackSaved;
                        window.IsNextEnabled = IsNextSaved;
                        window.IsFinishEnabled = IsFinishSaved;
                    };
                    worker.DoWork += delegate (object sender, DoWorkEventArgs e)
                    {
                        TimeSpan timeSpan = window.ContentPresenter.TransitionDuration + TimeSpan.FromMilliseconds(200);
                        System.Threading.Thread.Sleep(timeSpan);
                    };
                    worker.RunWorkerAsync();
                }
                else
                {
                    // Fade out effect.
                    DoubleAnimation opacityOutAnimation = new DoubleAnimation();
                    opacityOutAnimation.From = 1.0;
                    opacityOutAnimation.To = 0.0;
                    opacityOutAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                    Storyboard.SetTargetName(opacityOutAnimation, oldPage.PageContent.Name);
                    Storyboard.SetTargetProperty(opacityOutAnimation, new PropertyPath(UIElement.OpacityProperty));

                    Storyboard stb = new Storyboard();
                    stb.Children.Add(opacityOutAnimation);

                    // The old content leaves PageContainer only after its 500 ms fade ends, and
                    // the buttons stay disabled until then.
                    stb.Completed += delegate (object sender, EventArgs e)
                    {
                        // Remove ancient fade-out page as transition is over.
                        EndPageAnimation(oldPage, newPage);

                        // Restore & repeat button state
                        window.IsBackEnabled = IsBackSaved;
                        window.IsNextEnabled = IsNextSaved;
                        window.IsFinishEnabled = IsFinishSaved;
                    };



                    stb.Begin(window.Window);
                }
            }
            else
            {
                // Restore button state when no old page is displayed.
                window.IsBackEnabled = IsBackSaved;
                window.IsNextEnabled = IsNextSaved;
                window.IsFinishEnabled = IsFinishSaved;
            }
        }

        protected virtual void EndPageAnimation(IWizardPage oldPage, IWizardPage newPage)
        {
            if (oldPage != null)
            {
                PageContainer.Children.Remove(oldPage.PageContent);
            }
        }

        /// <summary>
        /// Returns -1 past the end; with 3 pages, page 2 gives -1. Overrides can skip pages, and
        /// both OnNextPage and the Next button state go through this method.
        /// </summary>
        public virtual int GetNextPage()
        {
            int idxNextPage = CurrentPage + 1;
            if (idxNextPage >= Pages.Count)
            {
                return -1;
            }
            return idxNextPage;
        }

        public virtual int GetPreviousPage()
        {
            // On page 0 this returns -1. OnBack moves only when currentPage is above 0, and the
            // Back button stays off for -1.
            return CurrentPage - 1;
        }

        protected virtual void OnNextPage()
        {
            CurrentPage = GetNextPage();
        }

        protected virtual void OnPreviousPage()
        {
            CurrentPage = GetPreviousPage();
        }

        // Wizard main window event handlers
        private void window_Load(object sender, EventArgs e)
        {
            OnLoad();
        }

        private void window_NewTemplate(object sender, EventArgs e)
        {
            OnNewTemplate();
        }

        private void window_Close(object sender, EventArgs e)
        {
            // closing is set before OnClosing, so a cancel triggered by the close does not call
            // Window.Close again.
            closing = true;
            OnClosing();
        }

        private void window_Next(object sender, EventArgs e)
        {
            OnNext();
        }

        private void window_Back(object sender, EventArgs e)
        {
            OnBack();
        }

        private void window_Finish(object sender, EventArgs e)
        {
            OnFinishing();
        }

        private void window_Cancel(object sender, EventArgs e)
        {
            OnCancel();
        }

        private void window_Help(object sender, EventArgs e)
        {
            OnHelp();
        }

        // Wizard events handlers
        protected virtual void OnClosing()
        {
            // Closing the window in any way other than Finish or Cancel counts as a cancel.
            if (!finished && !cancelled)
            {
                OnCancel();
            }
        }

        protected virtual void OnFinishing()
        {
            bool allOk = true;

            foreach (IWizardPage page in Pages)
            {
                // The &= operator, unlike &&, still calls OnFinish on every page after one returns
                // false. Any false blocks OnFinished and leaves the window open.
                allOk &= page.OnFinish();
            }

            if (allOk)
            {
                OnFinished();
            }
        }
    }
}
