using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Synoro.Products.Common.Properties;
using Synoro.Products.Common.Util;

namespace Synoro.Products.Common.Optimizer
{
    /// <summary>
    /// Delegate to be invoked when a optimizer has finished.
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">The event data</param>
    public delegate void OptimizerFinished(Object sender, RunWorkerCompletedEventArgs e);

    /// <summary>
    /// Delegate to be invoked when the output of the optimizer is available.
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">The event data</param>
    public delegate void OptimizerOutputAvailable(Object sender, EventArgs e);

    /// <summary>
    /// Abstract class for the wrappers for various optimizer processes, i.e. the heuristics simulator and the simulated annealing and the network configuration optimizer.
    /// This class is used to standardize the optimizer integration.
    /// </summary>
    public abstract class AbstractOptimizerWrapper : IDisposable
    {
        /// <summary>
        /// The planner settings
        /// </summary>
        protected AbstractPlannerSettings mPlannerSettings;

        /// <summary>
        /// Process of the optimizer - null if not yet started.
        /// </summary>
        protected Process mProcess;
        /// <summary>
        /// Guards Kill so it is not attempted again once the process is known to have ended.
        /// </summary>
        protected bool mProcessExited = false;

        /// <summary>
        /// The files and their streams.
        /// </summary>
        protected DataFiles mDataFiles;

        /// <summary>
        /// The background worker.
        /// </summary>
        protected BackgroundWorker mWorker = new BackgroundWorker();

        /// <summary>
        /// The output of the optimizer if a license error occurs
        /// </summary>
        protected String mProcessOutput;

        /// <summary>
        /// Indicates if the optimizer is currently running.
        /// </summary>
        protected bool mOptimizerRunning;

        /// <summary>
        /// The timeout value for the optimizer in milliseconds.
        /// </summary>
        /// <remarks>
        /// Together with the 3 seconds start-up time of the optimizer, the timeout = 3s + #solverunits * 1.5s.
        /// Was determined by running ~100 requests with the HS - the request times are mostly below 0.5s maximum 0.75s.
        /// (minute number of solving units was 6, maximum 30 (in connection with the request times))
        /// </remarks>
        private int mStartUptime;


        public String ProcessOutput
        {
            get { return mProcessOutput; }
        }

        /// <summary>
        /// Checks if the optimizer is still running.
        /// </summary>
        /// <returns>True, if the optimizer is running, otherwise false.</returns>
        public bool IsOptimizerRunning
        {
            get { return mOptimizerRunning; }
        }

        /// <summary>
        /// Indicates if the last optimization was successful.
        /// </summary>
        public bool OptimizationSuccess { get; private set; }

        public event OptimizerFinished OnFinished;
        public event OptimizerOutputAvailable OnOutputAvailable;

        /// <summary>
        /// The original exit code of the last optimization process.
        /// </summary>
        public int OptimizerExitCode { get; private set; }

        /// <summary>
        /// Specifies if the last optimization failed because of a license error.
        /// </summary>
        public bool LicenseError { get; private set; }
        /// <summary>
        /// Holds the timeout in milliseconds that was exceeded, and stays 0 when the run ended in
        /// time.
        /// </summary>
        public int TimeoutError { get; private set; }

        /// <summary>
        /// Set to "Test" only when the optimizer exits with code 1.
        /// </summary>
        public string ProcessKilled { get; private set; }

        public int Timeout { get; private set; }

        public int StartupTime
        {
            get { return mStartUptime; }
            set
            {
                mStartUptime = value;
                // Timeout is derived here so it stays in sync with the start-up time, e.g. 3000 +
                // 1500 * 10 Runtime units = 18000 ms.
                Timeout = mStartUptime + 1500 * mPlannerSettings.Runtime;
            }
        }

        public DataFiles DataFiles
        {
            get { return mDataFiles; }
            // A null value is rejected here, but the constructor stores its dataFiles argument
            // without this check.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("files");
                }
                mDataFiles = value;
            }
        }

        /// <summary>
        /// Custom user state for whatever data the user wants to attach.
        /// </summary>
        public object UserState;

        /// <summary>
        /// Specifies if we want to start the optimizer to check the license only or not.
        /// </summary>
        protected bool mCheckLicenseOnly;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractOptimizerWrapper"/> class.
        /// </summary>
        /// <param name="dataFiles">The input and output files for the communication with the optimizer.</param>
        /// <param name="settings">The settings with which to start the optimizer</param>
        public AbstractOptimizerWrapper(DataFiles dataFiles, AbstractPlannerSettings settings)
        {
            TimeoutError = 0;
            this.mDataFiles = dataFiles;
            // Settings must be assigned before StartupTime below, because the StartupTime setter
            // reads mPlannerSettings.Runtime to recompute Timeout.
            mPlannerSettings = settings ?? throw new ArgumentNullException($"{nameof(settings)}");

            // Startup + solving
            StartupTime = 3000;
            // This repeats what the StartupTime setter already computed; with the default 3000 ms
            // and a Runtime of 20, Timeout is 33000 ms.
            Timeout = StartupTime + 1500 * mPlannerSettings.Runtime;

            // The worker runs the process on a background thread. Completion and progress are
            // routed back through the handlers below.
            mWorker.DoWork += RunOptimizerProcess;
            mWorker.RunWorkerCompleted += OptimizerProcessCompleted;
            mWorker.ProgressChanged += OptimizerHasOutput;

            // Cancellation and progress must be enabled, or the ReportProgress calls in
            // RunOptimizerProcess throw InvalidOperationException.
            mWorker.WorkerSupportsCancellation = true;
            mWorker.WorkerReportsProgress = true;
        }

        /// <summary>
        /// Composes the command line.
        /// </summary>
        /// <returns>The command line used to start the optimizer.</returns>
        protected abstract String ComposeCommandLine();

        /// <summary>
        /// Finalizes an instance of the <see cref="AbstractOptimizerWrapper" /> class.
        /// </summary>
        ~AbstractOptimizerWrapper()
        {
            // Only invoke this, if the worker is really busy - otherwise OptimizerProcessCompleted is hit twice
            // That can lead to a scheduled request never hitting Completed (if the optimizer is not cancelled because there is
            // nothing to cancel any more) because at the time the second "call" hits Completed, the third call is already started and
            // would thus be overwritten at the solverState.Request (less optimistically: in certain circumstances)
            if (mWorker.IsBusy)
            {
                mWorker.RunWorkerCompleted -= OptimizerProcessCompleted;
                mWorker.ProgressChanged -= OptimizerHasOutput;
                KillOptimizerProcess();
            }
            mWorker.Dispose();
        }

        private void OptimizerHasOutput(object sender, ProgressChangedEventArgs e)
        {
            RaiseOutputAvailable();
        }

        private void RaiseOutputAvailable()
        {
            OnOutputAvailable?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops the optimizer process.
        /// </summary>
        public void StopOptimizer(bool silent = false)
        {
            // Once removed, the handler is never re-added, so later runs of this instance no
            // longer raise OnFinished.
            if (silent)
            {
                mWorker.RunWorkerCompleted -= OptimizerProcessCompleted;
            }
            mOptimizerRunning = false;
            KillOptimizerProcess();
        }

        /// <summary>
        /// Ends the optimizer process in a safe manner even if it is not running.
        /// </summary>
        private void KillOptimizerProcess()
        {
            try
            {
                // The finally block always clears mProcess and marks it exited, so a second call
                // does nothing.
                if (mProcess != null && !mProcessExited)
                {
                    mProcess.Kill();
                    mProcessExited = true;
                }
            }
            catch (InvalidOperationException)
            {
                // If already exited:
                // this is expected - ignore!
            }
            finally
            {
                mProcess = null;
                mProcessExited = true;
            }
        }

        /// <summary>
        /// Starts the optimizer process with the proper parameters.
        /// </summary>
        private void RunOptimizerProcess(object sender, DoWorkEventArgs e)
        {
            // The log file is opened for the whole run. The output handler writes to it from the
            // process's reader thread until the process has exited.
            using (StreamWriter w = new StreamWriter(mDataFiles.LogFileName))
            {
                string args = ComposeCommandLine();
                StringBuilder output = new StringBuilder();
                output.AppendLine(CommonResources.AbstractOptimizerWrapper_OptimizerLocation + ": " + mPlannerSettings.GetOptimizerExe());
                output.AppendLine();
                output.AppendLine(CommonResources.AbstractOptimizerWrapper_OptimizerArguments + ": " + args + "\n");
                output.AppendLine(CommonResources.AbstractOptimizerWrapper_OptimizerOutput);
                output.AppendLine();
                mProcessOutput = output.ToString();
                w.Write(mProcessOutput);
                // Raises ProgressChanged so listeners can show the header before the optimizer
                // prints anything.
                mWorker.ReportProgress(0);

                Process process = mProcess = new Process();
                try
                {
                    SetProcessData(args);
                    // Starts as success; each failure branch below clears it.
                    OptimizationSuccess = true;

                    // Set our event handler to asynchronously read the optimizer output.
                    mProcess.OutputDataReceived += (send, evt) =>
                    {
                        // A null Data marks the end of the redirected stream, so it is not
                        // appended.
                        if (evt.Data != null)
                        {
                            {
                                try
                                {
                                    w.WriteLine(evt.Data);
                                    output.AppendLine(evt.Data);
                                    // The whole buffer is re-read on every line, so ProcessOutput
                                    // always holds the full text so far.
                                    mProcessOutput = output.ToString();
                                    mWorker.ReportProgress(0);
                                }
                                catch
                                {
                                    // A write error closes the log, and any later lines fail and
                                    // are dropped by this catch.
                                    if (w != null) w.Close();
                                }
                            }
                        }
                    };
                    // Reset before Start so KillOptimizerProcess will try to kill this new
                    // process.
                    mProcessExited = false;
                    mProcess.Start();
                    // Start the asynchronous read of the optimizer output stream.
                    mProcess.BeginOutputReadLine();
                    // The error stream is read too, so a full pipe cannot block the optimizer.
                    mProcess.BeginErrorReadLine();

                    // WaitForExit(Timeout) returns false when the limit passes, which leads to the
                    // timeout branch below.
                    if (mProcess.WaitForExit(Timeout))
                    {
                        // The timed wait can return before the asynchronous reader has delivered the
                        // last lines; the untimed one waits for them.
                        mProcess.WaitForExit();
                        w.Flush();

                        mProcessOutput = output.ToString();
                        // Lower-casing makes the license messages match regardless of the
                        // optimizer's capitalisation.
                        var lower = mProcessOutput.ToLower();

                        // A license error is detected only from the printed text, not from the
                        // exit code.
                        if (lower.Contains("license has expired") ||
                            lower.Contains("license not found") ||
                            lower.Contains("invalid license"))
                        {
                            this.LicenseError = true;
                            this.OptimizationSuccess = false;
                            mWorker.ReportProgress(0);
                        }
                        // The optimizer can report its own timeout while still exiting normally
                        // within ours.
                        if (lower.Contains("timeout reached"))
                        {
                            this.OptimizationSuccess = false;
                            mProcessExited = true;
                        }

                        if (mProcess != null)
                        {
                            this.OptimizerExitCode = mProcess.ExitCode;
                            mProcessExited = true;
                            // Any non-zero exit code is a failure. The code is also kept in
                            // OptimizerExitCode.
                            if (mProcess != null && mProcess.ExitCode != 0)
                            {
                                String errLog = string.Format("Optimizer terminated with exit code != 0: {0}", mProcess.ExitCode);
                                // Special case for application test
                                if (mProcess.ExitCode == 1)
                                {
                                    this.ProcessKilled = "Test";
                                }
                                w.WriteLine(errLog);
                                mProcessOutput += errLog;
                                mWorker.ReportProgress(0);
                                this.OptimizationSuccess = false;
                            }
                        }
                    }
                    else
                    {
                        // The process is killed here, before the finally block disposes it.
                        String errLog = "Optimizer killed: timeout reached (" + Timeout + ")";
                        this.TimeoutError = Timeout;
                        w.WriteLine(errLog);
                        mProcessOutput += errLog;
                        mWorker.ReportProgress(0);
                        this.OptimizationSuccess = false;
                        KillOptimizerProcess();
                    }
                }
                finally
                {
                    if (process != null)
                    {
                        process.Dispose();
                    }
                }
                // Called after Dispose of the same process. This clears mProcess, and any
                // exception is caught inside.
                KillOptimizerProcess();
            }
        }

        /// <summary>
        /// Set all settings for the optimizer process
        /// </summary>
        /// <param name="args"></param>
        private void SetProcessData(string args)
        {
            mProcess.StartInfo.FileName = mPlannerSettings.GetOptimizerExe();
            mProcess.StartInfo.Arguments = args;
            mProcess.StartInfo.CreateNoWindow = true;
            mProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            mProcess.StartInfo.UseShellExecute = false;
            mProcess.StartInfo.RedirectStandardOutput = true;
            mProcess.StartInfo.RedirectStandardError = true;
        }

        /// <summary>
        /// Starts the optimizer to run a plan.
        /// </summary>
        public void StartOptimizer()
        {
            // Runs a full plan, not just a license check.
            StartOptimizer(false);
        }

        /// <summary>
        /// Starts the optimizer either to check the license only or to run a plan.
        /// </summary>
        /// <param name="checkLicenseOnly">True, if we want to check just the license.</param>
        public void StartOptimizer(bool checkLicenseOnly)
        {
            mCheckLicenseOnly = checkLicenseOnly;
            // RunWorkerAsync throws InvalidOperationException while a previous run is still busy,
            // so mOptimizerRunning is not set in that case.
            mWorker.RunWorkerAsync();
            mOptimizerRunning = true;
        }

        private void OptimizerProcessCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mOptimizerRunning = false;
            // Error is set when RunOptimizerProcess threw, for example when the executable could
            // not be started.
            if (e.Error != null)
            {
                OptimizationSuccess = false;
                if (mProcess != null && !mProcessExited)
                {
                    KillOptimizerProcess();
                }
            }
            // Raised for every completed run unless StopOptimizer(true) removed this handler.
            OnFinished?.Invoke(this, e);
        }

        public void Dispose()
        {
            // The process is not killed here; only the finalizer and StopOptimizer do that.
            mWorker.Dispose();
        }
    }
}
