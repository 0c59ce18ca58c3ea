using System;
using System.IO;
using System.Threading;

namespace RemoveHelper
{
	internal class Program
	{
		private static void Main(string[] args)
		{
			// Resolved against the working directory, not the helper's own location, so the
			// launcher must set it.
			string path = Path.Combine(Environment.CurrentDirectory, "DraveBexVirtualLocation.exe");

			// Retries every 100 ms until the file is gone, so a locked file is deleted once
			// released; after a minute it gives up, prints the error and exits with 1.
			int tries = 0;
			while (File.Exists(path))
			{
				try
				{
					File.Delete(path);
				}
				catch (Exception exp)
				{
					if (++tries == 600)
					{
						Console.Error.WriteLine(exp.Message);
						Environment.Exit(1);
					}
					Thread.Sleep(100);
				}
			}
		}
	}
}
