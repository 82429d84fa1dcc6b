// Stand-in for the VSTO runtime (Microsoft.Office.Tools and Microsoft.Office.Tools.Excel), which is not
// served here: task panes that host a Windows Forms control, and the extended table object with the
// factory that hands it out.
using System;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// A pane beside a document window showing one control; its size is the control's.
    /// </summary>
    public class CustomTaskPane
    {
        private MsoCTPDockPosition mDockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;

        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }

        public UserControl Control { get; }

        public string Title { get; }

        public object Window { get; }

        public event EventHandler DockPositionChanged;

        public MsoCTPDockPosition DockPosition
        {
            get => mDockPosition;
            set
            {
                if (mDockPosition == value)
                    return;
                mDockPosition = value;
                DockPositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Whether the pane is shown; a new pane is hidden.
        /// </summary>
        public bool Visible { get; set; }

        public int Width
        {
            get => Control.Width;
            set => Control.Width = value;
        }

        public int Height
        {
            get => Control.Height;
            set => Control.Height = value;
        }
    }

    public class CustomTaskPaneCollection
    {
        /// <summary>
        /// Makes a pane for the control with the title, shown beside the given document window.
        /// </summary>
        public CustomTaskPane Add(UserControl control, string title, object window) => new CustomTaskPane(control, title, window);
    }
}

namespace Microsoft.Office.Tools.Excel
{
    /// <summary>
    /// The extended view of a worksheet table; one per table, so the same table gives the same object.
    /// </summary>
    public class ListObject
    {
        internal ListObject(Interop.Excel.ListObject inner)
        {
            InnerObject = inner;
        }

        public Interop.Excel.ListObject InnerObject { get; }

        public Interop.Excel.Range DataBodyRange => InnerObject.DataBodyRange;

        public Interop.Excel.Range HeaderRowRange => InnerObject.HeaderRowRange;

        public Interop.Excel.ListRows ListRows => InnerObject.ListRows;

        public Interop.Excel.ListColumns ListColumns => InnerObject.ListColumns;
    }

    /// <summary>
    /// Hands out the extended objects of native ones.
    /// </summary>
    public class ApplicationFactory
    {
        public ListObject GetVstoObject(Interop.Excel.ListObject listObject) =>
            (ListObject)(listObject.VstoObject ?? (listObject.VstoObject = new ListObject(listObject)));
    }
}
