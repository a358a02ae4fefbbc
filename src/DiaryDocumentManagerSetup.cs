using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// The other half of DiaryDocumentManager: the set-up of the shared parts (profile, recent
/// files, command bus, worker thread, plug-ins and the main window), opening documents, the file
/// lock and the images.
/// </summary>
public sealed partial class DiaryDocumentManager
{
	/// <summary>
	/// The profile comes from the file that SaveProfileXml writes; without one, every setting has
	/// its default. The recent files are read from the profile, so it comes first.
	/// </summary>
	static DiaryDocumentManager()
	{
		profile = new DiaryProfile();
		try
		{
			XmlTextReader reader = new XmlTextReader(new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\tortetor_announcements\\tortetor_report.xml", FileMode.Open, FileAccess.Read));
			try
			{
				profile.ReadXml(reader);
			}
			finally
			{
				reader.Close();
			}
		}
		catch (IOException)
		{
		}
		fileHistory = new RecentFileList();
		reminders = new CommandBus();
		workerThread = new WorkerThread();
		plugins = new ArrayList();
		// The characters that the number boxes accept.
		currentFileName = "0123456789" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
		mainFrame = new DietDiary.MainFrame();
	}

	/// <summary>
	/// Opens the diary at path, or a new one when path is null, and makes it the active document.
	/// The commands of the previous document are forgotten. It returns false, after showing a
	/// message, when the file cannot be read; the previous document then stays.
	/// </summary>
	public static bool OpenDocument(string path)
	{
		// The new document drops the previous one's measurements, which a failed load puts back.
		ArrayList definitions = Definition.GetVisible();
		DiaryDocument document = new DiaryDocument();
		if (path != null)
		{
			DiaryDocument previous = activeDocument;
			CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			// The entries look their foods up in the active document while it loads.
			activeDocument = document;
			try
			{
				document.Load(path);
			}
			catch (Exception ex)
			{
				MessageBox.Show(mainFrame, "Couldn't open file " + path + ":\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Definition.LoadFrom(definitions);
				return false;
			}
			finally
			{
				activeDocument = previous;
				System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
			}
		}
		SetActiveDocument(document);
		reminders.Clear();
		if (path != null)
		{
			OpenFile(path);
			profile.SetValue(ChangeKind.RecentFile, path);
			fileHistory.AddRecentFile(path);
		}
		RaiseRefreshed();
		RaiseOpened();
		return true;
	}

	/// <summary>
	/// Holds the diary's file open for reading, so that nothing else writes it while it is open
	/// here; CloseFile lets it go.
	/// </summary>
	public static void OpenFile(string path)
	{
		CloseFile();
		logFile = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
		logFile_path = path;
	}

	public static void RaiseRefreshed()
	{
		if (refreshed != null) refreshed();
	}

	/// <summary>
	/// Loads an image or icon from path ("resources\new.ico"), taken from the working folder or
	/// else the program's folder. Missing art gives a blank 16 by 16 image.
	/// </summary>
	public static Image LoadImage(string path)
	{
		string file = path.Replace('\\', Path.DirectorySeparatorChar);
		if (!File.Exists(file)) file = Path.Combine(Application.StartupPath, file);
		if (!File.Exists(file)) return new Bitmap(16, 16);
		if (file.ToLower().EndsWith(".ico"))
		{
			using (Icon icon = new Icon(file, 16, 16))
				return icon.ToBitmap();
		}
		return Image.FromFile(file);
	}
}
