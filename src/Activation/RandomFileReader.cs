/*
 * Reads a file's bytes by invoking, through reflection, one of ten MethodInfo slots chosen at
 * random. InitializeReaders fills every slot with the same File method, found by the name
 * GetString142, so the chosen slot does not change the result. InitializeReaders must run first;
 * otherwise the chosen slot is null and Invoke throws NullReferenceException.
 */
using System;
using System.IO;
using System.Reflection;
using Sleeper;
using static Localization.StringTable;

namespace Activation
{
	static class RandomFileReader
	{
		internal static MethodInfo ReadMethod1;
		internal static MethodInfo ReadMethod2;
		internal static MethodInfo ReadMethod3;
		internal static MethodInfo ReadMethod4;
		internal static MethodInfo ReadMethod5;
		internal static MethodInfo ReadMethod6;
		internal static MethodInfo ReadMethod7;
		internal static MethodInfo ReadMethod8;
		internal static MethodInfo ReadMethod9;
		internal static MethodInfo ReadMethod10;

		/// <summary>
		/// Random.Next excludes its upper bound, so the result is 1 to 10, and each value has a
		/// matching case below.
		/// </summary>
		internal static int PickRandomSlot()
		{
			return new Random().Next(1, 11);
		}

		internal static void InitializeReaders()
		{
			MethodInfo lookup(string name) => typeof(File).GetMethod(name);

			ReadMethod1 = lookup(GetString142());
			ReadMethod2 = lookup(GetString142());
			ReadMethod3 = lookup(GetString142());
			ReadMethod4 = lookup(GetString142());
			ReadMethod5 = lookup(GetString142());
			ReadMethod6 = lookup(GetString142());
			ReadMethod7 = lookup(GetString142());
			ReadMethod8 = lookup(GetString142());
			ReadMethod9 = lookup(GetString142());
			ReadMethod10 = lookup(GetString142());
		}

		/// <summary>
		/// The invoked method takes the path as its only argument and returns byte[]. Its
		/// exceptions arrive wrapped in TargetInvocationException, and LoadLicenseText catches them
		/// along with everything else.
		/// </summary>
		internal static byte[] ReadFileBytesRandomly(string path)
		{
			int activity = PickRandomSlot();
			byte[] data = null;
			switch (activity)
			{
				case 1:
					data = (byte[])ReadMethod1.Invoke(null, new object[] { path });
					break;

				case 2:
					data = (byte[])ReadMethod2.Invoke(null, new object[] { path });
					break;

				case 3:
					data = (byte[])ReadMethod3.Invoke(null, new object[] { path });
					break;

				case 4:
					data = (byte[])ReadMethod4.Invoke(null, new object[] { path });
					break;

				case 5:
					data = (byte[])ReadMethod5.Invoke(null, new object[] { path });
					break;

				case 6:
					data = (byte[])ReadMethod6.Invoke(null, new object[] { path });
					break;

				case 7:
					data = (byte[])ReadMethod7.Invoke(null, new object[] { path });
					break;

				case 8:
					data = (byte[])ReadMethod8.Invoke(null, new object[] { path });
					break;

				case 9:
					data = (byte[])ReadMethod9.Invoke(null, new object[] { path });
					break;

				case 10:
					data = (byte[])ReadMethod10.Invoke(null, new object[] { path });
					break;
			}
			return data;
		}
	}
}
