/*
 * Runs the launcher's startup flow behind the splash screen and manages the launcher license.
 * Initialize loads the stored key and checks connectivity, then runs ProcessDecisionTree on a
 * background task. When the machine is online and the license is inactive, any missing module
 * folders are downloaded one after another with a single WebClient. ExtractData then unpacks them
 * before OnLaunchRequested fires; otherwise the launch is requested at once. After launch,
 * OnLaunchCompleted fetches the SpecialEffects module in the background. The subscribe,
 * unsubscribe and check methods each store their result in
 * DataManagers.DataWrapper.LauncherRights, so other screens read the latest license state.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows;
using Dymbrary.Archive;
using Dymbrary.Utils;
using Bellabex.LicenseCheck;
using Bellabex.LicenseCheck.Rights;
using Bellabex.Modules.SplashScreen.Models;
using Launcher.Core.Resources;

namespace Launcher.Core.ViewModels
{
	public class SplashScreenViewModel : AbstractSplashScreenViewModel
	{
		public static string PackageId = "Launcher";
		/// <summary>
		/// The Program Files path plus a Bellabex folder, ending in a backslash so module names
		/// such as "Weather" are appended directly.
		/// </summary>
		public static string DefaultDirectory = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)) + "\\Bellabex\\";

		#region CONSTRUCTOR
		public SplashScreenViewModel()
		{
			_welcomeText = "Bonjour";

			ButtonCollection = new ObservableCollection<Bellabex.Modules.SplashScreen.ViewModels.ButtonViewModel>();
			IconSource = "/Launcher.Core;component/Resources/Images/icon.ico";
			BackgroundSource = "/Launcher.Core;component/Resources/Images/SplashScreenLauncher.png";
		}

		#endregion CONSTRUCTOR

		#region METHODS

		/// <summary>
		/// Flags are reset before the background task starts, so the splash shows no download UI
		/// unless GetData later turns it on.
		/// </summary>
		public override void Initialize()
		{
			LicenseKey = Utils.DecryptAndGetLauncherV2Key();
			Connected = Common.CheckForInternetConnection();
			KeyNeeded = false;

			DownloadPossible = false;
			IsLoading = false;
			TimerVisible = false;

			ButtonCollection.Clear();

			WelcomeText = "Launcher";
			LicenseStatus = "Nous lançons votre application";
			// The decision tree runs off the UI thread because it performs network and file checks
			// that would otherwise freeze the splash screen.
			System.Threading.Tasks.Task.Run(() => ProcessDecisionTree()).ContinueWith(task =>
	        {
		        WelcomeText = WelcomeText;
		        System.Threading.Tasks.Task.Delay(500).ContinueWith(c =>
		        {
		        });
	        });
		}

		/// <summary>
		/// Uses the same archive layout as ExtractData: the archive's data folder goes under
		/// CommonApplicationData\Bellabex\LauncherV2 and its app folder goes under
		/// DefaultDirectory. It does nothing if the SpecialEffects folder already exists.
		/// </summary>
		private void DownloadSpecialEffectIfNeeded()
		{
			if (!Directory.Exists(DefaultDirectory + "SpecialEffects"))
			{
				var tempFolder = Path.Combine(Path.GetTempPath(), PackageId);
				var dataUrl = new Uri("https://downloads.vendor.example/specialeffects.dym");
				var target = tempFolder + "\\specialeffects.dym";
				using (var wc = new WebClient())
				{
					// The handler is attached before DownloadFileAsync starts, so it cannot miss
					// the completion event.
					wc.DownloadFileCompleted += (sender, args) =>
					{
						if (File.Exists(tempFolder + "\\specialeffects.dym"))
						{
							var target2 = Path.Combine(Path.GetTempPath(), PackageId) + "\\specialeffects";
							Directory.CreateDirectory(target2);
							GzipManager.ExtractZipFile(tempFolder + "\\specialeffects.dym", tempFolder + "\\specialeffects\\");

							// The data folder is moved only when its destination is absent,
							// because Directory.Move throws if the target directory already
							// exists.
							if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\SpecialEffects"))
								Directory.Move(tempFolder + "\\specialeffects\\data\\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\SpecialEffects");
							Directory.Move(tempFolder + "\\specialeffects\\app\\", DefaultDirectory + "\\SpecialEffects");
						}
					};

					if (!Directory.Exists(tempFolder))
					{
						Directory.CreateDirectory(tempFolder);
					}

					wc.DownloadFileAsync(dataUrl, target);
				}
			}
		}
		/// <summary>
		/// When offline, the license is not checked and no download is tried, so the launch goes
		/// ahead with whatever modules are installed. When online with an active license, it also
		/// launches straight away.
		/// </summary>
		private void ProcessDecisionTree()
		{
			if (Connected)
			{
				CheckLicense();
				int needed;
				if (!LicenseActive && DataNeeded(out needed))
				{
					// GetData returns while downloads are still running; its completion handler
					// requests the launch, so returning here prevents a second launch.
					GetData(needed);
					return;
				}
			}
			OnLaunchRequested();
		}

		/// <summary>
		/// Counts the module folders missing under DefaultDirectory, from 0 to 3. GetData relies on
		/// this count matching the number of items it queues.
		/// </summary>
		private bool DataNeeded(out int needed)
		{
			needed = 0;
			if (!Directory.Exists(DefaultDirectory + "Weather"))
			{
				needed++;
			}
			if (!Directory.Exists(DefaultDirectory + "BookReader"))
			{
				needed++;
			}
			if (!Directory.Exists(DefaultDirectory + "ImageViewer"))
			{
				needed++;
			}
			return needed > 0;
		}

		/// <summary>
		/// needed must equal the number of missing folders that DataNeeded reports. With none
		/// missing, the first Dequeue throws on the empty queue, and the progress formula would
		/// divide by zero.
		/// </summary>
		public void GetData(int needed)
		{
			var items = new System.Collections.Generic.Queue<Tuple<Uri, string>>();

			if (!Directory.Exists(DefaultDirectory + "Weather"))
			{
				items.Enqueue(new Tuple<Uri, string>(new Uri("https://downloads.vendor.example/weather.dym"), Path.Combine(Path.GetTempPath(), PackageId) + "\\weather.dym"));
			}
			if (!Directory.Exists(DefaultDirectory + "BookReader"))
			{
				items.Enqueue(new Tuple<Uri, string>(new Uri("https://downloads.vendor.example/bookreader.dym"), Path.Combine(Path.GetTempPath(), PackageId) + "\\bookreader.dym"));
			}
			if (!Directory.Exists(DefaultDirectory + "ImageViewer"))
			{
				items.Enqueue(new Tuple<Uri, string>(new Uri("https://downloads.vendor.example/imageviewer.dym"), Path.Combine(Path.GetTempPath(), PackageId) + "\\imageviewer.dym"));
			}

			using (WebClient client = new WebClient())
			{
				// Overall progress spreads each file over an equal share of 100. For example, with
				// needed = 3 and the second file at 50 percent, one item is still queued: (100 *
				// (3 - 1 - 1) + 50) / 3 = 50.
				client.DownloadProgressChanged += (sender, args) =>
				{
					DownloadProgress = (100 * (needed - items.Count - 1) + args.ProgressPercentage) / needed;
				};
				// Each completion starts the next queued download, so files are fetched strictly
				// one at a time on the same client. The final completion hands off to extraction.
				client.DownloadFileCompleted += (sender, args) =>
				{
					if (items.Count > 0)
					{
						var top = items.Dequeue();
						client.DownloadFileAsync(top.Item1, top.Item2);
					}
					else
					{
						// Progress is held at 99 while extraction runs, because extraction reports
						// no progress of its own.
						DownloadProgress = 99;
						System.Threading.Tasks.Task.Run(() => ExtractData()).ContinueWith(task => System.Threading.Tasks.Task.Run(new System.Action(() =>
						{
							OnLaunchRequested();
							// A failed install is told on the main window, which the launch has opened.
							if (task.IsFaulted)
								Helpers.LauncherAggregator.Instance.GetEvent<Events.PopupEvent>().Publish(new Events.PopupEventArgs { Message = Resources.SplashScreenMessage.Update_Failed });
						})));
					}
				};

				if (!Directory.Exists(Path.Combine(Path.GetTempPath(), PackageId)))
				{
					Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), PackageId));
				}

				DownloadProgress = 0;
				DownloadPossible = true;
				IsLoading = true;
				// GetData runs on the background decision-tree task, and ButtonCollection is an
				// ObservableCollection bound to the UI, so it must be changed on the dispatcher
				// thread.
				Application.Current.Dispatcher.Invoke(() =>
				{
					ButtonCollection.Clear();
					LicenseStatus = Resources.SplashScreenMessage.Update_Download;
				});
				// The first item is dequeued here, so during each download items.Count counts only
				// the files still waiting. The progress formula depends on this.
				var tuple = items.Dequeue();
				client.DownloadFileAsync(tuple.Item1, tuple.Item2);
			}
		}

		/// <summary>
		/// Each module is installed only if its archive reached the temp folder and its app folder
		/// is still missing. The archive is unpacked into a temp subfolder, then its data and app
		/// folders are moved to their final places. Any exception faults the task, which makes
		/// GetData show the failure popup.
		/// </summary>
		private void ExtractData()
		{
			var target = Path.Combine(Path.GetTempPath(), PackageId);

			if (File.Exists(target + "\\weather.dym") && !Directory.Exists(DefaultDirectory + "Weather"))
			{
				var target2 = Path.Combine(Path.GetTempPath(), PackageId) + "\\weather";
				Directory.CreateDirectory(target2);
				GzipManager.ExtractZipFile(target + "\\weather.dym", target + "\\weather\\");

				if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\Weather"))
					Directory.Move(target + "\\weather\\data\\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\Weather");
				Directory.Move(target + "\\weather\\app\\", DefaultDirectory + "\\Weather");
			}
			if (File.Exists(target + "\\bookreader.dym") && !Directory.Exists(DefaultDirectory + "BookReader"))
			{
				var target2 = Path.Combine(Path.GetTempPath(), PackageId) + "\\bookreader";
				Directory.CreateDirectory(target2);
				GzipManager.ExtractZipFile(target + "\\bookreader.dym", target + "\\bookreader\\");

				if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\BookReader"))
					Directory.Move(target + "\\bookreader\\data\\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\BookReader");
				Directory.Move(target + "\\bookreader\\app\\", DefaultDirectory + "\\BookReader");
			}
			if (File.Exists(target + "\\imageviewer.dym") && !Directory.Exists(DefaultDirectory + "ImageViewer"))
			{
			    var target2 = Path.Combine(Path.GetTempPath(), PackageId) + "\\imageviewer";
			    Directory.CreateDirectory(target2);
			    GzipManager.ExtractZipFile(target + "\\imageviewer.dym", target + "\\imageviewer\\");

			    if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\ImageViewer"))
			        Directory.Move(target + "\\imageviewer\\data\\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\ImageViewer");
			    Directory.Move(target + "\\imageviewer\\app\\", DefaultDirectory + "\\ImageViewer");
			}
			// Clears the download UI state that GetData set before the first download.
			DownloadProgress = 0;
			DownloadPossible = false;
			IsLoading = false;
		}

		public override void OnLaunchCompleted()
		{
			System.Threading.Tasks.Task.Run(() => DownloadSpecialEffectIfNeeded());
		}

		/// <summary>
		/// A null result leaves LicenseActive and LicenseKey untouched, but it is still written to
		/// DataWrapper. A failed subscription clears only the key held in memory.
		/// </summary>
		public override void SubscribeLicense(string licenseKey)
	    {
		    var rights = LicenseManager.SubscribeTo<LauncherV2Rights>(licenseKey);
		    if (rights != null)
		    {
			    LicenseActive = rights.Success;

			    if (rights.Success)
			    {
				    // The key is saved together with the program and category limits granted by
				    // the rights. A write failure only changes the status text, and the license
				    // stays active.
				    if (!Utils.SaveAndEncryptLauncherV2Key(licenseKey, rights.RightDetail.ProgramLimit, rights.RightDetail.CategoryLimit))
				    {
					    LicenseStatus = LocalizableStrings.Licence_ErrorEcriture;
				    }
			    }
			    else
			    {
				    LicenseKey = string.Empty;
			    }
		    }

		    DataManagers.DataWrapper.LauncherRights = rights;
	    }

	    public override void UnSubscribeLicense()
	    {
		    var rights = LicenseManager.UnSubscribeTo<LauncherV2Rights>();
		    if (rights != null)
		    {
			    if (rights.Success)
			    {
				    Utils.CheckAndDeleteLauncherV2Key();
			    }
			    else if (rights.ErrorNumber == 5)
			    {
				    Utils.CheckAndDeleteLauncherV2Key();
			    }

			    LicenseKey = string.Empty;
			    LicenseActive = false;
			    DataManagers.DataWrapper.LauncherRights = rights;
		    }
		}

		/// <summary>
		/// A failed check deletes the stored key, so the next Initialize starts without one.
		/// </summary>
		public override void CheckLicense()
		{
			var rights = LicenseManager.CheckRights<LauncherV2Rights>();
			LicenseActive = rights.Success;
			if (!rights.Success)
			{
				Utils.CheckAndDeleteLauncherV2Key();
				LicenseKey = string.Empty;
			}
			DataManagers.DataWrapper.LauncherRights = rights;
		}

		#endregion METHODS
	}
}
