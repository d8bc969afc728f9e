/*
 * A base wizard page that subclasses complete by overriding PageContent, SetData, GetData and
 * UpdateUI. OnActivate loads data inside a BeginInit/EndInit bracket, refreshes the UI, focuses a
 * control and marks the page active. OnNext, OnBack and OnFinish decide whether the page may be
 * left: they read data back through GetData and turn validation exceptions into a yes or no
 * answer. Shared objects, including the Wizard under the key "Wizard", are passed in through the
 * Objects dictionary.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.ComponentModel;

namespace Dravenex.Windows.Wizard
{
    public class WizardPage : IWizardPage, ISupportInitialize
    {
        #region members

        /// <summary>
        /// A shared keyed bag. The Wizard property reads its "Wizard" entry.
        /// </summary>
        protected ListDictionary objects;
        protected string title;
        protected string caption;
        protected bool allowBack = true;
        protected bool allowNext = true;
        protected bool allowFinish = true;
        protected bool activated;
        /// <summary>
        /// True only while SetData runs inside OnActivate.
        /// </summary>
        protected bool initializing;
        /// <summary>
        /// Name of the element to focus on activation, looked up with FindName in PageContent.
        /// </summary>
        protected string initFocus;

        #endregion

        #region properties

        public virtual ListDictionary Objects
        {
            get { return objects; }
            set { objects = value; }
        }

        /// <summary>
        /// Throws unless overridden. OnActivate reaches it through SetInitialFocus, so every page
        /// that is activated must override it.
        /// </summary>
        public virtual FrameworkElement PageContent
        {
            get { throw (new System.NotSupportedException()); }
        }

        public virtual string Title
        {
            get { return title; }
        }

        public virtual string Caption
        {
            get { return caption; }
        }

        public virtual bool AllowNext
        {
            get { return allowNext; }
        }

        public virtual bool AllowBack
        {
            get { return allowBack; }
        }

        public virtual bool AllowFinish
        {
            get { return allowFinish; }
        }

        public virtual bool Activated
        {
            get { return activated; }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// UpdateUI runs after EndInit, so it sees the loaded data with initializing already false.
        /// activated is set last, so a throw before that point leaves the page inactive.
        /// </summary>
        public virtual void OnActivate()
        {
            BeginInit();
            // Apply any defined initialization to the control
            SetData();
            EndInit();

            UpdateUI();
            SetInitialFocus();

            activated = true;
        }

        /// <summary>
        /// Always allows the page to be deactivated.
        /// </summary>
        public virtual bool OnDeactivate()
        {
            activated = false;
            return true;
        }

        /// <summary>
        /// Next and Finish validate and can block leaving the page. Back never blocks.
        /// </summary>
        public virtual bool OnNext()
        {
            return OnLeavePage(true);
        }

        public virtual bool OnBack()
        {
            return OnLeavePage(false);
        }

        public virtual bool OnFinish()
        {
            return OnLeavePage(true);
        }

        /// <summary>
        /// Cancel is always allowed unless overridden.
        /// </summary>
        public virtual bool OnCancel()
        {
            return true;
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
        }

        /// <summary>
        /// Throws if Objects was never set. It is null when the dictionary has no "Wizard" key.
        /// </summary>
        public Wizard Wizard
        {
            get
            {
                return (Wizard)objects["Wizard"];
            }
        }

        #endregion methods

        #region protected methods

        /// <summary>
        /// The named element is used only if it exists and is both visible and enabled. Otherwise
        /// focus falls back to the whole PageContent.
        /// </summary>
        protected virtual void SetInitialFocus()
        {
            FrameworkElement focusItem = null;
            if (initFocus != null)
            {
                focusItem = PageContent.FindName(initFocus) as FrameworkElement;
                if (focusItem != null)
                {
                    if (!focusItem.IsVisible || !focusItem.IsEnabled)
                        focusItem = null;
                }
            }
            if (focusItem == null)
                focusItem = PageContent;
            focusItem.Focus();
        }

        /// <summary>
        /// Data is read only from an activated page. With bValidate false, as for Back, GetData
        /// still runs without showing messages, and the result is true even when validation failed.
        /// </summary>
        protected virtual bool OnLeavePage(bool bValidate)
        {
            bool bSuccess = true;
            if (activated)
            {
                bSuccess = GetDataAndValidate(bValidate);
            }
            if (bSuccess || !bValidate)
                return true;
            else
                return false;
        }

        /// <summary>
        /// GetData always runs with validation. A warning counts as success only when the shown
        /// message returns Yes. Other exceptions count as failure, and their message is shown as an
        /// error when a message is asked for.
        /// </summary>
        protected virtual bool GetDataAndValidate(bool bShowMessage)
        {
            bool bSuccess = false;
            try 
            { 
                GetData(true); 
                bSuccess = true;
            }
            catch (ControlValidationException vex)
            {
                // sets focus to control with indication of error
                MessageBoxResult mbr = MessageBoxResult.No;
                // mbr stays No when no message is shown, so a warning then counts as failure.
                if(bShowMessage)
                    mbr = vex.HandleException(title);
                if(vex.Failure == ControlValidationException.FailureType.Warning && mbr == MessageBoxResult.Yes)
                    bSuccess = true;
            }
			catch(Exception ex)
			{
				// Other exceptions are wrapped only so they can be displayed. They always count as
				// failure.
				if(bShowMessage)
					new ControlValidationException(ex.Message, ex).HandleException(title);
			}

            return bSuccess;
        }

        protected virtual void SetData()
        {
        }

        /// <summary>
        /// An override reports bad input by throwing, preferably ControlValidationException, whose
        /// Failure type decides whether the user may override it.
        /// </summary>
        protected virtual void GetData(bool validate)
        {
        }

        protected virtual void UpdateUI()
        {
        }

        #endregion
    }
}
