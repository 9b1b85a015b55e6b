/*
 * Starts the stub Manager.exe under mono as a child process with a fresh config folder, then
 * checks what it prints and its exit code.
 */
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
			Assert.Equal(printed,Run(arguments,Path.Combine(Path.GetTempPath(),Path.GetRandomFileName()),0));
		}

		[Fact]
		public void KeepsTheSettingsWhenTheCommandCannotBeSet()
		{
			string config=Path.Combine(Path.GetTempPath(),Path.GetRandomFileName());
			string xmlPath=Directory.CreateDirectory(config+"/Ralderio/SideBySide Explorer").FullName+"/app.xml";
			// This app.xml has no Command element, so the command cannot be stored. The empty
			// Handle element contains no "<Handle>" text, so the final check passes only if the
			// written handle remains in the file.
			File.WriteAllText(xmlPath,"<ApplicationConfiguration><App><Handle /></App></ApplicationConfiguration>");
			Run("/srv/only",config,1);
			Assert.Contains("<Handle>",File.ReadAllText(xmlPath));
		}

		static string Run(string arguments,string config,int exitCode)
		{
			ProcessStartInfo start=new ProcessStartInfo("mono","\""+Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Manager.exe")+"\" "+arguments);
			start.UseShellExecute=false;
			start.RedirectStandardOutput=true;
			// On Unix, Mono resolves ApplicationData under XDG_CONFIG_HOME, so each run gets its
			// own app.xml. MONO_IOMAP lets the backslashed paths work.
			start.EnvironmentVariables["MONO_IOMAP"]="all";
			start.EnvironmentVariables["XDG_CONFIG_HOME"]=Directory.CreateDirectory(config).FullName;
			using (Process manager=Process.Start(start))
			{
				// Reading starts before the wait so that a full output pipe cannot block the
				// child.
				var output=manager.StandardOutput.ReadToEndAsync();
				bool exited=manager.WaitForExit(30000);
				if (!exited) manager.Kill();
				Assert.True(exited);
				Assert.Equal(exitCode,manager.ExitCode);
				return output.Result;
			}
		}
	}
}
