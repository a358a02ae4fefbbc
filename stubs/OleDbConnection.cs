// Stand-in for the Jet OLE DB provider behind System.Data.OleDb.OleDbConnection, which Linux
// lacks and Mono does not implement. It hands the connection on to SQLite (Mono.Data.Sqlite), which
// opens the file at the connection string's Data Source and runs the loader's SQL as given.
using System.Data;
using Mono.Data.Sqlite;

public sealed class OleDbConnection : IDbConnection
{
	private SqliteConnection connection;

	public OleDbConnection(string connectionString)
	{
		connection = new SqliteConnection(connectionString);
	}

	public string ConnectionString { get { return connection.ConnectionString; } set { connection.ConnectionString = value; } }
	public int ConnectionTimeout { get { return connection.ConnectionTimeout; } }
	public string Database { get { return connection.Database; } }
	public ConnectionState State { get { return connection.State; } }
	public IDbTransaction BeginTransaction() { return connection.BeginTransaction(); }
	public IDbTransaction BeginTransaction(IsolationLevel level) { return connection.BeginTransaction(level); }
	public void ChangeDatabase(string name) { connection.ChangeDatabase(name); }
	public IDbCommand CreateCommand() { return connection.CreateCommand(); }
	public void Open() { connection.Open(); }
	public void Close() { connection.Close(); }
	public void Dispose() { connection.Dispose(); }
}
