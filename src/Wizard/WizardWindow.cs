/*
 * Hosts a templated wizard window and passes its window-state and navigation commands on to the
 * code that drives the pages. The static constructor creates routed commands and registers
 * class-level bindings. These send each command to a protected virtual method, which either
 * changes the window state or raises the public event of the same name. Captions, icon, enable
 * flags and button titles are properties that raise change notifications, and the window sets
 * itself as DataContext so the template binds to them. OnApplyTemplate finds the header panel,
 * whose mouse handlers drag the window; Escape either undoes a drag or raises Cancel. Construction
 * order matters: theme, then InitializeComponent, then PostInitializeComponent, which hooks the
 * Loaded, Closing and KeyDown handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Input;

using Dravenex.Diagnostics;
using System.Windows.Interop;

using AlreRo.Transition;

namespace Dravenex.Windows.Wizard
{
    /// <summary>
    /// shows a wizard
    ///     TopLeft:      Icon of the active task (selection, preview, printing)
    ///                           Caption
    ///                           Step detail (comment)
    ///     TopRight:     Minimize,Maximize/Restore,Close window
    ///     
    ///     Body:         Content of the wizard, this content is specific to the active task
    ///     
    ///     BottomLeft:   Help,Cancel
    ///     BottomRight:  Back,Next/Print/Save&Print and every other action allowed to succeed the task
    ///                   depending of the active page
    ///     
    /// </summary>
    [TemplatePart( Name = "PART_ContentPresenter", Type = typeof(TransitionPresenter) )]
    [TemplatePart( Name = "PART_WizardHeader", Type = typeof(Panel) )]
    public partial class WizardWindow : Window, IWizardWindow, INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// Window-state commands. The class bindings registered in the static constructor route
        /// them to handlers that change WindowState or close the window, so template buttons can
        /// target them without per-instance bindings.
        /// </summary>
        public static readonly RoutedCommand WndMinimizeCommand;
        public static readonly RoutedCommand WndMaximizeCommand;
        public static readonly RoutedCommand WndRestoreCommand;
        public static readonly RoutedCommand WndCloseCommand;

        // Navigation
        public static readonly RoutedCommand NextCommand;
        /// <summary>
        /// Like NextCommand above, each navigation command ends in a virtual On... method that
        /// raises the matching event.
        /// </summary>
        public static readonly RoutedCommand BackCommand;
        public static readonly RoutedCommand FinishCommand;
        public static readonly RoutedCommand CancelCommand;
        public static readonly RoutedCommand HelpCommand;


        #region Control Template

        /// <summary>
        /// Template parts are assigned in OnApplyTemplate and stay null until a template is
        /// applied, or when the template lacks the part or gives it another type.
        /// </summary>
        protected System.Windows.Controls.Panel _wizardHeader;
        protected TransitionPresenter _contentPresenter;

        #endregion

        #region Displacement
        /// <summary>
        /// Pointer and window position at the start of a header drag, in screen pixels and in the
        /// device-independent units of Left and Top. Escape restores _PosiDrag0.
        /// </summary>
        protected Point _MouseDrag0;
        protected Point _PosiDrag0;

        #endregion

        #region A p p e a r a n c e

        /// <summary>
        /// Captions start empty, not null, so bound text shows blank before a caption is set.
        /// </summary>
        protected string _wizardCaption = string.Empty;
        protected string _pageCaption = string.Empty;
        /// <summary>
        /// Each instance builds its own default icon; assigning WizardIcon replaces it.
        /// </summary>
        protected ImageSource _wizardIcon = new BitmapImage( new Uri("/BelroZa;component/Resources/IcoWizard.png",UriKind.RelativeOrAbsolute));
        #endregion

        #region Window's buttons
        /// <summary>
        /// Image sets for the window buttons are created only by the parameterless constructor.
        /// </summary>
        protected WizardButtons _windowMaximize ;
        protected WizardButtons _windowRestore ;
        protected WizardButtons _windowClose ;
        #endregion

        #region Enabled Create/Next/Back/Save&Print
        /// <summary>
        /// All flags start true. IsCancelEnabled also decides whether Escape raises Cancel.
        /// </summary>
        protected bool _isNextEnabled = true;
        protected bool _isBackEnabled = true;
        protected bool _isFinishEnabled = true;
        protected bool _isCancelEnabled = true;
        protected bool _isHelpEnabled = true;
        #endregion

        #region Titles
        protected string _titleNextPage = string.Empty;
        protected string _titlePreviousPage = string.Empty;
        #endregion

        #region Theme Management

        /// <summary>
        /// Static, so it is shared by every WizardWindow; InitializeTheme sets it the first time it
        /// runs.
        /// </summary>
        protected static bool bThemeInitialized=false;
        /// <summary>
        /// Loaded by the first window and merged into every window's Resources.
        /// </summary>
        private static ResourceDictionary resTheme;

        #endregion
        #endregion 
        
        #region  Construction _ I n i t i a l i z a t i o n _ D e s t r u c t i o n 

        /// <summary>
        /// Runs once, before the first instance is created. The commands must exist before the
        /// CommandBinding objects that reference them are built below.
        /// </summary>
        static WizardWindow()
        {
            WndMinimizeCommand = new RoutedCommand("WndMinimize",typeof(WizardWindow));
            WndMaximizeCommand = new RoutedCommand("WndMaximize",typeof(WizardWindow));
            WndRestoreCommand = new RoutedCommand("WndRestore",typeof(WizardWindow));
            WndCloseCommand = new RoutedCommand("WndClose",typeof(WizardWindow));

            NextCommand = new RoutedCommand("Next",typeof(WizardWindow));
            BackCommand = new RoutedCommand("Back",typeof(WizardWindow));
            FinishCommand = new RoutedCommand("Finish",typeof(WizardWindow));
            CancelCommand = new RoutedCommand("Cancel",typeof(WizardWindow));
            HelpCommand = new RoutedCommand("Help",typeof(WizardWindow));

            // Makes WPF look up the default style keyed by typeof(WizardWindow), which supplies
            // the template with the PART_ elements.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardWindow),new FrameworkPropertyMetadata(typeof(WizardWindow)));

            // Catch the command on master
            CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(WndMinimizeCommand,new ExecutedRoutedEventHandler(OnWndMinimizeCommand)));
           // Class bindings route a command to the WizardWindow it reaches. No CanExecute handler
           // is given, so button enabling rests on the Is...Enabled properties through the
           // template.
           CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(WndMaximizeCommand,new ExecutedRoutedEventHandler(OnWndMaximizeCommand)));
            CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(WndRestoreCommand,new ExecutedRoutedEventHandler(OnWndRestoreCommand)));
            CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(WndCloseCommand,new ExecutedRoutedEventHandler(OnWndCloseCommand)));

            CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(NextCommand,new ExecutedRoutedEventHandler(OnNextCommand)));
            CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(BackCommand,new ExecutedRoutedEventHandler(OnBackCommand)));
            CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(FinishCommand,new ExecutedRoutedEventHandler(OnFinishCommand)));
            CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(CancelCommand,new ExecutedRoutedEventHandler(OnCancelCommand)));
            CommandManager.RegisterClassCommandBinding(typeof(WizardWindow),new CommandBinding(HelpCommand,new ExecutedRoutedEventHandler(OnHelpCommand)));
        }

        /// <summary>
        /// The image sets are created before the theme and InitializeComponent, so they exist when
        /// bindings first read them. The theme is merged before InitializeComponent, so it is
        /// already in Resources when the markup loads.
        /// </summary>
        public WizardWindow():base()
        {
            // Arguments go in the order active, hover, pressed, disabled; the Inactive image
            // becomes Disabled.
            _windowMaximize = new WizardButtons( 
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndMaximizeActive.png",UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndMaximizeHover.png" ,UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndMaximizePressed.png",UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndMaximizeInactive.png",UriKind.RelativeOrAbsolute)));    
            _windowRestore = new WizardButtons( 
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndRestoreActive.png" ,UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndRestoreHover.png"  ,UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndRestorePressed.png" ,UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndRestoreInactive.png" ,UriKind.RelativeOrAbsolute)));   
            _windowClose = new WizardButtons( 
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndCloseActive.png" ,UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndCloseHover.png"  ,UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndClosePressed.png" ,UriKind.RelativeOrAbsolute)),
                new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndCloseInactive.png" ,UriKind.RelativeOrAbsolute)));   
            
            InitializeTheme();
            InitializeComponent();
            PostInitializeComponent();
            
        }

        /// <summary>
        /// Runs only InitializeComponent and PostInitializeComponent. A window built this way has
        /// no theme merge and returns null from WindowMaximize, WindowRestore and WindowClose.
        /// </summary>
        public WizardWindow(IWizardWindow wizContent):base()
        {
        	InitializeComponent();
        	PostInitializeComponent();
        }

        /// <summary>
        /// Must run once per instance, because a second call would add duplicate Loaded, Closing
        /// and KeyDown handlers. DataContext = this makes plain bindings resolve against the
        /// properties below.
        /// </summary>
        protected void PostInitializeComponent()
        {
            Loaded += new RoutedEventHandler(Window_Loaded);
            Closing += new CancelEventHandler(Window_Closing);
            KeyDown += new KeyEventHandler(Window_KeyDown);
            DataContext = this;
        }
        
        /// <summary>
        /// Does nothing when no one subscribes. The setters call it only when the value actually
        /// changes.
        /// </summary>
        protected virtual void OnPropertyChanged(string name)
        {
        	if (PropertyChanged!=null)
                PropertyChanged(this,new PropertyChangedEventArgs(name));
        }

        #endregion
       
        #region Event Management
        /// <summary>
        /// Each event is raised with EventArgs.Empty by its protected virtual On... method. Close
        /// is raised from the Closing event, so it fires before closing completes.
        /// </summary>
        public event EventHandler Load;
        /// <summary>
        /// Raised at the end of OnApplyTemplate, after the template parts have been looked up.
        /// </summary>
        public event EventHandler NewTemplate;
        public event EventHandler Close;
        public event EventHandler Next;
        public event EventHandler Back;
        public event EventHandler Finish;
        public event EventHandler Cancel;
        public event EventHandler Help;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion 

        #region Acceder to these members by DataBinding

        /// <summary>
        /// Returns the instance itself, giving callers of IWizardWindow access to the underlying
        /// Window.
        /// </summary>
        public Window Window
        {
            get { return this; }
        }

        public WizardButtons WindowMaximize
        {
            get { return _windowMaximize; }
        }

        public WizardButtons WindowRestore
        {
            get { return _windowRestore; }
        }

        public WizardButtons WindowClose
        {
            get { return _windowClose; }
        }

        /// <summary>
        /// Each read builds a new BitmapImage from the close button's active-image URI.
        /// </summary>
        public ImageSource WindowCloseActive 
        {
             get { return new BitmapImage(new Uri("/BelroZa;component/Resources/BtnWndCloseActive.png",UriKind.RelativeOrAbsolute)); }
        }
       
        /// <summary>
        /// Null until OnApplyTemplate finds a TransitionPresenter named PART_ContentPresenter.
        /// </summary>
        public TransitionPresenter ContentPresenter
        {
            get { return _contentPresenter; }
        }

        /// <summary>
        /// For strings, != compares text, so assigning equal text raises no notification.
        /// </summary>
        public string WizardCaption
        {
            get { return _wizardCaption; }
            set { if (value != _wizardCaption)
            {
                _wizardCaption = value;
                OnPropertyChanged("WizardCaption");
            }}
        }

        /// <summary>
        /// Always Collapsed; there is no setter.
        /// </summary>
        public Visibility DebugMessageVisibility
        {
            get { return Visibility.Collapsed; }
        }

        public string PageCaption
        {
            get { return _pageCaption; }
            set { if (value != _pageCaption)
            {
                _pageCaption = value;
                OnPropertyChanged("PageCaption");
            }}
        }

        /// <summary>
        /// ImageSource is compared by reference, so a new image loaded from the same URI still
        /// counts as a change and notifies.
        /// </summary>
        public ImageSource WizardIcon
        {
            get { return _wizardIcon; }
            set
            {
                if (value != _wizardIcon)
                {
                    _wizardIcon = value;
                    OnPropertyChanged("WizardIcon");
                }
            }
        }

        /// <summary>
        /// Each enable flag notifies only on a real change, so repeated assignment of the same
        /// value costs no binding update.
        /// </summary>
        public bool IsNextEnabled
        {
            get { return _isNextEnabled; }
            set
            {
                if (value != _isNextEnabled)
                {
                    _isNextEnabled = value;
                    OnPropertyChanged("IsNextEnabled");
                }
            }
        }

        public bool IsBackEnabled
        {
            get { return _isBackEnabled; }
            set
            {
                if (value != _isBackEnabled)
                {
                    _isBackEnabled = value;
                    OnPropertyChanged("IsBackEnabled");
                }
            }
        }

        public bool IsFinishEnabled
        {
            get { return _isFinishEnabled; }
            set
            {
                if (value != _isFinishEnabled)
                {
                    _isFinishEnabled = value;
                    OnPropertyChanged("IsFinishEnabled");
                }
            }
        }

        public bool IsCancelEnabled
        {
            get { return _isCancelEnabled; }
            set
            {
                if (value != _isCancelEnabled)
                {
                    _isCancelEnabled = value;
                    OnPropertyChanged("IsCancelEnabled");
                }
            }
        }

        public bool IsHelpEnabled
        {
            get { return _isHelpEnabled; }
            set
            {
                if (value != _isHelpEnabled)
                {
                    _isHelpEnabled = value;
                    OnPropertyChanged("IsHelpEnabled");
                }
            }
        }

        /// <summary>
        /// Titles are compared as text, like the captions above.
        /// </summary>
        public string TitleNextPage
        {
            get { return _titleNextPage; }
            set
            {
                if (value != _titleNextPage)
                {
                    _titleNextPage = value;
                    OnPropertyChanged("TitleNextPage");
                }
            }
        }

        public string TitlePreviousPage
        {
            get { return _titlePreviousPage; }
            set
            {
                if (value != _titlePreviousPage)
                {
                    _titlePreviousPage = value;
                    OnPropertyChanged("TitlePreviousPage");
                }
            }
        }
       
        #endregion

        #region Layoutrelated members
 
        /// <summary>
        /// Can run more than once when the template is replaced. Handlers are removed from the old
        /// header before the new parts are looked up, so an old panel cannot keep moving the
        /// window. If the header is missing, dragging is simply disabled. NewTemplate is raised
        /// last, so subscribers see the new parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Delete the events 
            if (_wizardHeader != null)
            {
                // Removing a freshly created delegate works because delegate equality compares
                // target and method.
                _wizardHeader.MouseLeftButtonDown -= new MouseButtonEventHandler(WizardHeader_MouseLeftButtonDown);
                _wizardHeader.MouseMove -= new MouseEventHandler(WizardHeader_MouseMove);
                _wizardHeader.MouseLeftButtonUp -= new MouseButtonEventHandler(WizardHeader_MouseLeftButtonUp);
            }

            _wizardHeader = GetTemplateChild("PART_WizardHeader") as Panel;
            _contentPresenter = GetTemplateChild("PART_ContentPresenter") as TransitionPresenter;

            if (_wizardHeader != null)
            {
                _wizardHeader.MouseLeftButtonDown += new MouseButtonEventHandler(WizardHeader_MouseLeftButtonDown);
                _wizardHeader.MouseMove += new MouseEventHandler(WizardHeader_MouseMove);
                _wizardHeader.MouseLeftButtonUp += new MouseButtonEventHandler(WizardHeader_MouseLeftButtonUp);
            }
            if (NewTemplate != null)
                NewTemplate(this, EventArgs.Empty);
        }

        /// <summary>
        /// The drag anchors are taken in screen coordinates because the window moves under the
        /// pointer, so positions relative to the window would shift on every move. Example: press
        /// at screen (500,300) with the window at (100,50), move to (520,310), offset (20,10),
        /// window goes to (120,60). The offset is converted from pixels to device-independent units,
        /// so the window follows the pointer at any display scaling.
        /// </summary>
        private void WizardHeader_MouseLeftButtonDown( object sender, MouseButtonEventArgs e)
        {
            _MouseDrag0 = this.PointToScreen(e.MouseDevice.GetPosition(this));
            _PosiDrag0 = new Point(Left, Top);
            // Mouse capture keeps MouseMove and MouseLeftButtonUp going to the header even when a
            // fast drag leaves it. Handled stops the press from bubbling further.
            _wizardHeader.CaptureMouse();
            e.Handled = true;
        }

        private void WizardHeader_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves the window only while the header holds capture, that is, between the press and
            // the release or Escape.
            if (_wizardHeader.IsMouseCaptured)
            {
                MoveWithPointer(e);
                e.Handled = true;
            }
        }

        private void WizardHeader_MouseLeftButtonUp( object sender, MouseButtonEventArgs e)
        {
            if (_wizardHeader.IsMouseCaptured)
            {
                // The final position is applied before capture is released, so the last movement
                // is not lost.
                MoveWithPointer(e);
                _wizardHeader.ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Moves the window from its drag start by the pointer's offset, converted from pixels to
        /// device-independent units.
        /// </summary>
        private void MoveWithPointer(MouseEventArgs e)
        {
            // The screen-point difference is in pixels, and TransformFromDevice scales it to
            // device-independent units. At 150% scaling, a 30-pixel move becomes 20 units.
            Vector offset = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(this.PointToScreen(e.MouseDevice.GetPosition(this)) - _MouseDrag0);
            Left = _PosiDrag0.X + offset.X;
            Top = _PosiDrag0.Y + offset.Y;
        }

        #endregion 

        #region Life cycle

        /// <summary>
        /// A subclass that overrides one of these On... methods without calling base stops the
        /// matching event from being raised.
        /// </summary>
        protected virtual void OnLoad()
        {
            if (Load!=null)
                Load(this,EventArgs.Empty);
        }

        protected virtual void OnClose()
        {
            if (Close!=null)
                Close(this,EventArgs.Empty);
        }

        protected virtual void OnNext()
        {
            if (Next!=null)
                Next(this,EventArgs.Empty);
        }

        protected virtual void OnBack()
        {
            if (Back!=null)
                Back(this,EventArgs.Empty);
        }

        protected virtual void OnFinish()
        {
            if (Finish!=null)
                Finish(this,EventArgs.Empty);
        }

        protected virtual void OnCancel()
        {
            if (Cancel!=null)
                Cancel(this,EventArgs.Empty);
        }

        protected virtual void OnHelp()
        {
            if (Help!=null)
                Help(this,EventArgs.Empty);
        }


        // Command handlers
        private static void OnWndMinimizeCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow) target).OnWindowMinimize();
        }
        /// <summary>
        /// The static handlers receive the WizardWindow whose class binding caught the command, so
        /// the cast holds for it and for subclasses.
        /// </summary>
        private static void OnWndMaximizeCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow) target).OnWindowMaximize();
        }
        private static void OnWndRestoreCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow) target).OnWindowRestore();
        }
        private static void OnWndCloseCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow) target).OnWindowClose();
        }

        /// <summary>
        /// Because navigation goes through virtual methods, a subclass can intercept Next, Back,
        /// Finish, Cancel and Help before the events fire.
        /// </summary>
        private static void OnNextCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow)target).OnNext();
        }     
        private static void OnBackCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow)target).OnBack();
        }
        private static void OnFinishCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow)target).OnFinish();
        }
        private static void OnCancelCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow)target).OnCancel();
        }
        private static void OnHelpCommand(object target, ExecutedRoutedEventArgs e)
        {
            ((WizardWindow)target).OnHelp();
        }

        /// <summary>
        /// Clamps the window into the primary display's working area, which is in device-independent
        /// units like Left and Top and excludes the taskbar. Right and bottom are checked last, so a
        /// window larger than the area ends up with its left or top edge off-screen. Example: area
        /// 0..1920, width 2000, then Left becomes -80. The clamp runs before Load, so Load handlers
        /// see the final position.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Rect rRect = SystemParameters.WorkArea;
            if (Left < rRect.Left)
            {
                Left = rRect.Left;
            }
            if (Top < rRect.Top)
            {
                Top = rRect.Top;
            }
            // ActualWidth and ActualHeight hold the laid-out size, which is known by the time
            // Loaded runs.
            if (Left + ActualWidth > rRect.Right)
            {
                Left = rRect.Right - ActualWidth;
            }
            if (Top + ActualHeight > rRect.Bottom)
            {
                Top = rRect.Bottom - ActualHeight;
            }
            OnLoad();
            
            Trace.StopWatchReportIndent("ShowWizard","Complete time of showing the wizard");
        }

        /// <summary>
        /// OnClose runs on every Closing, including closes started by OnWindowClose.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OnClose();
        }

        /// <summary>
        /// Ctrl+S with the left Ctrl key returns at once without being handled. Escape during a
        /// header drag puts the window back and ends the drag. Otherwise Escape raises Cancel only
        /// while IsCancelEnabled is true, and leaves the key unhandled. Every other key passes
        /// through untouched.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.S && e.KeyboardDevice.IsKeyDown(Key.LeftCtrl))
            {
                return;
            }
            if (e.Key == Key.Escape)
            {
                if (_wizardHeader != null && _wizardHeader.IsMouseCaptured)
                {
                    // Restoring the position saved at the press undoes the whole drag. Releasing
                    // capture then stops the move handlers.
                    Left = _PosiDrag0.X;
                    Top = _PosiDrag0.Y;
                    _wizardHeader.ReleaseMouseCapture();
                    e.Handled = true;
                }
                else
                    if (IsCancelEnabled)
                        OnCancel();
                return;
            }
            return;
        }

        /// <summary>
        /// The window-state handlers are virtual, so a subclass can change how the window responds
        /// to the window buttons.
        /// </summary>
        protected virtual void OnWindowMinimize()
        {
            WindowState = WindowState.Minimized;
        }

        protected virtual void OnWindowMaximize()
        {
            WindowState = WindowState.Maximized;
        }

        protected virtual void OnWindowRestore()
        {
            WindowState = WindowState.Normal;
        }

        /// <summary>
        /// The class declares an event named Close, which hides the inherited method, so the base
        /// qualifier is needed to reach Window.Close. Closing then fires, which raises this class's
        /// Close event.
        /// </summary>
        protected virtual void OnWindowClose()
        {
           base.Close(); 
        }

        #endregion

        protected void SaveScreenShot(string filePath)
        {

        }

        /// <summary>
        /// The flag is static and set before the merge, so only the first window built through the
        /// parameterless constructor loads the theme. Each such window merges it into its own
        /// Resources.
        /// </summary>
        protected void InitializeTheme()
        {
            // Load theme only one time in whole application
            if (!bThemeInitialized)
            {
                bThemeInitialized = true;
                Uri uriTheme = new Uri("/PresentationFramework.Aero;V3.0.0.0;31bf3856ad364e35;component\\themes/aero.normalcolor.xaml", UriKind.Relative);
                resTheme = new ResourceDictionary();
                resTheme.Source = uriTheme;
            }
            Resources.MergedDictionaries.Add(resTheme);
        }

        #region Unload imagesources, help garbage collection

        /// <summary>
        /// Clears the images held by each button set. The null checks cover windows built through
        /// the constructor that never creates the sets.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_windowClose != null)
                _windowClose.ReleaseImageSources();
            if (_windowMaximize != null)
                _windowMaximize.ReleaseImageSources();
            if (_windowRestore != null)
                _windowRestore.ReleaseImageSources();

            
        }

        #endregion

    }

    #region A u x i l i a r y    C l a s s 

    /// <summary>
    /// Holds one image for each visual state of a window button, exposed as plain properties for
    /// template bindings. It raises no change notification, so bound elements keep the images they
    /// read when the binding was made.
    /// </summary>
    public class WizardButtons
    {      
        public WizardButtons( ImageSource active, 
                              ImageSource hover,
                              ImageSource pressed ,
                              ImageSource disabled   )
        {
            Active = active ;
            Hover = hover ;
            Pressed = pressed ;
            Disabled = disabled ;
        }
        public ImageSource Active { get; set; }
        public ImageSource Hover { get; set; }
        public ImageSource Pressed { get; set; }
        public ImageSource Disabled { get; set; }
        
        /// <summary>
        /// Drops this object's references to all four images; any other holder of those images
        /// keeps its own reference.
        /// </summary>
        public void ReleaseImageSources()
        {
            Active = null;
            Hover = null;
            Pressed = null;
            Disabled = null;
        }
    }

    #endregion
}
