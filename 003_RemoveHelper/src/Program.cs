using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace RemoveHelper
{
	internal class Program
	{
		private static void Main(string[] args)
		{
			// Resolved against the working directory, not the helper's own location, so the
			// launcher must set it.
			string path = Path.Combine(Environment.CurrentDirectory, "DraveBexVirtualLocation.exe");

			// Retries without delay until the file is gone, so a locked file is deleted once
			// released.
			while (File.Exists(path))
			{
				try
				{
					File.Delete(path);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
