/*
 * Contract for the window that hosts a wizard. It exposes the Window, a TransitionPresenter that
 * shows the page content, captions and an icon, enable flags for the Next, Back, Finish, Cancel
 * and Help buttons, and titles for the adjacent pages. Its events cover loading, a new template,
 * closing and each of those buttons.
 */
using System;
using System.Windows;
using System.Windows.Media;
using AlreRo.Transition;

namespace Dravenex.Windows.Wizard
{
    public interface IWizardWindow
    {
        // interface of the Wizard Window

        #region Properties

        Window Window { get; } // window if necessary
        
        /// <summary>
        /// Page content is presented through this control from AlreRo.Transition.
        /// </summary>
        TransitionPresenter ContentPresenter { get; } // TransitionPresenter (Animation utilities)
        string WizardCaption { get; set; } 
        string PageCaption { get; set; }  
        ImageSource WizardIcon { get; set; }
        bool IsNextEnabled { get; set; } 
        bool IsBackEnabled { get; set; }
        bool IsFinishEnabled { get; set; } 
        bool IsCancelEnabled { get; set; } 
        bool IsHelpEnabled { get; set; }
        string TitleNextPage { get; set; }
        string TitlePreviousPage { get; set; }

        #endregion

        #region Event
        
        event EventHandler Load;
        event EventHandler NewTemplate;
        event EventHandler Cancel;
        event EventHandler Close;
        event EventHandler Next;
        event EventHandler Back;
        event EventHandler Finish;
        event EventHandler Help;
        #endregion
    }
}
