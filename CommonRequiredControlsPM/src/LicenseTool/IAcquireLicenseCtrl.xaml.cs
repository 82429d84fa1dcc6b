/*
 * Lets the user request a trial license from a web licensing service, or fall back to requesting
 * one by mail. Clicking the acquire button checks that the optimizer executable exists and builds
 * a time-based encrypted password. It then validates the e-mail address, asks the executable for a
 * hardware id and reads the core library version. These values are stored in fields before a
 * BackgroundWorker sends the request. The worker's single progress report carries the service
 * answer back to the UI thread. There, an empty answer shows success and sets registry license
 * state 1, and any other text shows an error with a prefilled mail link.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using Synoro.Products.Common.Util;
using Synoro.Security;
using Synoro.Products.Common.Properties;
using System.Windows.Threading;

namespace Synoro.Products.Common.LicenseTool
{
	/// <summary>
	/// Interaction logic for IAcquireLicenseCtrl.xaml
	/// </summary>
	public abstract partial class IAcquireLicenseCtrl : UserControl
	{
		/// <summary>
		/// A new worker is created on every click; its DoWork and ProgressChanged handlers are the
		/// only link between the request thread and the UI.
		/// </summary>
		private BackgroundWorker mWorker = null;
		/// <summary>
		/// Request values are captured on the UI thread by BtnAcquireLicense_Click and read by
		/// WorkerDoWork, so the worker never touches controls; they always hold the values of the
		/// most recent click.
		/// </summary>
		private string mDateString;
		private string mEmail;
		private string mPwd;
		private string mHwid;
		private string mAOCVersion;

		/// <summary>
		/// Returns the name of the application.
		/// </summary>
		protected abstract string GetApplicationName();

		/// <summary>
		/// Returns the file name of the optimizer executable.
		/// </summary>
		protected abstract string GetOptimizerExecutable();

		/// <summary>
		/// Returns the key used to encrypt the request password.
		/// </summary>
		protected abstract string GetEncryptionKey();

		/// <summary>
		/// Returns the product id sent to the licensing service.
		/// </summary>
		protected abstract string GetProductLicenseId();

		/// <summary>
		/// Returns the control used to import a license.
		/// </summary>
		protected abstract IImportLicenseCtrl GetImportLicenseCtrl();

		/// <summary>
		/// The hosting control: its StatusGrid content is replaced when a license is already
		/// available, and it is closed after a mail request.
		/// </summary>
		protected IMainLicenseCtrl mParent;

		public IAcquireLicenseCtrl(IMainLicenseCtrl parent)
		{
			mParent = parent;

			// InitializeComponent creates the named elements, so it must run before any of them
			// are assigned below.
			InitializeComponent();

			TMailAddress.Text = CommonResources.IAcquireLicenseCtrl_TBEMailAddress;
			BtnAcquireLicense.Content = CommonResources.IAcquireLicenseCtrl_BtnAcquireLicense;
			TBWaitingAreaTitle.Text = CommonResources.IAcquireLicenseCtrl_WaitingArea_Title;
			TBWaitingArea.Text= CommonResources.IAcquireLicenseCtrl_WaitingArea_Message;
			LEMail.Text = CommonResources.IAcquireLicenseCtrl_LEMail;
			TryAgainButton.Content = CommonResources.IAcquireLicenseCtrl_TryAgainButton;
			LicenseAlreadyAvailableButton.Content = CommonResources.IAcquireLicenseCtrl_LicenseAlreadyAvailableButton;

			// Resource markup becomes inlines; Container = this lets event attributes in the
			// markup bind to this control's methods, and the named ErrorLink hyperlink is kept so
			// its target can be set when an error answer arrives.
			Inline inl = new StringToInlineConverter { Container = this }.Transform(CommonResources.IAcquireLicenseCtrl_Error_Block);
			TBError.Inlines.Add(inl);

			mHLErrorLink = XamlHelper.FindChild<Hyperlink>(inl, "ErrorLink");

			inl = new StringToInlineConverter { Container = this }.Transform(CommonResources.IAcquireLicenseCtrl_Intro_Block);
			TBIntro.Inlines.Add(inl);

			// The intro block supplies the mailto link and the two runs that are filled in once
			// all blocks are built.
			mHLMailTo = XamlHelper.FindChild<Hyperlink>(inl, "HLMailto");
			mRTrialDays = XamlHelper.FindChild<Run>(inl, "RTrialDays");
			mRnAppName1 = XamlHelper.FindChild<Run>(inl, "RnAppName1");


			inl = new StringToInlineConverter { Container = this }.Transform(CommonResources.IAcquireLicenseCtrl_Alternative_Block);
			TBAlternative.Inlines.Add(inl);

			TBIssued_Block_1.Inlines.Add(new StringToInlineConverter { Container = this }.Transform(CommonResources.IAcquireLicenseCtrl_Issued_Block_1));
			TBIssued_Block_2.Inlines.Add(new StringToInlineConverter { Container = this }.Transform(CommonResources.IAcquireLicenseCtrl_Issued_Block_2));

			mRTrialDays.Text = GetTrialDays();
			mRnAppName1.Text = GetApplicationName();
			// The mail header resource receives the application name as its first format argument.
			mHLMailTo.NavigateUri = new System.Uri(String.Format(CommonResources.IAcquireLicenseCtrl_LicenseEmail_Header, GetApplicationName()));
		}

		private Hyperlink mHLErrorLink, mHLMailTo;
		private Run mRTrialDays, mRnAppName1;


		protected void BtnAcquireLicense_Click(object sender, RoutedEventArgs e)
		{
			string executablePath = Path.Combine (LicenseChecker.GetInstallationPath (GetApplicationName ()), 
				GetOptimizerExecutable());

			if (!File.Exists(executablePath))
			{
				MessageBox.Show(CommonResources.IAcquireLicenseCtrl_ApplicationProblem_Message,
					CommonResources.LicenseWindow_Title,
					MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			// One timestamp feeds both the date parameter and the encrypted password, so both
			// describe the same moment.
			DateTime now = DateTime.Now;

			mDateString = now.ToString( "yyyy-MM-ddTHH:mm:ss");

			var encryption = new BaseEncryption();
			mPwd = encryption.Encrypt(GetEncryptionKey(), now);

			// On an invalid address nothing else runs; the start panel stays visible and focus
			// returns to the text box.
			mEmail = TBEmailAddress.Text;
			// Validate e-mail address
			if (!new EMailValidator().IsValid(mEmail))
			{
				MessageBox.Show(CommonResources.IAcquireLicenseCtrl_InvalidEMail_Message,
					CommonResources.LicenseWindow_Title,
					MessageBoxButton.OK, MessageBoxImage.Warning);
				TBEmailAddress.Focus();
				return;
			}

			// The hardware id and version are read on the UI thread before the worker starts, so
			// the window waits here for the external process.
			mHwid = GetHWID(executablePath);

			mAOCVersion = GetAOCVersion(executablePath);

			//BackgroundWorker runs the request on a background thread,
			//so the window doesn't freeze while waiting for the answer
			mWorker = new BackgroundWorker();
			mWorker.DoWork += new DoWorkEventHandler(WorkerDoWork);
			// ReportProgress in WorkerDoWork requires this flag; the progress event, rather than
			// completion, delivers the answer to the UI thread.
			mWorker.WorkerReportsProgress = true;
			mWorker.ProgressChanged += OnWorkerProgressChanged;

			StartPanel.Visibility = Visibility.Collapsed;
			WaitPanel.Visibility = Visibility.Visible;
			ClosePanel.Visibility = Visibility.Collapsed;

			mWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Looks for ManagedOptimizationCore.dll beside the executable; when it is missing, an
		/// empty version is sent to the service.
		/// </summary>
		public string GetAOCVersion(string executable)
		{
			string pathPart = Path.GetDirectoryName(executable);

			string path = Path.Combine(pathPart, "ManagedOptimizationCore.dll");
			if (!(File.Exists(path)))
			{
				return "";
			}

			return FileVersionInfo.GetVersionInfo(path).ProductVersion;
		}

		protected void OnWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			string answer = e.UserState.ToString();

			WaitPanel.Visibility = Visibility.Collapsed;
			ClosePanel.Visibility = Visibility.Visible;

			// An empty answer means success. Any other text is treated as an error, including the
			// "EX:" text from a failed request.
			if (string.IsNullOrEmpty(answer))
			{
				LEMail.Text = mEmail;

				OKMessage.Visibility = Visibility.Visible;
				LicenseChecker.SetRegistryLicenseState(GetApplicationName(), 1);
			}
			else
			{
				// The answer and address fill the mail body, which is then placed with the
				// application name into the error link.
				string mailBody = string.Format(CommonResources.IAcquireLicenseCtrl_ErrorMail_Body, answer, mEmail);

				mHLErrorLink.NavigateUri = new System.Uri(String.Format(CommonResources.IAcquireLicenseCtrl_ErrorMail_Header, GetApplicationName(), mailBody));

				ErrorMessage.Visibility = Visibility.Visible;
				TryAgainButton.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Runs on a pool thread; ReportProgress(100, result) hands the answer to
		/// OnWorkerProgressChanged on the UI thread.
		/// </summary>
		protected void WorkerDoWork(object sender, DoWorkEventArgs e)
		{
			string result = AcquireLicense(mDateString, mPwd, mEmail, mHwid, mAOCVersion);

			mWorker.ReportProgress(100, result);
		}

		/// <summary>
		/// Runs the executable with --hwId and a unique temp file path. If that file exists
		/// afterwards, its UTF-8 content replaces the captured standard output.
		/// </summary>
		private string GetHWID(string executablePath)
		{
			string tempPath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".tmp";

			var startInfo = new ProcessStartInfo
			{
				FileName = executablePath,
				Arguments = "--hwId " + tempPath,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				WindowStyle = ProcessWindowStyle.Hidden,
				CreateNoWindow = true
			};

			var p = new Process();
			p.StartInfo = startInfo;
			p.Start();

			// Standard output is read to the end before WaitForExit, so the child cannot block on
			// a full output pipe.
			string strAnswer = p.StandardOutput.ReadToEnd();
			p.WaitForExit();

			if (File.Exists(tempPath))
			{
				strAnswer = File.ReadAllText(tempPath, Encoding.UTF8);
				File.Delete(tempPath);
			}
			// The first 13 characters are skipped, so a 20-character answer keeps its last 7
			// before line breaks and outer spaces are removed; an answer shorter than 13
			// characters throws.
			return strAnswer.Substring(13).Replace("\r", "").Replace("\n", "").Trim();
		}

		/// <summary>
		/// Sends a GET request with all values in the query string and reads the body as a JSON
		/// string. On any exception it returns "EX:" plus the message, which the caller treats as
		/// an error.
		/// </summary>
		private string AcquireLicense(string dateString, string pwd, string email, string hwid, string aocVersion)
		{
			WebClient remoteLicensingService = null;

			string url;
			string returnValue;

			// Try to acquire a license

			// Download
			try
			{
				remoteLicensingService = new WebClient();
				remoteLicensingService.Headers["Content-type"] = "application/json";

				url = "https://licensing.example/LicensingService.svc/rest/CreateDemoLicense2?pwd=" + pwd +
					  "&email=" + email + "&productId=" + GetProductLicenseId() +
					  "&hardwareId=" + hwid + "&date=" + dateString + "&licenseVersion=1&aocVersion=" + aocVersion;

				var str = new MemoryStream(remoteLicensingService.DownloadData(url));
				var serializer = new DataContractJsonSerializer(typeof(string));
				returnValue = serializer.ReadObject(str) as string;
			}
			catch (Exception ex)
			{
				MessageBox.Show("EX:" + ex.Message);
				returnValue = "EX:" + ex.Message;
			}

			return returnValue;
		}

		/// <summary>
		/// Marking the event handled stops it from routing further after the link has been opened.
		/// </summary>
		protected void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			HyperlinkNavigator.Open(e.Uri.AbsoluteUri);
			e.Handled = true;
		}

		protected void ErrorLink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			HyperlinkNavigator.Open(e.Uri.AbsoluteUri);
			e.Handled = true;
		}

		/// <summary>
		/// Focus is posted at ContextIdle, so the address box receives it once the dispatcher has
		/// processed the visibility change.
		/// </summary>
		protected void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (((bool)e.NewValue))
			{
				Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => { TBEmailAddress.Focus(); }));
			}
		}

		/// <summary>
		/// Restores the start panel so the address can be changed; the next click creates a fresh
		/// worker.
		/// </summary>
		protected void TryAgainButton_Click(object sender, RoutedEventArgs e)
		{
			StartPanel.Visibility = Visibility.Visible;
			ErrorMessage.Visibility = Visibility.Collapsed;
			TryAgainButton.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Records license state 1 and swaps the parent's status area to the import control.
		/// </summary>
		protected void LicenseAlreadyAvailableButton_Click(object sender, RoutedEventArgs e)
		{
			LicenseChecker.SetRegistryLicenseState(GetApplicationName(), 1);

			mParent.StatusGrid.Children.Clear();
			mParent.StatusGrid.Children.Add(GetImportLicenseCtrl());
		}

		/// <summary>
		/// The mail route needs only the hardware id. The id and application name fill the mail
		/// body, the mail link is opened, and the parent closes after the user confirms the
		/// message.
		/// </summary>
		protected void HLRequestByMail_Click(object sender, RoutedEventArgs e)
		{
			string executablePath = Path.Combine(LicenseChecker.GetInstallationPath(GetApplicationName()), 
				GetOptimizerExecutable());

			if (!File.Exists(executablePath))
			{
				MessageBox.Show(CommonResources.IAcquireLicenseCtrl_InternalError,
						CommonResources.LicenseWindow_Title,
						MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			string hwid = GetHWID(executablePath);

			string mailBody = string.Format(CommonResources.IAcquireLicenseCtrl_RequestMail_Body, GetApplicationName(), hwid);

			HyperlinkNavigator.Open(string.Format(CommonResources.IAcquireLicenseCtrl_RequestMail_Header, GetApplicationName(), mailBody));
			
			MessageBox.Show(CommonResources.IAcquireLicenseCtrl_RequestMail_AfterMessage,
				"synoro " + GetApplicationName(),
				MessageBoxButton.OK, MessageBoxImage.Information);

			mParent.Close();
		}

		/// <summary>
		/// The default trial length shown in the intro text; derived classes can override it.
		/// </summary>
		protected virtual string GetTrialDays()
		{
			return "30";
		}
	}
}
