/*
 * Builds the shared view model for a feedback window. It gathers the newest log file and a
 * screenshot of the application's main window into a per-session temp folder, then either posts a
 * support ticket or saves a zip copy for the user. The constructor creates the timestamped folder,
 * and derived classes call CollectFeedbackData and supply the zip name and window texts.
 * SubmitCommand, or ProceedSubmit after rule-based validation, routes by SelectedFeedbackOption to
 * SendFeedbackToZendesk or SaveFeedback. Window closing and OnRequestClose both delete the folder
 * and the zip, and RequestClose asks the view to close itself.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using VALVINEX.Common.Adapters;
using VALVINEX.Common.Logging;
using VALVINEX.Common.UI.Core;
using System.Windows.Interop;
using System.Drawing;
using VALVINEX.Common.UI.Helpers;
using VALVINEX.Common.UI.Dialogs.Helpers;
using VALVINEX.Common.UI.Localization;
using System.Collections.Generic;

namespace VALVINEX.Common.UI.Feedback
{
    public abstract class BaseFeedbackViewModel : ViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Any exception here is only logged, so the object is still built and a derived
        /// constructor goes on running even if the folder could not be made.
        /// </summary>
        protected BaseFeedbackViewModel(string tempFolderPath, string pathToLog, string supportEmailAddress,
            ZendeskCredentials credentials)
        {
            try
            {
                // The time is read once, so the folder name and FeedbackTimeStamp always agree.
                var feedbackTime = DateTime.Now;

                this.pathToLog = pathToLog;
                this.supportEmailAddress = supportEmailAddress;
                zendeskCredentials = credentials;
                logText = string.Empty;
                screenshotImage = null;
                // All work happens in a "feedback" subfolder. The zip itself (FeedbackFile) sits
                // one level up in tempFolderPath, outside the folder being archived.
                this.tempFolderPath = Path.Combine(tempFolderPath, "feedback");
                // Each part after the year is padded to two digits, so a time of 9:05:07 gives the
                // part after the dash as 090507.
                FeedbackTimeStamp =
                    $"{feedbackTime.Year}{feedbackTime.Month.ToString("D2")}{feedbackTime.Day.ToString("D2")}-{feedbackTime.Hour.ToString("D2")}{feedbackTime.Minute.ToString("D2")}{feedbackTime.Second.ToString("D2")}";
                feedbackFolder = $"{this.tempFolderPath}\\{FeedbackTimeStamp}\\";

                // A folder left over from an earlier run in the same second is wiped first, so old
                // files never get into the new report.
                if (Directory.Exists(feedbackFolder))
                {
                    Directory.Delete(feedbackFolder, true);
                }

                Directory.CreateDirectory(feedbackFolder);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "BaseFeedbackViewModel failed");
            }
        }

        #endregion

        private const string ScreenshotFileName = "screenshot.jpg";

        #region Public events

        /// <summary>
        /// The view subscribes to this and closes the window; it is raised only from
        /// OnRequestClose, after the temp data is cleared.
        /// </summary>
        public event EventHandler RequestClose;

        #endregion

        #region Private fields

        private string email;
        private string subject;
        private string userMessage;

        /// <summary>
        /// Read only by SendFeedbackToZendesk: when false, the folder is not archived and the
        /// ticket is created without an attachment.
        /// </summary>
        public bool AttachLogAndScreenshot { get; set; } = true;

        /// <summary>
        /// Derived classes use this in their zip names; it is set in the base constructor, so it is
        /// ready before their constructor bodies run.
        /// </summary>
        protected readonly string FeedbackTimeStamp;
        /// <summary>
        /// Ends with a backslash, and has the form tempFolderPath\feedback\&lt;timestamp&gt;\. The
        /// log copy and the screenshot are written here, and the whole folder is archived.
        /// </summary>
        private readonly string feedbackFolder;
        private readonly string pathToLog;
        private readonly string supportEmailAddress;
        private readonly string tempFolderPath;

        private readonly ZendeskCredentials zendeskCredentials;

        private bool isBusy;

        private string logText;
        private BitmapSource screenshotImage;

        private FeedbackOptoions selectedFeedbackOption;

        private ICommand submitCommand;

        #endregion

        #region Public members

        /// <summary>
        ///     User's email
        /// </summary>
        public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        ///     Flag that defines if a submit operation is in progress
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        ///     Text of the latest log file
        /// </summary>
        public string LogText
        {
            get => logText;
            set
            {
                logText = value;
                OnPropertyChanged("LogText");
            }
        }

        /// <summary>
        ///     Localized string to display when Submit command is in progress
        /// </summary>
        public string ProgressMessage =>
            ResxTranslationProvider.TranslateFromResource("SendingFeedback");

        /// <summary>
        ///     Application screenshot
        /// </summary>
        public BitmapSource ScreenshotImage
        {
            get => screenshotImage;
            set
            {
                screenshotImage = value;
                OnPropertyChanged("ScreenshotImage");
            }
        }

        /// <summary>
        ///     Selected user report action option e.g. Save, Send
        /// </summary>
        public FeedbackOptoions SelectedFeedbackOption
        {
            get => selectedFeedbackOption;
            set
            {
                // The equality check skips setting the same value, so no extra change events are
                // raised.
                if (selectedFeedbackOption.Equals(value)) return;
                selectedFeedbackOption = value;
                OnPropertyChanged("SelectedFeedbackOption");
                // The caption is derived from the option, so the view must be told that it changed
                // too.
                OnPropertyChanged("SubmitButtonCaption");
            }
        }

        /// <summary>
        ///     Subject of the report e.g. "ACE Screen freezes on Working page"
        /// </summary>
        public string Subject
        {
            get => subject;
            set
            {
                subject = value;
                OnPropertyChanged("Subject");
            }
        }

        /// <summary>
        ///     User's comment entered while reporting a crash or a problem
        /// </summary>
        public string UserMessage
        {
            get => userMessage;
            set
            {
                userMessage = value;
                OnPropertyChanged("UserMessage");
            }
        }

        /// <summary>
        ///     Submit button caption that depends on selected action option
        /// </summary>
        public string SubmitButtonCaption
        {
            get
            {
                switch (SelectedFeedbackOption)
                {
                    case FeedbackOptoions.Send:
                        return ResxTranslationProvider.TranslateFromResource("FeedbackSendButton");

                    case FeedbackOptoions.Save:
                        return ResxTranslationProvider.TranslateFromResource("FeedbackSaveButton");
                }

                // Shown for any option other than Send or Save, and this text is not translated.
                return "Submit";
            }
        }

        /// <summary>
        ///     Command to submit feedback
        /// </summary>
        public ICommand SubmitCommand =>
            submitCommand ?? (submitCommand = new Command(SubmitFeedback, CanSubmitFeedback));

        /// <summary>
        ///     Support email address
        /// </summary>
        public string SupportEmail => supportEmailAddress;

        /// <summary>
        ///     mailto link variant to underground in UI
        /// </summary>
        public string SupportEmailUri => $"mailto:{SupportEmail}";

        /// <summary>
        ///     Current user name
        /// </summary>
        public string Username { get; set; }

        #endregion

        #region Protected members

        /// <summary>
        /// Used by FeedbackFile and as the name of the copy in SaveFeedback, so it must be a valid
        /// file name.
        /// </summary>
        protected abstract string FeedbackFileName { get; }

        public abstract string WindowHeader { get; }

        public abstract string ContentHeader { get; }

        public abstract string WindowMessage { get; }

        /// <summary>
        ///     Returns path to archive containing report
        /// </summary>
        protected string FeedbackFile => Path.Combine(tempFolderPath, FeedbackFileName);

        #endregion

        #region Private members

        private bool IsEmailValid
        {
            get
            {
                // A null or empty Email is rejected before the regex runs.
                if (string.IsNullOrEmpty(Email)) return false;

                const string pattern =
                    "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z";
                return Regex.IsMatch(Email, pattern, RegexOptions.IgnoreCase);
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        ///     Cleans up path with report to dispose files
        /// </summary>
        public void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Hooked to the window's Closing event, so the temp data is removed however the window
            // closes.
            ClearFeedbackData();
        }

        /// <summary>
        ///     Copies the latest log to the report folder and takes a screenshot
        /// </summary>
        protected void CollectFeedbackData()
        {
            try
            {
                // May be null when the log folder has no files, and File.Exists then returns
                // false, so no log is copied.
                var path = LastLogFilePath();
                if (File.Exists(path))
                {
                    // The copy goes into the report folder, so the archive holds it under the
                    // fixed name latest.log.
                    File.Copy(path, Path.Combine(feedbackFolder, "latest.log"));

                    // Read from the copy rather than the source, so the text shown is the same as
                    // what gets archived.
                    LogText = File.ReadAllText(Path.Combine(feedbackFolder, "latest.log"));
                }

                // Shares the try with the log copy, so a failure while copying also skips the
                // screenshot.
                MakeScreenShots();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "CollectFeedbackData failed");
            }
        }

        /// <summary>
        ///     Gets path to the last saved log file
        /// </summary>
        protected string LastLogFilePath()
        {
            // Only files directly in pathToLog are looked at; subfolders are not searched.
            var dir = Directory.GetFiles(pathToLog);
            if (dir.Length == 0)
            {
                return null;
            }

            // Sorted from oldest to newest by last write time, so Last() gives the most recently
            // written file.
            return (from fullPath in dir
                    where File.Exists(fullPath)
                    select new FileInfo(fullPath))
                .ToList()
                .OrderBy(x => x.LastWriteTime)
                .ToList()
                .Last().FullName;
        }

        /// <summary>
        ///     Called on closing the window
        /// </summary>
        protected void OnRequestClose()
        {
            // Clears first, because the window's Closing handler will run ClearFeedbackData again
            // after Close. The existence checks let that second call pass without error.
            ClearFeedbackData();
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Private methods

        /// <summary>
        ///     Holds current progress state while an action executes
        /// </summary>
        private void AsyncActionWithProgress(Action action, Action<Task> onFinishedAction = null)
        {
            // Must be called on the UI thread, because the continuation is scheduled back onto the
            // context captured here.
            var uiContext = TaskScheduler.FromCurrentSynchronizationContext();

            // The action runs on a pool thread. The continuation runs whether the task succeeded
            // or faulted, so onFinishedAction has to check the task's state itself.
            Task.Factory.StartNew(action).ContinueWith(t =>
            {
                IsBusy = false;
                if (onFinishedAction != null)
                {
                    onFinishedAction.Invoke(t);
                }
            }, uiContext);
        }

        private bool CanSubmitFeedback(object obj)
        {
            // && binds tighter than ||, so Save is always allowed, while Send also needs a valid
            // Email and a non-empty Subject.
            return SelectedFeedbackOption == FeedbackOptoions.Save ||
                   SelectedFeedbackOption == FeedbackOptoions.Send && IsEmailValid && !string.IsNullOrEmpty(Subject);
        }

        private BitmapSource CaptureApplication()
        {
            // Only the process's main window is captured; other windows of the application are
            // not.
            var process = Process.GetCurrentProcess();
            var r = default(User32.Rect);
            // r starts at zero, so if the rect is not filled in, width and height come out as 0
            // and the Bitmap constructor throws. CollectFeedbackData catches and logs that.
            User32.GetWindowRect(process.MainWindowHandle, ref r);
            var left = r.left;
            var top = r.top;

            // Screen coordinates, so a window spanning 100 to 900 on the x axis gives a width of
            // 800.
            var width = r.right - r.left;
            var height = r.bottom - r.top;

            using (var bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    // This copies pixels from the screen, not from the window, so anything drawn
                    // on top of the window appears in the image.
                    graphics.CopyFromScreen(left, top, 0, 0, new System.Drawing.Size(width, height),
                        CopyPixelOperation.SourceCopy);
                    // The WPF source is built from the GDI handle while the bitmap is still alive.
                    // The source keeps its own copy, so the handle is freed afterwards.
                    var hBitmap = bitmap.GetHbitmap();
                    try
                    {
                        return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty,
                            BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        User32.DeleteObject(hBitmap);
                    }
                }
            }
        }

        /// <summary>
        ///     Cleans up path with report when report finished
        /// </summary>
        private void ClearFeedbackData()
        {
            try
            {
                // The folder and the zip are checked separately, so either one can be removed
                // without the other existing.
                if (Directory.Exists(feedbackFolder))
                {
                    Directory.Delete(feedbackFolder, true);
                }

                if (File.Exists(FeedbackFile))
                {
                    File.Delete(FeedbackFile);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "ClearFeedbackData failed");
            }
        }

        private void MakeScreenShots()
        {
            // The same image is saved to disk and shown in the view.
            var image = CaptureApplication();

            // FileMode.Create replaces an existing screenshot instead of failing.
            using (var stream = new FileStream(Path.Combine(feedbackFolder, ScreenshotFileName), FileMode.Create))
            {
                // This uses JPEG quality 90 out of 100.
                var encoder = new JpegBitmapEncoder {QualityLevel = 90};
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
            }

            ScreenshotImage = image;
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            // File system events arrive on a worker thread, so the image is built and assigned on
            // the UI dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var screenshot = Path.Combine(feedbackFolder, ScreenshotFileName);

                if (!File.Exists(screenshot)) return;

                var uriSource = new Uri(screenshot, UriKind.Absolute);

                var bi = new BitmapImage();
                bi.BeginInit();
                // OnLoad reads the whole file at EndInit, so the file is not held open after
                // loading.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                // This makes a rewritten screenshot at the same path be read again, instead of
                // reusing a cached image for that URI.
                bi.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bi.UriSource = uriSource;
                bi.EndInit();

                ScreenshotImage = bi;
            });
        }

        /// <summary>
        /// Same path that MakeScreenShots writes to, so OpenScreenshotCommand opens the current
        /// screenshot.
        /// </summary>
        public string ScreenShotPath => Path.Combine(feedbackFolder, ScreenshotFileName);

        /// <summary>
        ///     Saves a copy report to a local folder
        /// </summary>
        private void SaveFeedback()
        {
            try
            {
                // The zip is always rebuilt before the dialog is shown. If the user cancels, the
                // zip stays in the temp folder until cleanup.
                ArchiveHelper.ArchiveFolder(feedbackFolder, FeedbackFile, tempFolderPath);

                var dlg = new System.Windows.Forms.FolderBrowserDialog();
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                    Directory.Exists(dlg.SelectedPath))
                {
                    var newPath = Path.Combine(dlg.SelectedPath, FeedbackFileName);
                    // Overwrites any file with the same name in the chosen folder.
                    File.Copy(FeedbackFile, newPath, true);
                    var windowsPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                    if (!windowsPath.EndsWith(@"\")) windowsPath += @"\";
                    var fileToFind = new FileInfo(newPath);

                    // Explorer's /select switch opens the target folder with the copied file
                    // highlighted.
                    var processInfo = new ProcessStartInfo(windowsPath + "explorer.exe")
                    {
                        Arguments = "/select, \"" + fileToFind.FullName + "\"",
                        WindowStyle = ProcessWindowStyle.Normal,
                        WorkingDirectory = windowsPath
                    };
                    Process.Start(processInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Failed to save copy feedbcak file");
                // After a failure, the temp data is cleared and the window is asked to close.
                OnRequestClose();
            }
        }

        /// <summary>
        ///     Sends feedback by Email
        /// </summary>
        private void SendEmailFeedback(object arg)
        {
            var mailto = $"mailto:{supportEmailAddress}";

            try
            {
                // Hands the mailto URI to the shell, which opens the default mail client. A
                // failure is logged only as a warning.
                Process.Start(mailto);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Warn, ex, ex.Message);
            }
        }

        /// <summary>
        ///     Sends feedback to Zendesk API
        /// </summary>
        private void SendFeedbackToZendesk()
        {
            try
            {
                // This is set on the UI thread before the synchronous archive and ticket
                // preparation, and cleared in the continuation after posting or when preparation
                // fails.
                IsBusy = true;

                Logger.Log(LogLevel.Debug, "SendFeedbackToZendesk started");

                // The ticket is built synchronously here, on the calling thread, and only
                // PostTicket runs in the background.
                var adapter = new ZendeskAdapter(zendeskCredentials);

                if (AttachLogAndScreenshot)
                {
                    ArchiveHelper.ArchiveFolder(feedbackFolder, FeedbackFile, tempFolderPath);
                    Logger.Log(LogLevel.Debug, "Folder archived");
                    Logger.Log(LogLevel.Debug, "Adapter created");

                    // When UserMessage is null, the subject is used as the message body.
                    adapter.CreateTicket(Username, Email, Subject, UserMessage ?? Subject, FeedbackFile);
                }
                else
                {
                    Logger.Log(LogLevel.Debug, "Adapter created");
                    adapter.CreateTicket(Username, Email, Subject, UserMessage ?? Subject, null);
                }

                Logger.Log(LogLevel.Debug, "Ticket prepared");

                // The success and failure messages appear in the continuation, on the UI thread,
                // after the post completes.
                AsyncActionWithProgress(adapter.PostTicket, r =>
                {
                    IsBusy = false;
                    // On failure, the window stays open with its inputs, so the user can submit
                    // again.
                    if (r.IsFaulted)
                    {
                        Logger.Log(LogLevel.Error, r.Exception,
                            $"Failed to post a ticket, email:{Email}, subject:{Subject}");
                        System.Windows.MessageBox.Show(
                            ResxTranslationProvider.TranslateFromResource("FeedbackFailedCreateTicket"));
                        return;
                    }

                    Logger.Log(LogLevel.Info, $"Ticket posted, email:{Email}, subject:{Subject}");
                    System.Windows.MessageBox.Show(
                        ResxTranslationProvider.TranslateFromResource("FeedbackTicketSubmitted"));
                    // Closing after success also deletes the folder and the zip.
                    OnRequestClose();
                });
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, ex.Message);
                // Reached when archiving or ticket preparation throws, before anything is posted.
                IsBusy = false;
                System.Windows.MessageBox.Show(
                    ResxTranslationProvider.TranslateFromResource("FeedbackFailedCreateTicket"));
            }
        }

        /// <summary>
        ///     Selects a way of reporting problem
        /// </summary>
        private void SubmitFeedback(object arg)
        {
            try
            {
                // Both branches handle their own errors; this catch is only a final guard that
                // logs.
                switch (SelectedFeedbackOption)
                {
                    case FeedbackOptoions.Send:
                        SendFeedbackToZendesk();
                        break;

                    case FeedbackOptoions.Save:
                        SaveFeedback();
                        break;

                    default:
                        Logger.Log(LogLevel.Warn, $"Unknown SelectedFeedbackOption: {SelectedFeedbackOption} ");
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "SubmitFeedback failed");
            }
        }

        #endregion

        #region Feedback Window commands

        private Command openScreenshotCommand;

        public ICommand OpenScreenshotCommand =>
            openScreenshotCommand ?? (openScreenshotCommand = new Command(OpenScreenshotCommandExecute, null));

        /// <summary>
        /// The screenshot path is passed to explorer.exe, which opens the file with its default
        /// handler.
        /// </summary>
        private void OpenScreenshotCommandExecute(object obj)
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = "explorer.exe",
                    Arguments = ScreenShotPath
                }
            };
            process.Start();
        }

        private Command openLogCommand;

        public ICommand OpenLogCommand =>
            openLogCommand ?? (openLogCommand = new Command(OpenLogCommandExecute, null));

        private void OpenLogCommandExecute(object obj)
        {
            // Opens the logger's current log file, which can differ from the copy made by
            // CollectFeedbackData.
            var logPath = Logger.GetLogFileName();

            var process = new Process
            {
                StartInfo =
                {
                    FileName = "explorer.exe",
                    Arguments = logPath
                }
            };
            process.Start();
        }

        #endregion
        
        #region Contact support dialog commands

        private Command openSiteCommand;

        public ICommand OpenSiteCommand =>
            openSiteCommand ?? (openSiteCommand = new Command(OpenSiteCommandExecute, null));

        private void OpenSiteCommandExecute(object obj)
        {
            // Opens the product site through UrlHelper; no feedback data is used.
            UrlHelper.OpenLink("https://product.example/");
        }

        private Command mailToCommand;

        public ICommand MailToCommand =>
            mailToCommand ?? (mailToCommand = new Command(MailToCommandExecute, null));

        private void MailToCommandExecute(object obj)
        {
            // Opens a fixed support mail address. This can differ from the supportEmailAddress
            // that was passed to the constructor.
            UrlHelper.OpenLink("mailto:support@vendor.example");
        }

        private Command proceedSubmit;

        public ICommand ProceedSubmit =>
            proceedSubmit ?? (proceedSubmit = new Command(ProceedSubmitExecute, null));

        private void ProceedSubmitExecute(object obj)
        {
            // Uses the bound validation rule lists. These are separate from CanSubmitFeedback,
            // which uses the regex check.
            var errorMessages = GetErrorMessages();
            // The null-conditional compare is false for a null list. Here the list is never null,
            // so this is the same as a count check.
            if (errorMessages?.Count > 0)
            {
                var dlgService = new CommonDialogService();

                dlgService.ShowValidationErrorsDialog(errorMessages, "Can't continue with input problems:");
                return;
            }

            // When the inputs pass validation, submission goes through the same command the view
            // binds to.
            SubmitCommand.Execute(null);
        }

        private List<PropertyValidationMessage> GetErrorMessages()
        {
            List<PropertyValidationMessage> errorMessages = new List<PropertyValidationMessage>();

            ValidationHelper.IsPropertyValid(Email, EmailValidationRules, nameof(Email), errorMessages);
            ValidationHelper.IsPropertyValid(Subject, SubjectValidationRules, nameof(Subject), errorMessages);
            // The description is reported under the label "Message", not the property name.
            ValidationHelper.IsPropertyValid(UserMessage, DescriptionValidationRules, "Message", errorMessages);

            return errorMessages;
        }

        /// <summary>
        /// Each get builds a new list, so a caller never sees changes another caller made to the
        /// rules.
        /// </summary>
        public BindingList<ValidationRule> EmailValidationRules => new BindingList<ValidationRule>
        {
            new Core.Validation.NotEmptyValidationRule(),
            new Core.Validation.SimpleEmailValidationRule()
        };
        public BindingList<ValidationRule> SubjectValidationRules => new BindingList<ValidationRule> {
            new Core.Validation.NotEmptyValidationRule()
        };
        public BindingList<ValidationRule> DescriptionValidationRules => new BindingList<ValidationRule> {
            new Core.Validation.NotEmptyValidationRule()
        };

        #endregion
    }
}
