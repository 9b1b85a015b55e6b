/*
 * Passes this process's command-line arguments to an already running companion program. A named
 * mutex is used only to check whether the companion is running; if it isn't, a message box is
 * shown and nothing is sent. Otherwise the arguments are stored in a shared XML settings file, a
 * window handle is read from that file, and that window is notified with a registered window
 * message.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.Threading;

namespace cmdsbs
{
	public class CommandLine
	{
		[STAThread]
		private static void Main(string[] args)
		{
			bool new_instance;
			// new_instance is false when another process already created this named mutex, which
			// is taken to mean the companion is running.
			Mutex mutex = new Mutex(true,"SBSOnlyOne",out new_instance);

			if (new_instance)
			{	
				// Ownership is released at once, so the mutex serves only as a check.
				mutex.ReleaseMutex();
			
				string msg;
				string title;
				MessageBoxButtons btns;
				MessageBoxIcon icon;
				MessageBoxDefaultButton defbtn;
			
				msg="cmdsbs.exe requires SBS.exe to be running."+
					"\n\nAt this moment SBS.exe is not running."+
					"\n\nSet the 'Start application when Windows starts' option in SBS to have SBS.exe always on.";
				title="Side-By-Side Explorer";
				btns=MessageBoxButtons.OK;
				icon=MessageBoxIcon.Asterisk;
				defbtn=MessageBoxDefaultButton.Button1;
				MessageBox.Show(null,msg,title,btns,icon,defbtn);
				return;
			}
			
			int msgSBS=Win32.RegisterWindowMessage("cmdsbs.exe sending this to SBS.exe");
			int win=0;
			string cmd="";
			Globals.appdataPath=Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\Ralderio\\SideBySide Explorer";
			Globals.xmlPath=Globals.appdataPath+"\\app.xml";
			if (args.Length==0) return;
			if (args.Length==1)
			{
				cmd=args[0];
			}
			else
			{
				// Only the first two arguments are used; for example, "open" and "C:\x" become
				// "open|C:\x", and any third argument is dropped.
				cmd=args[0]+"|"+args[1];
			}
			XMLFunctions xml=new XMLFunctions(true);
			try
			{
				win=xml.GetHandle();
				xml.SetCommand(cmd);
			}
			finally
			{
				// The document is written back even when reading or setting a node throws, because
				// the writer has already recreated the file.
				xml.Write();
			}
			// The call returns without waiting for the target window to handle the message.
			Win32.SendNotifyMessage((IntPtr)win,msgSBS,IntPtr.Zero,IntPtr.Zero);
		}
	}	
	
	public class Globals
	{
		public const string bs="\\";
		public static string appdataPath="";
		public static string xmlPath="";
		public Globals()
		{
		}
	}
		
	public class Win32
	{
	
	    [DllImport("user32.dll", CharSet=CharSet.Unicode)]
		public static extern int RegisterWindowMessage (string str);
		
		[DllImport("user32.dll", CharSet=CharSet.Unicode)]
		public static extern bool SendNotifyMessage (IntPtr hWnd,int Msg, IntPtr wParam, IntPtr lParam);
		
	}
	
	public class XMLFunctions
	{
		string xmlPath="";
		System.Text.UTF8Encoding utf8NOBOM=null;
		System.Text.UTF8Encoding utf8BOM=null;
		XmlDocument doc=null;
		XmlTextWriter xr=null;
		public XMLFunctions(bool write)
		{
			xmlPath=Globals.xmlPath;
			Init(write);
		}
		private void Init(bool write)
		{
			utf8NOBOM=new System.Text.UTF8Encoding(false);
			utf8BOM=new System.Text.UTF8Encoding(true);
			
			doc=new XmlDocument();
			doc.XmlResolver=null;
			doc.Load(xmlPath);
			
			if (write)
			{
				xr=new XmlTextWriter(xmlPath,utf8BOM);
				xr.Formatting=Formatting.Indented;
				xr.Indentation=4;
			}
		}
		public void Write()
		{
			doc.WriteTo(xr);
			xr.Flush();
			xr.Close();
		}
		public string GetCommand()
		{
			return doc.SelectSingleNode("/ApplicationConfiguration/App/Command").InnerText;
		}
		public void SetCommand(string s)
		{
			doc.SelectSingleNode("/ApplicationConfiguration/App/Command").InnerText=s.Trim();
		}
		public int GetHandle()
		{
			// Throws if the Handle node's text is not an integer.
			return Convert.ToInt32(doc.SelectSingleNode("/ApplicationConfiguration/App/Handle").InnerText);
		}
		public void SetHandle(int handle)
		{
			doc.SelectSingleNode("/ApplicationConfiguration/App/Handle").InnerText=handle.ToString();
		}
	}
}
