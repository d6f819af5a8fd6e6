/*
 * Reads the linker timestamp from an executable file's header and converts it to local time. The
 * file is scanned byte by byte for the four-byte pattern in pe, and the eight bytes after it are
 * read as two two-byte fields followed by a four-byte timestamp.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace ObreLia
{
    /// <summary>
    /// 時間用クラスです
    /// </summary>
    public class DateTimes
    {
        /// <summary>
        /// 対象アセンブリからビルド時間を取得します
        /// </summary>
        /// <param name="asmPath">アセンブリのパス</param>
        /// <returns>ビルド日時</returns>
        public DateTime GetBuildDateTime(string asmPath)
        {
            using (FileStream fs = new FileStream(asmPath, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                byte[] pe = new byte[] { 0x50, 0x45, 0x00, 0x00 };
                List<byte> buffer = new List<byte>();
                // Keeps a sliding window of the last four bytes read; if the pattern never
                // appears, ReadByte reaches the end of the stream and throws EndOfStreamException.
                while (true)
                {
                    buffer.Add(br.ReadByte());
                    if (pe.Length < buffer.Count)
                    {
                        buffer.RemoveAt(0);
                    }

                    if (pe.Length == buffer.Count)
                    {
                        bool result = true;
                        for (int i = 0; i < pe.Length; i++)
                        {
                            if (pe[i] != buffer[i])
                            {
                                result = false;
                                break;
                            }
                        }
                        if (result)
                        {
                            break;
                        }
                    }
                }
                var value = new { Machine = br.ReadBytes(2), NumberOfSections = br.ReadBytes(2), TimeDateStamp = br.ReadBytes(4) };
                // BitConverter uses the machine's byte order. The value counts seconds after the
                // UTC start built on the next line; for example, 3600 gives one hour after that
                // start, which ToLocalTime then shifts to the machine's time zone.
                var linkerTimestamp = BitConverter.ToInt32(value.TimeDateStamp, 0);
                var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                var dt = start.AddSeconds(linkerTimestamp);
                return dt.ToLocalTime();
            }
        }
    }
}
