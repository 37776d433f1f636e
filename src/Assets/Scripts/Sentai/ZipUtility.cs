/*
 * Compresses a byte array into an in-memory zip archive with one entry, and extracts such archives
 * back to bytes. It uses DotNetZip with UTF-8 entry names and an optional password.
 */
using Ionic.Zip;
using Ionic.Zlib;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Sentai
{
	internal class ZipUtility
	{
		public static ZipUtility Instance
		{
			get
			{
				return Singleton<ZipUtility>.Instance;
			}
		}

		private ZipUtility()
		{
		}

		/// <summary>
		/// The single entry is always named "nextentry". The archive bytes are complete only after
		/// the zip stream is closed, which finishes writing the archive, so ToArray must come after
		/// Close.
		/// </summary>
		public static byte[] Zip(byte[] src, string password = null)
		{
			MemoryStream memoryStream = new MemoryStream(src);
			MemoryStream memoryStream2 = new MemoryStream();
			ZipOutputStream zipOutputStream = new ZipOutputStream(memoryStream2);
			if (password != null)
			{
				zipOutputStream.Password = password;
			}
			zipOutputStream.AlternateEncoding = Encoding.GetEncoding("UTF-8");
			zipOutputStream.CompressionLevel = CompressionLevel.BestCompression;
			// Using long.MaxValue as the threshold keeps DotNetZip from using parallel deflate for
			// any input size.
			zipOutputStream.ParallelDeflateThreshold = 9223372036854775807L;
			zipOutputStream.PutNextEntry("nextentry");
			byte[] buf = new byte[2048];
			int num = 0;
			while ((num = memoryStream.Read(buf, 0, buf.Length)) > 0)
			{
				zipOutputStream.Write(buf, 0, num);
				memoryStream2.Flush();
			}
			zipOutputStream.Close();
			memoryStream2.Flush();
			byte[] result = memoryStream2.ToArray();
			memoryStream2.Close();
			return result;
		}

		/// <summary>
		/// Each entry's data replaces the previous result, so for an archive with several entries
		/// only the last entry is returned. An archive with no entries returns null. Data is
		/// collected 2048 bytes at a time.
		/// </summary>
		public static byte[] Unzip(byte[] src, string password = null)
		{
			byte[] result = null;
			MemoryStream stream = new MemoryStream(src);
			ZipInputStream zipInputStream = new ZipInputStream(stream);
			zipInputStream.ProvisionalAlternateEncoding = Encoding.GetEncoding("UTF-8");
			if (password != null)
			{
				zipInputStream.Password = password;
			}
			ZipEntry nextEntry;
			while ((nextEntry = zipInputStream.GetNextEntry()) != null)
			{
				List<byte> list = new List<byte>();
				byte[] array = new byte[2048];
				int num;
				while ((num = zipInputStream.Read(array, 0, array.Length)) > 0)
				{
					byte[] array2 = new byte[num];
					System.Array.Copy(array, 0, array2, 0, num);
					list.AddRange(array2);
				}
				result = list.ToArray();
			}
			zipInputStream.Close();
			stream.Close();
			return result;
		}
	}
}
