// Stand-in for the manager, SBS.exe, which is not part of this project: it runs cmdsbs.exe's own Main
// with its arguments and prints each command that cmdsbs.exe hands it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace cmdsbs
{
	public class Manager
	{
		const int GWLP_WNDPROC=-4;
		delegate IntPtr WndProc(IntPtr hWnd,int msg,IntPtr wParam,IntPtr lParam);
		static WndProc proc=Receive;
		static int msgSBS;

		[DllImport("user32.dll")]
		static extern IntPtr SetWindowLongPtr(IntPtr hWnd,int index,WndProc proc);

		[STAThread]
		private static void Main(string[] args)
		{
			Mutex mutex=new Mutex(true,"SBSOnlyOne");
			Globals.appdataPath=Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\Ralderio\\SideBySide Explorer";
			Globals.xmlPath=Globals.appdataPath+"\\app.xml";
			if (!File.Exists(Globals.xmlPath))
			{
				Directory.CreateDirectory(Globals.appdataPath);
				File.WriteAllText(Globals.xmlPath,"<ApplicationConfiguration><App><Handle /><Command /></App></ApplicationConfiguration>");
			}
			int handle=System.Diagnostics.Process.GetCurrentProcess().Id;
			XMLFunctions xml=new XMLFunctions(true);
			xml.SetHandle(handle);
			xml.Write();
			msgSBS=Win32.RegisterWindowMessage("cmdsbs.exe sending this to SBS.exe");
			SetWindowLongPtr((IntPtr)handle,GWLP_WNDPROC,proc);
			AppDomain.CurrentDomain.ExecuteAssembly(typeof(CommandLine).Assembly.Location,args);
			GC.KeepAlive(mutex);
		}

		static IntPtr Receive(IntPtr hWnd,int msg,IntPtr wParam,IntPtr lParam)
		{
			if (msg==msgSBS) Console.WriteLine(new XMLFunctions(false).GetCommand());
			return IntPtr.Zero;
		}
	}
}
