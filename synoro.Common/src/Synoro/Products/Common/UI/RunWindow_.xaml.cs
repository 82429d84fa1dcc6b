/*
 * Shows the status of a run: StartAndShow sets the optimizing message, starts a timer and shows
 * the window. After the given milliseconds, the tick replaces that message with a
 * finished-and-preparing one. Closing the window raises OnCancel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Synoro.Products.Common.UI
{
    /// <summary>
    /// Window shown while a run is in progress
    /// </summary>
    public partial class RunWindow : synoroWindow
    {
        DispatcherTimer mTimer;
        // For some apps the Run window has a stop button, hence this event.
        public event EventHandler OnCancel;
        public bool KeepOpenOnStop { get; set; }

        public RunWindow() : base()
        {
            InitializeComponent();
            // The output box and the OpenOnStop control start hidden; nothing in this class makes
            // them visible.
            RichTextBox1.Visibility = Visibility.Collapsed;
            OpenOnStop.Visibility = Visibility.Collapsed;
        }

        public void StartProgressBar(int duration)
        {
            // The duration is in milliseconds.
            mTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(duration)
            };
            mTimer.Tick += MTimer_Tick;
            mTimer.Start();
        }

        private void MTimer_Tick(object sender, EventArgs e)
        {
            // Stopping inside the tick makes the timer fire once, so the message is set a single
            // time.
            mTimer.Stop();
            WaitText.Text = "Optimization finished. Preparing output and data for visualization...";
        }

        public void StartAndShow(int duration)
        {
            WaitText.Text = Properties.CommonResources.RunWindow_WaitMessage_Optimizing;
            StartProgressBar(duration);
            Show();
            Activate();
        }

        public void SetOutputText(string outputText)
        {
            RichTextBox1.Document.Blocks.Clear();
            // Blocks separated by blank CRLF lines are shown newest first: "a\r\n\r\nb" becomes
            // "b\n\na". Trim only strips newlines at the ends.
            RichTextBox1.Document.Blocks.Add(
                       new System.Windows.Documents.Paragraph(
                           new System.Windows.Documents.Run(
                               string.Join("\n\n", outputText.Split(new string[] { "\r\n\r\n" }, StringSplitOptions.None).Reverse()).Trim('\n')
                           )
                       )
                   );
        }

        private void RunWin_Closed(object sender, EventArgs e)
        {
            // Any close, not only a stop button, raises OnCancel; with no subscriber nothing
            // happens.
            OnCancel?.Invoke(this, EventArgs.Empty);
        }

        public void SetPreparingMessage()
        {
            WaitText.Text = Properties.CommonResources.RunWindow_WaitMessage_DataPreparing;
        }
    }
}
