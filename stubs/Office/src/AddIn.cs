// Stand-in for the VSTO 3.0 add-in base (Microsoft.Office.Tools.AddIn, Microsoft.Office.Tools.Common.v9.0)
// as it runs a Word add-in, and for the part of the VSTO runtime that loads one: the host gives the
// add-in Word's Application, the add-in's ribbons are created, its generated start-up code runs
// (Initialize, then FinishInitialization, which runs InternalStartup and raises Startup), and
// the ribbons are shown in Word's window as tool bars (through the Word stand-in's hook
// Application.AddToolBar) and get Load.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// Base of a Word add-in's ThisAddIn class.
    /// </summary>
    public class AddIn : IDisposable
    {
        private bool started_;
        private OfficeRibbon[] ribbons_ = new OfficeRibbon[0];
        private readonly List<Control> toolBars_ = new List<Control>();

        /// <summary>The Word application that hosts the add-in.</summary>
        public Microsoft.Office.Interop.Word.Application Application { get; protected set; }

        /// <summary>The add-in's task panes.</summary>
        public CustomTaskPaneCollection CustomTaskPanes { get; private set; }

        /// <summary>Raised by OnStartup, once the add-in's start-up code is wired.</summary>
        public event EventHandler Startup;

        /// <summary>Raised by OnShutdown when the host unloads the add-in.</summary>
        public event EventHandler Shutdown;

        /// <summary>
        /// The host's call: loads the add-in into Word. Sets Application and CustomTaskPanes,
        /// calls Initialize, creates the ribbons (CreateRibbonObjects), calls FinishInitialization
        /// (the generated code runs InternalStartup there and then OnStartup, which raises Startup),
        /// then shows each ribbon and raises its Load.
        /// </summary>
        public void Start(Microsoft.Office.Interop.Word.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            if (started_)
            {
                throw new InvalidOperationException("The add-in is already started.");
            }
            Application = application;
            started_ = true;
            CustomTaskPanes = new CustomTaskPaneCollection(application);

            Initialize();
            ribbons_ = CreateRibbonObjects() ?? new OfficeRibbon[0];
            RibbonReadOnlyCollection.SetLoadedRibbons(ribbons_);
            FinishInitialization();

            foreach (OfficeRibbon ribbon in ribbons_)
            {
                Control toolBar = new RibbonToolStrip(ribbon);
                toolBars_.Add(toolBar);
                application.AddToolBar(toolBar);
                ribbon.RaiseLoad();
            }
        }

        /// <summary>
        /// The host's call when Word closes: raises Shutdown (through OnShutdown), then takes the
        /// add-in's ribbons and panes out of Word's window.
        /// </summary>
        public void Stop()
        {
            if (!started_)
            {
                return;
            }
            OnShutdown();
            CustomTaskPanes.Dispose();
            foreach (Control toolBar in toolBars_)
            {
                if (toolBar.Parent != null)
                {
                    toolBar.Parent.Controls.Remove(toolBar);
                }
                toolBar.Dispose();
            }
            toolBars_.Clear();
            foreach (OfficeRibbon ribbon in ribbons_)
            {
                ribbon.Dispose();
            }
            ribbons_ = new OfficeRibbon[0];
            RibbonReadOnlyCollection.SetLoadedRibbons(ribbons_);
            started_ = false;
        }

        /// <summary>
        /// First step of the start, after Application is set: the generated code initialises the
        /// add-in's fields here.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Last step of the start: the generated code runs InternalStartup here and then calls
        /// OnStartup. By itself it calls OnStartup.
        /// </summary>
        protected virtual void FinishInitialization()
        {
            OnStartup();
        }

        protected virtual void OnStartup()
        {
            if (Startup != null)
            {
                Startup(this, EventArgs.Empty);
            }
        }

        protected virtual void OnShutdown()
        {
            if (Shutdown != null)
            {
                Shutdown(this, EventArgs.Empty);
            }
        }

        /// <summary>The add-in's ribbons; the add-in's generated code overrides this.</summary>
        protected virtual OfficeRibbon[] CreateRibbonObjects()
        {
            return new OfficeRibbon[0];
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
