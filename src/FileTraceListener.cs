using System.Diagnostics;
using System.IO;

/// <summary>
/// Writes the program's trace to a log file, appending to what is there. The folder is made when
/// it is missing; a file that cannot be opened (another instance holds it) throws, so that the
/// caller tries the next name.
/// </summary>
public sealed class FileTraceListener : TextWriterTraceListener
{
	public FileTraceListener(string path) : base(Open(path))
	{
	}

	private static TextWriter Open(string path)
	{
		path = path.Replace('\\', Path.DirectorySeparatorChar);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		return new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.Read));
	}
}
