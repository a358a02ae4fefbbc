using System.Collections;
using System.Threading;
using System.Windows.Forms;

public sealed partial class WorkerThread
{
	private object state;
	private System.Collections.IEnumerator work;
	private System.Threading.Thread thread;
	private IResultSink resultSink;
	private IProgressSink progressSink;
	private bool cancelled;
	private System.Windows.Forms.Control invokeTarget;
	public WorkerThread()
	{
		// One background thread is created and started per instance; it lives until the process
		// ends.
		thread = new System.Threading.Thread(new System.Threading.ThreadStart(ProcessLoop));
		thread.IsBackground=true;
		thread.Name = Resources2.ResolveString(475933884);
		thread.Priority = System.Threading.ThreadPriority.Lowest;
		thread.Start();
	}
	/// <summary>
	/// Replaces the pending job under the lock and pulses the monitor so the waiting loop picks it
	/// up; cancelled is reset for the new job.
	/// </summary>
	public void Run(System.Collections.IEnumerator work,object state,IResultSink resultSink,IProgressSink progressSink,System.Windows.Forms.Control invokeTarget)
	{
		lock(this)
		{
			this.invokeTarget = invokeTarget;
			this.work = work;
			this.state = state;
			this.resultSink = resultSink;
			this.progressSink = progressSink;
			cancelled = false;
			System.Threading.Monitor.Pulse(this);
		}
	}
	/// <summary>
	/// The thread's loop: waits for a job, asks the matcher for each item's sort key and hands the
	/// matches to the result sink on the control's thread. A job is dropped unfinished when Run
	/// gives a newer one.
	/// </summary>
	private void ProcessLoop()
	{
		while (true)
		{
			System.Collections.IEnumerator items;
			object pattern;
			IResultSink results;
			IProgressSink matcher;
			System.Windows.Forms.Control target;
			lock(this)
			{
				while (work == null) System.Threading.Monitor.Wait(this);
				items = work;
				pattern = state;
				results = resultSink;
				matcher = progressSink;
				target = invokeTarget;
				work = null;
			}
			SortedList matches = new SortedList();
			// A job whose collection the UI thread changed while it ran, or whose target closed
			// meanwhile, is dropped; the loop goes on for the next.
			try
			{
				while (System.Threading.Volatile.Read(ref work) == null && items.MoveNext())
				{
					string key = matcher(items.Current, pattern);
					if (key != null && !matches.ContainsKey(key)) matches.Add(key, items.Current);
				}
				if (System.Threading.Volatile.Read(ref work) != null) continue;
				if (target != null) target.BeginInvoke(results, new object[] { pattern, matches });
				else results(pattern, matches);
			}
			catch (System.InvalidOperationException) { }
		}
	}
}
