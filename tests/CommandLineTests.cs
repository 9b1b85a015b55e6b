/*
 * Runs the cmdsbs entry assembly in this process with one path and no manager started by the test,
 * then waits for the form it opens, reads that form's title, closes it, and checks that the run
 * ends and the title matches.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace cmdsbs.Tests
{
	public class CommandLineTests
	{
		[Fact]
		public void TellsTheUserThatTheManagerIsNotRunning()
		{
			// ExecuteAssembly blocks until the entry point returns, so it runs on its own thread
			// while this thread watches for the form.
			Thread main=new Thread(() => AppDomain.CurrentDomain.ExecuteAssembly(typeof(CommandLine).Assembly.Location,new string[] {"/tmp/left"}));
			main.SetApartmentState(ApartmentState.STA);
			main.IsBackground=true;
			main.Start();
			Form box=null;
			// Polls at most 200 times at 50 ms, so it gives up after about ten seconds.
			for (int i=0;i<200 && box==null;i++)
			{
				Thread.Sleep(50);
				if (Application.OpenForms.Count>0) box=Application.OpenForms[0];
			}
			Assert.NotNull(box);
			// The form belongs to the other thread, so its title is read through Invoke.
			string title=(string)box.Invoke((Func<string>)(() => box.Text));
			box.BeginInvoke((Action)box.Close);
			Assert.True(main.Join(10000));
			Assert.Equal("Side-By-Side Explorer",title);
		}
	}
}
