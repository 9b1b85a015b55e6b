using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace cmdsbs.Tests
{
	public class ManagerTests
	{
		[Theory]
		[InlineData("\"  /home/me/left dir \" /srv/right /srv/third","/home/me/left dir |/srv/right\n")]
		[InlineData("/srv/only","/srv/only\n")]
		[InlineData("","")]
		public void HandsThePathsToTheManager(string arguments,string printed)
		{
			ProcessStartInfo start=new ProcessStartInfo("mono","\""+Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Manager.exe")+"\" "+arguments);
			start.UseShellExecute=false;
			start.RedirectStandardOutput=true;
			start.EnvironmentVariables["MONO_IOMAP"]="all";
			start.EnvironmentVariables["XDG_CONFIG_HOME"]=Directory.CreateDirectory(Path.Combine(Path.GetTempPath(),Path.GetRandomFileName())).FullName;
			using (Process manager=Process.Start(start))
			{
				var output=manager.StandardOutput.ReadToEndAsync();
				bool exited=manager.WaitForExit(30000);
				if (!exited) manager.Kill();
				Assert.True(exited);
				Assert.Equal(printed,output.Result);
				Assert.Equal(0,manager.ExitCode);
			}
		}
	}
}
