// Stand-in for Java.IO.File: a path, made under the device's data folder when absolute.
namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public static readonly string Separator = "/";
		readonly string path;

		public File(string path) { this.path = path; }
		public File(File parent, string child) { path = parent.path + Separator + child; }

		public string AbsolutePath => path;
		public string Path => path;
		string Local => System.IO.Path.Combine(Stubs.Phone.DataDir ?? "", path.TrimStart('/'));
		public bool Exists() => System.IO.Directory.Exists(Local) || System.IO.File.Exists(Local);
		/// <summary>
		/// This returns true even when the folder already exists; Java gives false.
		/// </summary>
		public bool Mkdirs() { System.IO.Directory.CreateDirectory(Local); return true; }
		public override string ToString() => path;
	}
}
