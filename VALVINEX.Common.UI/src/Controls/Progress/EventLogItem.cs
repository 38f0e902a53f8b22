/*
 * Holds one entry of a progress event log: a message, a status, an optional task name and the time
 * the entry was created. The entry reports elapsed time relative to the log's start. Setting
 * Status to a new value raises notifications for Status, IsInProgress and IsTip, then sets
 * StatusMessage to a fixed text, which raises its own notification. Elapsed never changes after
 * construction because both timestamps are read-only.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace VALVINEX.Common.UI.Controls.Progress
{
	[DebuggerDisplay("EventLogItem TaskName:{TaskName}, Status:{Status}, TaskMessage:{TaskMessage}")]
	public class EventLogItem : INotifyPropertyChanged
	{
		private readonly DateTime creationTime;
		private readonly DateTime testLaunchTime; // time of start of event log
		private ProgressStepStatus status;
		private string statusMessage;
		private string taskMessage;

		public EventLogItem(string taskMessage, DateTime testLaunchTime)
		{
			this.TaskMessage = taskMessage;
			this.testLaunchTime = testLaunchTime;
			// Elapsed subtracts testLaunchTime from this local timestamp, so callers pass a launch
			// time on the same clock.
			this.creationTime = DateTime.Now;
		}

		public EventLogItem(string taskMessage, ProgressStepStatus status, DateTime testLaunchTime, string taskName)
			: this(taskMessage, testLaunchTime)
		{
			// The short constructor leaves status at the enum's default value. If the passed
			// status equals that default, the setter's guard skips it and StatusMessage stays
			// null.
			this.Status = status;
			this.TaskName = taskName;
		}

		public bool IsInProgress => this.Status == ProgressStepStatus.InProgress;

		public bool IsTip => this.Status == ProgressStepStatus.Tip;

		public TimeSpan Elapsed => this.creationTime - this.testLaunchTime;

		/// <summary>
		/// Only the hours, minutes and seconds components are used, so whole days are dropped: 1
		/// day 2 h 3 min 4 s shows as "02:03:04".
		/// </summary>
		public string ElapsedTimeString =>
			$"{this.Elapsed.Hours.ToString("D2", CultureInfo.InvariantCulture)}:{this.Elapsed.Minutes.ToString("D2", CultureInfo.InvariantCulture)}:{this.Elapsed.Seconds.ToString("D2", CultureInfo.InvariantCulture)}";

		public string StatusMessage
		{
			get => this.statusMessage;
			set
			{
				this.statusMessage = value;
				this.OnPropertyChanged(nameof(StatusMessage));
			}
		}

		public ProgressStepStatus Status
		{
			get => this.status;
			set
			{
				// Setting the same status again raises nothing and leaves any StatusMessage
				// assigned by hand in place.
				if (this.status != value)
				{
					this.status = value;
					this.OnPropertyChanged(nameof(Status));
					this.OnPropertyChanged(nameof(IsInProgress));
					this.OnPropertyChanged(nameof(IsTip));

					// This goes through the property rather than the field so that a StatusMessage
					// change notification is also raised.
					this.StatusMessage = GetStatusMessage(this.status);
				}
			}
		}

		/// <summary>
		/// Tip and any other unlisted value fall through to the default case and give an empty
		/// string.
		/// </summary>
		public static string GetStatusMessage(ProgressStepStatus targetStatus)
		{
			switch (targetStatus)
			{
				case ProgressStepStatus.Completed:
					return "Completed";
				case ProgressStepStatus.Failed:
					return "Failed";
				case ProgressStepStatus.Info:
					return "Info";
				case ProgressStepStatus.InProgress:
					return "In progress";
				case ProgressStepStatus.NotStarted:
					return "Not started";
				case ProgressStepStatus.Warning:
					return "Warning";
				case ProgressStepStatus.Error:
					return "Error";
				default:
					return string.Empty;
			}
		}

		public string TaskName { get; }

		public string TaskMessage
		{
			get => this.taskMessage;
			set
			{
				this.taskMessage = value;
				this.OnPropertyChanged(nameof(TaskMessage));
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		# endregion

		private void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
