/*
 * Loads a settings text by choosing among dated revision files that sit beside the main settings
 * file, falling back to the main file itself, and prunes old or unreadable revisions along the
 * way. Load first asks GetValidRevisions for revisions whose name carries a parseable date and
 * whose content passes ReadSettingsFile, with the greatest name first. It then deletes any beyond
 * the keep count and picks the greatest in-range date among the rest. ReadSettingsFile removes an
 * end marker or, for revisions only, checks a trailing checksum line, and returns empty text for
 * anything it rejects. The loaded text is kept for SettingsText.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.Versioning;
using Localization;

namespace Activation
{
	/// <summary>
	/// Loads a settings file, preferring its most recent valid dated
	/// revision, and removes revisions that are no longer needed.
	/// </summary>
	internal class LogFile
	{
		/// <summary>
		/// Constructor that stores the settings file and the number of
		/// revisions to keep.
		/// </summary>
		/// <param name="fileSettings">
		/// Path of the settings file.
		/// </param>
		/// <param name="intRevisionsToKeep">
		/// Number of revisions to keep.
		/// </param>
		internal LogFile(
			string fileSettings,
			int intRevisionsToKeep)
		{
			// Both path properties derive from this value, and ReadSettingsFile compares against
			// it to decide whether a checksum is required.
			_fileSettings = fileSettings;
			// Replaces the field initializer of 5; zero or less makes Load delete every valid
			// revision and read the main file.
			_revisionsToKeep = intRevisionsToKeep;
		}

		/// <summary>
		/// Returns the trimmed content, or empty text when the file is missing or fails the checks
		/// below; a read error is only logged, so the checks then run on empty text.
		/// </summary>
		private string ReadSettingsFile(
			string fileSettings)
		{
			string strRunOnStartupXML = string.Empty;

			if (!File.Exists(fileSettings))
			{
				return strRunOnStartupXML;
			}

			try
			{
				strRunOnStartupXML = File.ReadAllText(fileSettings).Trim();
			}
			catch (Exception err)
			{
				PowerScheduler.LogMessage(
					StringTable.FileReadErrorPrefix() + fileSettings +
					StringTable.ErrorMessageSeparator() + err.Message);
			}

			string strError = string.Empty;

			// Text ending with the end marker is accepted without a checksum, for the main file
			// and revisions alike; only the marker is removed.
			if (strRunOnStartupXML.EndsWith(StringTable.EndOfFileMarker()))
			{
				strRunOnStartupXML = strRunOnStartupXML.Substring(
					0,
					strRunOnStartupXML.Length - StringTable.EndOfFileMarker().Length)
					.Trim();
			}
			else if (fileSettings != _fileSettings)
			{
				// Revisions lacking the end marker must carry a checksum on their last line; the
				// main settings file is accepted as read.
				int intCrcPos = strRunOnStartupXML.LastIndexOf(
					Environment.NewLine);

				if (intCrcPos > -1)
				{
					string strCRC = strRunOnStartupXML.Substring(intCrcPos)
						.Trim();

					if (strCRC.StartsWith(StringTable.ChecksumPrefix()) && strCRC.EndsWith(StringTable.ChecksumSuffix()))
					{
						// Drops the first three characters and the last one of the trimmed last
						// line; for a ten-character line that leaves characters 3 through 8.
						string strStoredSum = strCRC.Substring(3, strCRC.Length - 4);
						int intStoredSum = -1;

						if (int.TryParse(
							strStoredSum,
							System.Globalization.NumberStyles.AllowLeadingSign,
							System.Globalization.CultureInfo.InvariantCulture,
							out intStoredSum))
						{
							// The checksum is compared against the text above the checksum line
							// after trimming, so blank lines just before it do not count.
							strRunOnStartupXML = strRunOnStartupXML.Substring(
								0,
								intCrcPos)
								.Trim();

							if (intStoredSum !=
								CsvFormatter.ComputeChecksum(strRunOnStartupXML))
							{
								strError = StringTable.ChecksumMismatch();
							}
						}
						else
						{
							strError = StringTable.ChecksumUnreadable();
						}
					}
					else
					{
						strError = StringTable.ChecksumMissing();
					}
				}
				else
				{
					strError = StringTable.ChecksumMissing();
				}
			}

			// Any rejection empties the result, which GetValidRevisions treats as a bad revision
			// to delete.
			if (!string.IsNullOrEmpty(strError))
			{
				strRunOnStartupXML = string.Empty;

				PowerScheduler.LogMessage(
					StringTable.FileRejectedPrefix() + fileSettings +
					StringTable.FileRejectedReasonSeparator() + strError);
			}

			return strRunOnStartupXML;
		}

		/// <summary>
		/// Lists revision files in the settings directory, sorted by name in descending order,
		/// minus two kinds of bad ones: names whose extension does not parse as a date are skipped
		/// but left on disk, and files whose content ReadSettingsFile rejects or finds blank are
		/// deleted.
		/// </summary>
		private List<string> GetValidRevisions()
		{
			string[] astrRevisions = Directory.GetFiles(
				SettingsDirectory,
				SettingsFileName + StringTable.RevisionSearchPattern());

			Array.Sort(astrRevisions);
            Array.Reverse(astrRevisions);

			List<string> listBadCount = new List<string>();

			foreach (string strRevision in astrRevisions)
			{
            	string strExt = Path.GetExtension(strRevision);

				// Strips the first character of the extension when it starts with
				// StringTable.GetString313(), leaving the date text for ParseRevisionDate.
				if (strExt.StartsWith(StringTable.GetString313()))
				{
					strExt = strExt.Substring(1);
				}

				if (ParseRevisionDate(strExt) == DateTime.MinValue)
				{
					listBadCount.Add(strRevision);
				}
				else if (string.IsNullOrWhiteSpace(ReadSettingsFile(strRevision)))
				{
					try
					{
						// Added before the delete so the file is excluded even when File.Delete
						// throws.
						listBadCount.Add(strRevision);
                        File.Delete(strRevision);
                        PowerScheduler.LogMessage(
                            StringTable.DeletedRevisionPrefix() + strRevision +
                            StringTable.MessageSuffix());
					}
					catch (Exception err)
					{
						PowerScheduler.LogMessage(
							StringTable.FileDeleteErrorPrefix() + strRevision +
							StringTable.ErrorMessageSeparator() + err.Message);
					}
				}
			}

			List<string> listValidRevisions =
				new List<string>();

			// The second pass keeps the descending order of astrRevisions.
			foreach (string strRevision in astrRevisions)
			{
				if (!listBadCount.Contains(strRevision))
				{
					listValidRevisions.Add(strRevision);
				}
			}

			return listValidRevisions;
		}

		/// <summary>
		/// Index order follows GetValidRevisions; with 5 to keep and 7 valid revisions, indexes 5
		/// and 6 are deleted and the choice is made among the first five.
		/// </summary>
		internal string Load()
		{
			_settingsText = string.Empty;

			// Avoid losing a good XML load because of problems
			// with more recent backups.
			List<string> astrRevisions = GetValidRevisions();

			string strRevision = string.Empty;
			string strRevisionDate = string.Empty;
       	    // UTC now and a floor a hundred years back bound the acceptable revision dates;
       	    // ParseRevisionDate also returns UTC values, so the comparisons line up.
       	    DateTime dtUniversalNow = DateTime.Now.ToUniversalTime();
            DateTime dtUniversalMinDate = dtUniversalNow.AddYears(-100);

			for (int ii = 0; ii < astrRevisions.Count; ii++)
			{
                string strFile = astrRevisions[ii];

				string strExt = Path.GetExtension(strFile);

				if (strExt.StartsWith(StringTable.GetString313()))
				{
					strExt = strExt.Substring(1);
				}

				DateTime dtRevision = ParseRevisionDate(strExt);

				if (ii >= _revisionsToKeep)
				{
					try
					{
                        File.Delete(strFile);
					}
					catch (Exception err)
					{
						PowerScheduler.LogMessage(
							StringTable.FileDeleteErrorPrefix() + strFile +
							StringTable.ErrorMessageSeparator() + err.Message);
					}
				}
				else if (dtRevision > dtUniversalMinDate &&
					dtRevision <= dtUniversalNow)
				{
					// A case-insensitive comparison of the date text keeps the greatest; the first
					// in-range revision always beats the empty starting value.
					if (string.Compare(
						strExt,
						strRevisionDate,
						true,
						System.Globalization.CultureInfo.InvariantCulture) > 0)
					{
						strRevisionDate = strExt;
						strRevision = strFile;
					}
				}
				else
				{
					PowerScheduler.LogMessage(
						StringTable.RevisionDateRejectedPrefix() +
						Path.GetFileName(strFile) +
						StringTable.RevisionDateRejectedSuffix());
				}
			}

			// With no acceptable revision, the main settings file is read, and ReadSettingsFile
			// accepts it without a checksum.
			if (string.IsNullOrEmpty(strRevision))
			{
				strRevision = _fileSettings;
			}

			if (!string.IsNullOrEmpty(strRevision))
			{
				_settingsText = ReadSettingsFile(strRevision);

				if (!string.IsNullOrWhiteSpace(_settingsText))
				{
                    PowerScheduler.LogMessage(
                        StringTable.SettingsLoadedPrefix() + strRevision +
                        StringTable.MessageSuffix());
                }
			}

			return _settingsText;
		}

		/// <summary>
		/// Parses extension text as a UTC revision date; DateTime.MinValue is the failure value
		/// that GetValidRevisions checks for.
		/// </summary>
		private static DateTime ParseRevisionDate(
			string strDate)
		{
			DateTime dt = DateTime.MinValue;

			if (DateTime.TryParseExact(
				strDate,
				StringTable.RevisionDateFormat(),
				System.Globalization.CultureInfo.InvariantCulture,
				System.Globalization.DateTimeStyles.AssumeUniversal,
				out dt))
			{
				dt = dt.ToUniversalTime();
			}

			return dt;
		}

		private string SettingsFileName
		{
			get
			{
				return Path.GetFileName(_fileSettings);
			}
		}

		private string SettingsDirectory
		{
			get
			{
				return Path.GetDirectoryName(_fileSettings);
			}
		}
		
	    private const string EofText = "<EOF>";
	    
	    private const string DateFormatText = "yyyyMMdd_HHmmss";

		private int _revisionsToKeep = 5;
        private string _fileSettings = string.Empty;
        private string _settingsText = string.Empty;

		/// <summary>
		/// Holds the text from the latest Load call; it is empty before any load or when nothing
		/// could be read.
		/// </summary>
		public string SettingsText
		{
			get
			{
				return _settingsText;
			}
		}
	}
}
