/*
 * Reads and writes ID3 tags on audio files, keeping every field as a frame in an ID3FrameList that
 * all getters, setters and writers share. Loading first looks for an ID3v2 header at the start of
 * the file or stream and otherwise falls back to the 128-byte ID3v1 block at the end. Version 2
 * frames are unpacked, after optional unsynchronisation decoding and extended-header skipping,
 * into items keyed by TagValue; TXX/TXXX frames are split into an 8-byte sub-tag and a value.
 * Saving either builds a fresh ID3v2 block with GetBuffer or patches the ID3v1 fields inside a
 * caller's buffer. Most accessors need a loaded tag or CreateTag first, since they read
 * id3FrameList without a null check.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace DDJContents
{
	public class ID3Tag : IDisposable
	{
		/// <summary>
		/// Layout selector: 0 or 1 after an ID3v1 load, 2, 3 or 4 after an ID3v2 load, and the
		/// minor version after CreateTag; SetTagV2 and WriteTagV2 use it as the index into their
		/// fieldLengths tables.
		/// </summary>
		private byte version;
		/// <summary>
		/// The ID3v2 header flags byte; SetTagV2 tests bit 128 for unsynchronisation and bit 64 for
		/// an extended header.
		/// </summary>
		private byte flag;
		private ID3FrameList id3FrameList;
		private bool doUnsynchronisation;
		/// <summary>
		/// Running byte total that WriteTagV2 adds to for each frame it writes; CreateTag resets it
		/// to zero.
		/// </summary>
		private int frameSize;
		/// <summary>
		/// True when the last ID3v2 load produced a TAG_AENC frame; read through AEncord.
		/// </summary>
		private bool AEnc;

		/// <summary>
		/// Any failure leaves the list null, so later accessors such as GetCharCode or GetMajorVer
		/// would throw.
		/// </summary>
		public ID3Tag(string filePath)
		{
			id3FrameList = null;
			doUnsynchronisation = false;
			frameSize = 0;
			AEnc = false;
			if (!LoadV2(filePath))
			{
				LoadV1(filePath);
			}
		}

		public ID3Tag()
		{
			id3FrameList = null;
			doUnsynchronisation = false;
			frameSize = 0;
			AEnc = false;
		}

		/// <summary>
		/// The reader must sit where a tag may begin; on a match the reader is left just after the
		/// three marker bytes, where LoadV2 and LoadV1 expect it.
		/// </summary>
		public bool Load(BinaryReader br)
		{
			if (br == null)
			{
				return false;
			}
			// At least four bytes are needed so the three marker bytes can be read safely.
			if (br.BaseStream.Length - br.BaseStream.Position < 4L)
			{
				return false;
			}
			byte[] buffer = br.ReadBytes(3);
			if (buffer[0] == 73 && buffer[1] == 68 && buffer[2] == 51)
			{
				LoadV2(br);
				return true;
			}
			if (buffer[0] == 84 && buffer[1] == 65 && buffer[2] == 71)
			{
				LoadV1(br);
				return true;
			}
			// Falls back to the ID3v1 block at the last 128 bytes; after reading its marker the
			// reader is at offset length-125, the first title byte.
			if (br.BaseStream.Length > 128L)
			{
				br.BaseStream.Position = br.BaseStream.Length - 128L;
				byte[] tailMarker = br.ReadBytes(3);
				if (tailMarker[0] == 84 && tailMarker[1] == 65 && tailMarker[2] == 71)
				{
					LoadV1(br);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true if either form was found; an ID3v2 tag at the start wins over an ID3v1
		/// block at the end.
		/// </summary>
		public bool Load(string filePath)
		{
			bool result;
			if (LoadV2(filePath))
			{
				result = true;
			}
			else
			{
				result = LoadV1(filePath);
			}
			return result;
		}

		/// <summary>
		/// When data is null, writes a freshly built ID3v2 tag from GetBuffer; otherwise writes
		/// data back, first updating its trailing ID3v1 block if one is there.
		/// </summary>
		public bool SaveToStream(FileStream stream, byte[] data)
		{
			int index;
			DDJString.ByteString titleData;
			DDJString.ByteString artistData;
			DDJString.ByteString albumData;
			DDJString.ByteString yearData;
			DDJString.ByteString genreData;
			BufferedStream bufferedStream = new BufferedStream(stream);
			if (bufferedStream != null)
			{
				if (data == null)
				{
					data = GetBuffer();
				}
				else
				{
					// Expects data to end with a 128-byte ID3v1 block: marker at 0, title at 3,
					// artist at 33, album at 63, year at 93 and genre at 127.
					int tagStart = data.Length - 128;
					if (data[tagStart] == 84 && data[tagStart + 1] == 65 && data[tagStart + 2] == 71)
					{
						titleData = GetData(TagValue.TAG_TITLE);
						artistData = GetData(TagValue.TAG_ARTIST);
						albumData = GetData(TagValue.TAG_ALBUM);
						yearData = GetData(TagValue.TAG_YEAR);
						genreData = GetData(TagValue.TAG_GENRE);
						Array.Copy(titleData.GetByteString(), 0, data, tagStart + 3, Math.Min(titleData.GetLength(), 30));
						Array.Copy(artistData.GetByteString(), 0, data, tagStart + 33, Math.Min(artistData.GetLength(), 30));
						Array.Copy(albumData.GetByteString(), 0, data, tagStart + 63, Math.Min(albumData.GetLength(), 30));
						Array.Copy(yearData.GetByteString(), 0, data, tagStart + 93, Math.Min(yearData.GetLength(), 4));
						// An empty genre is stored as 255; longer values are cut to one byte, and
						// title, artist and album to 30 bytes.
						if (genreData.GetLength() == 0)
						{
							data[tagStart + 127] = 255;
						}
						else
						{
							Array.Copy(genreData.GetByteString(), 0, data, tagStart + 127, Math.Min(genreData.GetLength(), 1));
						}
						// Zero-fills each field after its value; a value of 30 or more bytes skips
						// this loop, so a 12-byte title clears bytes 12 to 29.
						for (index = titleData.GetLength(); index < 30; index++)
						{
							data[tagStart + 3 + index] = 0;
						}
						for (index = artistData.GetLength(); index < 30; index++)
						{
							data[tagStart + 33 + index] = 0;
						}
						for (index = albumData.GetLength(); index < 30; index++)
						{
							data[tagStart + 63 + index] = 0;
						}
						for (index = yearData.GetLength(); index < 4; index++)
						{
							data[tagStart + 93 + index] = 0;
						}
					}
				}
				bufferedStream.Write(data, 0, data.Length);
				// Closing the BufferedStream flushes it and also closes the FileStream passed in,
				// so the caller cannot keep using it.
				bufferedStream.Close();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first frame with the given tag, in a ByteString that uses enc when one is
		/// given; with no list or no match the result is empty.
		/// </summary>
		public DDJString.ByteString GetData(TagValue tagValue, Encoding enc)
		{
			DDJString.ByteString byteString = new DDJString.ByteString();
			if (enc != null)
			{
				byteString.Encoding = enc;
			}
			if (id3FrameList == null)
			{
				return byteString;
			}
			if (id3FrameList.Count == 0)
			{
				return byteString;
			}
			for (int index = 0; index < id3FrameList.Count; index++)
			{
				ID3FrameItem item = id3FrameList[index];
				if (item.tagValue == tagValue)
				{
					byteString.SetString(item.data);
					return byteString;
				}
			}
			return byteString;
		}

		/// <summary>
		/// Same as the lookup above but also matches serialCount, so repeated frames such as marks
		/// can be told apart.
		/// </summary>
		public DDJString.ByteString GetData(TagValue tagValue, int serial)
		{
			DDJString.ByteString byteString = new DDJString.ByteString();
			if (id3FrameList == null)
			{
				return byteString;
			}
			if (id3FrameList.Count == 0)
			{
				return byteString;
			}
			for (int index = 0; index < id3FrameList.Count; index++)
			{
				ID3FrameItem item = id3FrameList[index];
				if (item.tagValue == tagValue && item.serialCount == serial)
				{
					byteString.SetString(item.data);
					return byteString;
				}
			}
			return byteString;
		}

		public DDJString.ByteString GetData(TagValue tagValue)
		{
			DDJString.ByteString byteString = new DDJString.ByteString();
			if (id3FrameList == null)
			{
				return byteString;
			}
			if (id3FrameList.Count == 0)
			{
				return byteString;
			}
			for (int index = 0; index < id3FrameList.Count; index++)
			{
				ID3FrameItem item = id3FrameList[index];
				if (item.tagValue == tagValue)
				{
					byteString.SetString(item.data);
					return byteString;
				}
			}
			return byteString;
		}

		/// <summary>
		/// Replaces the data of the first frame with this tag; if none exists it may add a plain
		/// frame and, when TagToSubTag knows the tag, an extended frame too, so both can be added
		/// in one call.
		/// </summary>
		public void SetData(TagValue tagValue, DDJString.ByteString value)
		{
			if (id3FrameList != null)
			{
				for (int index = 0; index < id3FrameList.Count; index++)
				{
					if (id3FrameList[index].tagValue == tagValue)
					{
						// The stored bytes are what value.GetByteString returns, with no encoding
						// change or char code update.
						id3FrameList[index].data = value.GetByteString();
						return;
					}
				}
				byte[] frameID = id3FrameList.TagToFrameID(tagValue);
				if (frameID != null)
				{
					ID3FrameItem frameItem = new ID3FrameItem(tagValue, frameID, value.GetByteString());
					// frameIndex is the list position the new item will take.
					frameItem.frameIndex = (uint)id3FrameList.Count;
					id3FrameList.Add(frameItem);
				}
				byte[] subTag = id3FrameList.TagToSubTag(tagValue);
				if (subTag != null)
				{
					ID3FrameItem extendItem = new ID3FrameItem(tagValue, id3FrameList.TagToFrameID(TagValue.TAG_EXTEND), value.GetByteString());
					extendItem.frameIndex = (uint)id3FrameList.Count;
					extendItem.subTag = subTag;
					id3FrameList.Add(extendItem);
				}
			}
		}

		/// <summary>
		/// Like the overload above but matches and stamps serialCount, and looks up the sub-tag by
		/// serial.
		/// </summary>
		public void SetData(TagValue tagValue, int serial, DDJString.ByteString value)
		{
			if (id3FrameList != null)
			{
				for (int index = 0; index < id3FrameList.Count; index++)
				{
					if (id3FrameList[index].tagValue == tagValue && id3FrameList[index].serialCount == serial)
					{
						id3FrameList[index].data = value.GetByteString();
						return;
					}
				}
				byte[] frameID = id3FrameList.TagToFrameID(tagValue);
				if (frameID != null)
				{
					ID3FrameItem frameItem = new ID3FrameItem(tagValue, frameID, value.GetByteString());
					frameItem.frameIndex = (uint)id3FrameList.Count;
					frameItem.serialCount = serial;
					id3FrameList.Add(frameItem);
				}
				byte[] subTag = id3FrameList.TagToSubTag(tagValue, serial);
				if (subTag != null)
				{
					ID3FrameItem extendItem = new ID3FrameItem(tagValue, id3FrameList.TagToFrameID(TagValue.TAG_EXTEND), value.GetByteString());
					extendItem.frameIndex = (uint)id3FrameList.Count;
					extendItem.serialCount = serial;
					extendItem.subTag = subTag;
					id3FrameList.Add(extendItem);
				}
			}
		}

		/// <summary>
		/// Encodes value with the char code of the frame it replaces; unlike the ByteString
		/// overloads it adds an extended frame only when no plain frame ID exists.
		/// </summary>
		public void SetData(TagValue tagValue, string value)
		{
			if (id3FrameList != null)
			{
				for (int index = 0; index < id3FrameList.Count; index++)
				{
					ID3FrameItem item = id3FrameList[index];
					if (item.tagValue == tagValue)
					{
						Encoding encoding = ID3FrameItem.GetCharEncByCharCode(item);
						// An empty string clears the frame's data to null, which makes WriteTagV2
						// skip the frame.
						if (value == "")
						{
							item.data = null;
						}
						else
						{
							item.data = encoding.GetBytes(value);
						}
						return;
					}
				}
				byte[] frameID = id3FrameList.TagToFrameID(tagValue);
				if (frameID != null)
				{
					ID3FrameItem frameItem = new ID3FrameItem(tagValue, frameID, value);
					frameItem.frameIndex = (uint)id3FrameList.Count;
					id3FrameList.Add(frameItem);
				}
				else
				{
					byte[] subTag = id3FrameList.TagToSubTag(tagValue);
					if (subTag != null)
					{
						ID3FrameItem extendItem = new ID3FrameItem(tagValue, id3FrameList.TagToFrameID(TagValue.TAG_EXTEND), value);
						extendItem.frameIndex = (uint)id3FrameList.Count;
						extendItem.subTag = subTag;
						id3FrameList.Add(extendItem);
					}
				}
			}
		}

		/// <summary>
		/// Adds a zero-filled extended frame whose size shrinks as marks are added, for lists whose
		/// majorVer is 2 to 4 and for at most 30 marks.
		/// </summary>
		public void SetDummyData(long[] _mark)
		{
			if (_mark != null)
			{
				int length = _mark.Length;
				if (length >= 0 && length <= 30 && id3FrameList != null && id3FrameList.majorVer >= 2 && id3FrameList.majorVer <= 4)
				{
					int dummySize = 870;
					for (int markIndex = 0; markIndex < _mark.Length; markIndex++)
					{
						// Each mark costs 21 bytes plus the length of its decimal text; for marks
						// 1234 and -5 the size is 870 - 25 - 23 = 822, clamped to 0 if negative.
						dummySize = -21 - _mark[markIndex].ToString().Length + dummySize;
					}
					if (dummySize < 0)
					{
						dummySize = 0;
					}
					byte[] buffer = new byte[dummySize];
					for (int bufferIndex = 0; bufferIndex < buffer.Length; bufferIndex++)
					{
						buffer[bufferIndex] = 0;
					}
					ID3FrameItem frameItem = new ID3FrameItem(TagValue.TAG_MARK, id3FrameList.TagToFrameID(TagValue.TAG_EXTEND), buffer);
					frameItem.frameIndex = (uint)id3FrameList.Count;
					frameItem.subTag = id3FrameList.GetDummyDataSubTag();
					id3FrameList.Add(frameItem);
				}
			}
		}

		/// <summary>
		/// Builds a complete ID3v2 tag: a 10-byte header with zero revision and flags, followed by
		/// each item's bytes from GetItemBuffer in list order.
		/// </summary>
		public byte[] GetBuffer()
		{
			byte[] buffer = new byte[10];
			buffer[0] = 73;
			buffer[1] = 68;
			buffer[2] = 51;
			buffer[3] = (byte)id3FrameList.minorVer;
			buffer[4] = 0;
			buffer[5] = 0;
			buffer[6] = 0;
			buffer[7] = 0;
			buffer[8] = 0;
			buffer[9] = 0;
			// Items whose buffer is null are skipped; each append copies the whole buffer built so
			// far into a larger array.
			for (int index = 0; index < id3FrameList.Count; index++)
			{
				byte[] itemBuffer = id3FrameList.GetItemBuffer(index);
				if (itemBuffer != null)
				{
					int currentLength = buffer.Length;
					byte[] joined = new byte[itemBuffer.Length + currentLength];
					Array.Copy(buffer, 0, joined, 0, currentLength);
					Array.Copy(itemBuffer, 0, joined, buffer.Length, itemBuffer.Length);
					buffer = joined;
				}
			}
			// The header size counts only frame bytes; with frames of 20 and 15 bytes it is 35,
			// stored synchsafe as 0,0,0,35 in bytes 6 to 9.
			Array.Copy(UInt32ToSynchsafe4((uint)(buffer.Length - 10)), 0, buffer, 6, 4);
			return buffer;
		}

		/// <summary>
		/// Returns the char code of the first frame with this tag, or 255 when none matches.
		/// </summary>
		public byte GetCharCode(TagValue tagValue)
		{
			for (int index = 0; index < id3FrameList.Count; index++)
			{
				if (id3FrameList[index].tagValue == tagValue)
				{
					return id3FrameList[index].charCode;
				}
			}
			return 255;
		}

		/// <summary>
		/// Sets the char code only on the first frame matching both tag and serial; no frame is
		/// added when none matches.
		/// </summary>
		public void SetCharCode(TagValue tagValue, int serial, byte charCode)
		{
			for (int index = 0; index < id3FrameList.Count; index++)
			{
				if (id3FrameList[index].tagValue == tagValue && id3FrameList[index].serialCount == serial)
				{
					id3FrameList[index].charCode = charCode;
					break;
				}
			}
		}

		public void SetCharCode(TagValue tagValue, byte charCode)
		{
			for (int index = 0; index < id3FrameList.Count; index++)
			{
				if (id3FrameList[index].tagValue == tagValue)
				{
					id3FrameList[index].charCode = charCode;
					break;
				}
			}
		}

		public int GetMajorVer()
		{
			return id3FrameList.majorVer;
		}

		public int GetMinorVer()
		{
			return id3FrameList.minorVer;
		}

		public int GetRevision()
		{
			return id3FrameList.revision;
		}

		public ID3FrameItem Get(TagValue tagValue)
		{
			if (id3FrameList == null)
			{
				return null;
			}
			for (int index = 0; index < id3FrameList.Count; index++)
			{
				if (id3FrameList[index].tagValue == tagValue)
				{
					return id3FrameList[index];
				}
			}
			return null;
		}

		/// <summary>
		/// Starts an empty tag of the given version, dropping any frames already loaded; the minor
		/// version also becomes the field layout selector.
		/// </summary>
		public void CreateTag(int majVer, int minVer, int rev)
		{
			doUnsynchronisation = false;
			frameSize = 0;
			version = (byte)minVer;
			if (id3FrameList != null)
			{
				id3FrameList.Clear();
			}
			id3FrameList = new ID3FrameList(majVer, minVer, rev);
		}

		/// <summary>
		/// Only checks whether the last 128 bytes start with the ID3v1 marker; the reader is left
		/// three bytes into that block.
		/// </summary>
		public static bool AnalysisID3TagV1(BinaryReader br)
		{
			if (br == null)
			{
				return false;
			}
			if (br.BaseStream.Length < 128L)
			{
				return false;
			}
			br.BaseStream.Position = br.BaseStream.Length - 128L;
			try
			{
				byte[] buffer = br.ReadBytes(3);
				if (buffer[0] == 84 && buffer[1] == 65 && buffer[2] == 71)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Module1.WriteErrorLog(ex, string.Concat("DDJContets.dll", " [ID3Tag::AnalysisID3TagV1]"));
			}
			return false;
		}

		/// <summary>
		/// Walks ID3v2 tags stored back to back from the start of the stream and returns in start
		/// the offset just past the last one.
		/// </summary>
		public static bool AnalysisID3Tag(BinaryReader br, ref long start)
		{
			if (br == null)
			{
				return false;
			}
			if (br.BaseStream.Position != 0L)
			{
				br.BaseStream.Position = 0L;
			}
			bool result = false;
			start = 0L;
			try
			{
				while (br.BaseStream.Length - br.BaseStream.Position > 10L)
				{
					byte[] buffer = br.ReadBytes(3);
					if (buffer[0] != 73)
					{
						break;
					}
					if (buffer[1] != 68)
					{
						break;
					}
					if (buffer[2] != 51)
					{
						break;
					}
					// Skips the version, revision and flags bytes to reach the 4-byte synchsafe
					// size that follows them.
					br.BaseStream.Position += 3L;
					uint tagSize = Synchsafe4ToUInt32(br.ReadBytes(4));
					// Each tag takes its size plus its 10-byte header; a first tag of size 1000
					// puts start at 1010, and a second of size 500 there moves it to 1520.
					start = start + tagSize + 10u;
					br.BaseStream.Position = start;
					result = true;
				}
				return result;
			}
			catch (Exception ex)
			{
				Module1.WriteErrorLog(ex, string.Concat("DDJContets.dll", " [ID3Tag::AnalysisID3Tag]"));
			}
			finally
			{
				// The reader is rewound to 0 on every exit, including after an error, which also
				// returns false.
				br.BaseStream.Position = 0L;
			}
			return false;
		}

		/// <summary>
		/// Reads the 125 bytes after the marker: title, artist, album, year, comment and then one
		/// genre byte.
		/// </summary>
		private void LoadV1(BinaryReader br)
		{
			byte[] title = br.ReadBytes(30);
			byte[] artist = br.ReadBytes(30);
			byte[] album = br.ReadBytes(30);
			byte[] year = br.ReadBytes(4);
			byte[] comment = br.ReadBytes(30);
			// A zero at comment byte 28 followed by a non-zero byte 29 marks the 1.1 layout, where
			// byte 29 is the track number and the comment is only 28 bytes.
			if (comment[28] == 0 && comment[29] != 0)
			{
				version = 1;
				id3FrameList = new ID3FrameList(1, 1, 0);
				SetTagV1(Encoding.ASCII.GetBytes("NAME"), TagValue.TAG_TITLE, title);
				SetTagV1(Encoding.ASCII.GetBytes("ARTIST"), TagValue.TAG_ARTIST, artist);
				SetTagV1(Encoding.ASCII.GetBytes("ALBUM"), TagValue.TAG_ALBUM, album);
				SetTagV1(Encoding.ASCII.GetBytes("YEAR"), TagValue.TAG_YEAR, year);
				byte[] shortComment = new byte[28];
				Array.Copy(comment, 0, shortComment, 0, 28);
				SetTagV1(Encoding.ASCII.GetBytes("COMMENT"), TagValue.TAG_COMMENT, shortComment);
				byte[] track = new byte[1];
				Array.Copy(comment, 29, track, 0, 1);
				SetTagV1(Encoding.ASCII.GetBytes("TRACK"), TagValue.TAG_TRACK, track);
				SetTagV1(Encoding.ASCII.GetBytes("GENRE"), TagValue.TAG_GENRE, br.ReadBytes(1));
			}
			else
			{
				version = 0;
				id3FrameList = new ID3FrameList(1, 0, 0);
				SetTagV1(Encoding.ASCII.GetBytes("NAME"), TagValue.TAG_TITLE, title);
				SetTagV1(Encoding.ASCII.GetBytes("ARTIST"), TagValue.TAG_ARTIST, artist);
				SetTagV1(Encoding.ASCII.GetBytes("ALBUM"), TagValue.TAG_ALBUM, album);
				SetTagV1(Encoding.ASCII.GetBytes("YEAR"), TagValue.TAG_YEAR, year);
				SetTagV1(Encoding.ASCII.GetBytes("COMMENT"), TagValue.TAG_COMMENT, comment);
				SetTagV1(Encoding.ASCII.GetBytes("GENRE"), TagValue.TAG_GENRE, br.ReadBytes(1));
			}
		}

		/// <summary>
		/// File.OpenRead runs before the try, so a missing or locked file throws to the caller
		/// instead of being logged.
		/// </summary>
		public bool LoadV1(string filePath)
		{
			FileStream fileStream = File.OpenRead(filePath);
			BinaryReader binaryReader = new BinaryReader(fileStream);
			try
			{
				if (binaryReader != null)
				{
					long length = binaryReader.BaseStream.Length;
					if (length < 128L)
					{
						return false;
					}
					binaryReader.BaseStream.Position = length - 128L;
					if (binaryReader.ReadByte() != 84)
					{
						return false;
					}
					if (binaryReader.ReadByte() != 65)
					{
						return false;
					}
					if (binaryReader.ReadByte() != 71)
					{
						return false;
					}
					LoadV1(binaryReader);
					return true;
				}
			}
			catch (Exception ex)
			{
				Module1.WriteErrorLog(ex, string.Concat("DDJContets.dll", " [ID3Tag::LoadV1]"));
			}
			finally
			{
				fileStream.Close();
			}
			return false;
		}

		/// <summary>
		/// Stores a fixed-size field as a frame with its bytes plus a trailing zero; a 30-byte
		/// title gives 31 data bytes and a synchsafe size of 32.
		/// </summary>
		private void SetTagV1(byte[] frameID, TagValue tagValue, byte[] frameData)
		{
			// ReadBytes returns fewer bytes at end of stream, so an empty read adds no frame.
			if (frameData.Length != 0)
			{
				ID3FrameItem frameItem = new ID3FrameItem();
				frameItem.frameIndex = (uint)id3FrameList.Count;
				frameItem.frameID = frameID;
				frameItem.statusFlag = 0;
				frameItem.formatFlag = 0;
				frameItem.encryption = 0;
				frameItem.grouping = 0;
				frameItem.charCode = 0;
				byte[] paddedData = new byte[frameData.Length + 1];
				frameItem.data = paddedData;
				Array.Copy(frameData, 0, paddedData, 0, frameData.Length);
				byte[] itemData = frameItem.data;
				itemData[itemData.Length - 1] = 0;
				frameItem.size = UInt32ToSynchsafe4((uint)(frameItem.data.Length + 1));
				frameItem.tagValue = tagValue;
				id3FrameList.Add(frameItem);
			}
		}

		/// <summary>
		/// Expects the reader just after the marker; reads major version, revision, flags and the
		/// 4-byte synchsafe size.
		/// </summary>
		private void LoadV2(BinaryReader br)
		{
			byte majorByte = br.ReadByte();
			byte revisionByte = br.ReadByte();
			// Major 2 maps to 2, major 3 with revision 0 to 3, and major 4 or major 3 with
			// revision 1 to 4; any other pair leaves the previous value.
			if (majorByte == 2)
			{
				version = 2;
			}
			else if (majorByte == 3 && revisionByte == 0)
			{
				version = 3;
			}
			else if (majorByte == 4 || (majorByte == 3 && revisionByte == 1))
			{
				version = 4;
			}
			id3FrameList = new ID3FrameList(2, version, revisionByte);
			flag = br.ReadByte();
			uint tagSize = Synchsafe4ToUInt32(br.ReadBytes(4));
			long remaining = br.BaseStream.Length - br.BaseStream.Position;
			if (remaining < 0L)
			{
				remaining = 0L;
			}
			// The size is clamped to the bytes left, so a short file yields a short tag buffer
			// rather than a read past the end.
			if (tagSize > remaining)
			{
				tagSize = (uint)remaining;
			}
			SetTagV2(br.ReadBytes((int)tagSize));
			AEnc = Get(TagValue.TAG_AENC) != null;
		}

		/// <summary>
		/// Needs at least 10 bytes for a full header; failures are logged with the file name and
		/// reported as false.
		/// </summary>
		private bool LoadV2(string filePath)
		{
			string logMessage;
			FileStream fileStream = File.OpenRead(filePath);
			BinaryReader binaryReader = new BinaryReader(fileStream);
			try
			{
				if (binaryReader != null && binaryReader.BaseStream.Length - binaryReader.BaseStream.Position >= 10L)
				{
					byte[] buffer = binaryReader.ReadBytes(3);
					if (buffer[0] == 73 && buffer[1] == 68 && buffer[2] == 51)
					{
						LoadV2(binaryReader);
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				logMessage = string.Concat("DDJContets.dll", " [ID3Tag::LoadV2]\n");
				logMessage = string.Concat(logMessage, "FileName = ");
				logMessage = string.Concat(logMessage, filePath);
				Module1.WriteErrorLog(ex, logMessage);
			}
			finally
			{
				fileStream.Close();
			}
			return false;
		}

		/// <summary>
		/// Parses the frames of an ID3v2 tag body into id3FrameList, using the version to pick
		/// 3-byte or 4-byte ID and size fields.
		/// </summary>
		private void SetTagV2(byte[] buffer)
		{
			uint position = 0;
			// Indexed by version: versions 0 and 2 use 3-byte fields, 3 and 4 use 4-byte fields,
			// and 1 has no fields.
			uint[] fieldLengths = new uint[5];
			fieldLengths[0] = 3u;
			fieldLengths[1] = 0u;
			fieldLengths[2] = 3u;
			fieldLengths[3] = 4u;
			fieldLengths[4] = 4u;
			string logMessage;
			string[] extendFrameIds = new string[5];
			extendFrameIds[0] = "TXX";
			extendFrameIds[1] = "";
			extendFrameIds[2] = "TXX";
			extendFrameIds[3] = "TXXX";
			extendFrameIds[4] = "TXXX";
			// errCode marks the stage reached: 12 while a frame's size is decoded and its data
			// copied, 13 after that; the catch logs it with the last size.
			ushort errCode = 0;
			uint dataSize = 0u;
			try
			{
				position = 0u;
				uint bufferLength;
				if ((flag & 128) != 0)
				{
					// Decoding shrinks the buffer in place, and only bufferLength, not
					// buffer.Length, tells where valid bytes end.
					bufferLength = DecodeUnsynchronisation(buffer);
				}
				else
				{
					bufferLength = (uint)buffer.Length;
				}
				if ((flag & 64) != 0)
				{
					// The extended header is skipped using its own size field: plain big-endian bytes
					// that leave out the field itself, or in version 4 a synchsafe size that counts it.
					byte[] extHeaderSize = new byte[fieldLengths[version]];
					for (uint sizeIndex = 0u; sizeIndex < fieldLengths[version]; sizeIndex++)
					{
						extHeaderSize[sizeIndex] = buffer[position];
						position++;
					}
					position += (version != 4) ? BytesToUInt32(extHeaderSize, (int)fieldLengths[version])
						: SynchsafeToUInt32(extHeaderSize, (int)fieldLengths[version]) - fieldLengths[version];
				}
				// Parsing stops at the end or at the first zero byte where a frame ID would start,
				// which is taken as padding.
				while (position < bufferLength && buffer[position] != 0)
				{
					ID3FrameItem frameItem = new ID3FrameItem();
					frameItem.frameID = new byte[fieldLengths[version]];
					frameItem.size = new byte[fieldLengths[version]];
					frameItem.frameIndex = (uint)id3FrameList.Count;
					for (uint idIndex = 0u; idIndex < fieldLengths[version]; idIndex++)
					{
						frameItem.frameID[idIndex] = buffer[position];
						position++;
					}
					for (uint sizeIndex = 0u; sizeIndex < fieldLengths[version]; sizeIndex++)
					{
						frameItem.size[sizeIndex] = buffer[position];
						position++;
					}
					// Versions above 2 carry two flag bytes, then optional bytes chosen by format
					// flag bits 128, 64 and 32.
					if (version > 2)
					{
						frameItem.statusFlag = buffer[position];
						position++;
						frameItem.formatFlag = buffer[position];
						position++;
						if ((frameItem.formatFlag & 128) != 0)
						{
							frameItem.orgSize = new byte[fieldLengths[version]];
							for (uint orgSizeIndex = 0u; orgSizeIndex < fieldLengths[version]; orgSizeIndex++)
							{
								frameItem.orgSize[orgSizeIndex] = buffer[position];
								position++;
							}
						}
						if ((frameItem.formatFlag & 64) != 0)
						{
							frameItem.encryption = buffer[position];
							position++;
						}
						if ((frameItem.formatFlag & 32) != 0)
						{
							frameItem.grouping = buffer[position];
							position++;
						}
					}
					// The first payload byte is kept apart as the char code, so the stored data is
					// one byte shorter than the frame size.
					frameItem.charCode = buffer[position];
					position++;
					errCode = 12;
					uint frameDataSize;
					if (version != 4)
					{
						frameDataSize = BytesToUInt32(frameItem.size, (int)fieldLengths[version]);
					}
					else
					{
						frameDataSize = SynchsafeToUInt32(frameItem.size, (int)fieldLengths[version]);
					}
					dataSize = frameDataSize;
					// A zero size is rejected because the size minus one for the char code would
					// underflow.
					if (frameDataSize <= 0u)
					{
						throw new Exception("Frame size is ZERO.");
					}
					if (frameDataSize - 1u > bufferLength - position)
					{
						throw new Exception("Frame size exceeds tag size.");
					}
					frameItem.data = new byte[frameDataSize - 1];
					for (uint dataIndex = 0u; dataIndex < frameDataSize - 1u; dataIndex++)
					{
						frameItem.data[dataIndex] = buffer[position];
						position++;
					}
					errCode = 13;
					frameItem.tagValue = ID3FrameItem.FrameID(frameItem.frameID);
					// For TXX/TXXX frames the first 8 data bytes become the sub-tag and zero bytes
					// after them are dropped; filler frames recognised by IsDummyData and frames
					// under 8 bytes are not added, although their bytes are consumed.
					if (ID3FrameItem.BytesComp(frameItem.frameID, extendFrameIds[version]))
					{
						if (id3FrameList.IsDummyData(frameItem.data))
						{
							continue;
						}
						if (frameItem.data.Length < 8)
						{
							continue;
						}
						frameItem.subTag = new byte[8];
						Array.Copy(frameItem.data, 0, frameItem.subTag, 0, 8);
						byte[] rawData = frameItem.data;
						int rawLength = rawData.Length;
						byte[] valueData = new byte[rawLength - 8];
						int zeroCount = 0;
						int scanIndex = 8;
						while (scanIndex < rawLength && rawData[scanIndex] == 0)
						{
							zeroCount++;
							scanIndex++;
						}
						// The value array keeps length rawLength - 8, so skipped leading zeros
						// reappear as trailing zeros: raw bytes 8 to 11 of 0,0,5,6 become 5,6,0,0.
						Array.Copy(rawData, zeroCount + 8, valueData, 0, valueData.Length - zeroCount);
						frameItem.data = valueData;
						frameItem.tagValue = ID3FrameItem.SubTag(frameItem);
					}
					id3FrameList.Add(frameItem);
				}
			}
			catch (Exception ex)
			{
				logMessage = string.Concat("DDJContets.dll", " [ID3Tag::SetTagV2]\n");
				logMessage = string.Concat(logMessage, "  ErrCode = ");
				logMessage = string.Concat(logMessage, errCode.ToString());
				logMessage = string.Concat(logMessage, " : DataSize = ");
				logMessage = string.Concat(logMessage, dataSize.ToString());
				Module1.WriteErrorLog(ex, logMessage);
				// A failure at stage 12 is rethrown with a fixed zero-size message whatever its
				// cause; other failures are rethrown as they are.
				if (errCode == 12)
				{
					throw new Exception("Frame size is ZERO.");
				}
				throw;
			}
		}

		/// <summary>
		/// Removes every zero byte that directly follows 0xFF, compacting data in place and
		/// returning the new length; FF 00 E0 becomes FF E0 with length 2, and bytes past that
		/// length are left unchanged.
		/// </summary>
		private uint DecodeUnsynchronisation(byte[] data)
		{
			uint length = 0u;
			bool afterFF = false;
			for (int index = 0; index < data.Length; index++)
			{
				byte b = data[index];
				if (b == 255)
				{
					afterFF = true;
				}
				else
				{
					if (afterFF && b == 0)
					{
						afterFF = false;
						continue;
					}
					afterFF = false;
				}
				data[length] = b;
				length++;
			}
			return length;
		}

		/// <summary>
		/// Writes one frame; frames with null data are skipped. Exceptions are logged and not
		/// rethrown, so the caller is not told that a frame was not written.
		/// </summary>
		private void WriteTagV2(ID3FrameItem framItem, BinaryWriter bw)
		{
			uint[] fieldLengths = new uint[5];
			fieldLengths[0] = 3u;
			fieldLengths[1] = 0u;
			fieldLengths[2] = 3u;
			fieldLengths[3] = 4u;
			fieldLengths[4] = 4u;
			try
			{
				if (framItem.data != null)
				{
					bw.Write(framItem.frameID);
					int subTagLength;
					if (framItem.subTag != null)
					{
						subTagLength = framItem.subTag.Length;
					}
					else
					{
						subTagLength = 0;
					}
					// The size counts the sub-tag, the data and the char code byte; 5 data bytes
					// with no sub-tag give 6.
					uint itemSize = (uint)(subTagLength + framItem.data.GetLength(0) + 1);
					byte currentVersion = this.version;
					if (currentVersion > 2)
					{
						byte[] sizeBytes = new byte[fieldLengths[currentVersion]];
						// The 4-byte size is written as plain big-endian, not synchsafe.
						sizeBytes[0] = (byte)(itemSize >> 24);
						sizeBytes[1] = (byte)(itemSize >> 16);
						sizeBytes[2] = (byte)(itemSize >> 8);
						sizeBytes[3] = (byte)itemSize;
						bw.Write(sizeBytes);
						bw.Write(framItem.statusFlag);
						bw.Write(framItem.formatFlag);
						bw.Write(framItem.charCode);
						if (framItem.subTag != null)
						{
							bw.Write(framItem.subTag);
						}
						bw.Write(framItem.data);
						// Adds header plus payload: for 4-byte fields 8 + 2 flag bytes + size, so
						// a size of 6 adds 16.
						this.frameSize = (int)fieldLengths[this.version] * 2 + this.frameSize + 2 + (int)itemSize;
					}
					else
					{
						byte[] sizeBytes = new byte[fieldLengths[currentVersion]];
						sizeBytes[0] = (byte)(itemSize >> 16);
						sizeBytes[1] = (byte)(itemSize >> 8);
						sizeBytes[2] = (byte)itemSize;
						bw.Write(sizeBytes);
						bw.Write(framItem.charCode);
						if (framItem.subTag != null)
						{
							bw.Write(framItem.subTag);
						}
						bw.Write(framItem.data);
						// With 3-byte fields the header has no flag bytes: 6 + size.
						this.frameSize = (int)fieldLengths[this.version] * 2 + this.frameSize + (int)itemSize;
					}
				}
			}
			catch (Exception ex)
			{
				Module1.WriteErrorLog(ex, string.Concat("DDJContets.dll", " [ID3Tag::WriteTagV2]"));
			}
		}

		public DDJString.ByteString Title
		{
			get { return GetData(TagValue.TAG_TITLE); }
			set { SetData(TagValue.TAG_TITLE, value); }
		}

		public DDJString.ByteString Artist
		{
			get { return GetData(TagValue.TAG_ARTIST); }
			set { SetData(TagValue.TAG_ARTIST, value); }
		}

		public DDJString.ByteString Album
		{
			get { return GetData(TagValue.TAG_ALBUM); }
			set { SetData(TagValue.TAG_ALBUM, value); }
		}

		public DDJString.ByteString Genre
		{
			get { return GetData(TagValue.TAG_GENRE); }
			set { SetData(TagValue.TAG_GENRE, value); }
		}

		public DDJString.ByteString Year
		{
			get { return GetData(TagValue.TAG_YEAR); }
			set { SetData(TagValue.TAG_YEAR, value); }
		}

		public DDJString.ByteString RecYear
		{
			get { return GetData(TagValue.TAG_RECYEAR); }
			set { SetData(TagValue.TAG_RECYEAR, value); }
		}

		public DDJString.ByteString BPM
		{
			get { return GetData(TagValue.TAG_BPM); }
			set { SetData(TagValue.TAG_BPM, value); }
		}

		public DDJString.ByteString TrackNo
		{
			get { return GetData(TagValue.TAG_TRACK); }
			set { SetData(TagValue.TAG_TRACK, value); }
		}

		public DDJString.ByteString Comment
		{
			get { return GetData(TagValue.TAG_COMMENT); }
			set { SetData(TagValue.TAG_COMMENT, value); }
		}

		public DDJString.ByteString VerInfo
		{
			get { return GetData(TagValue.TAG_VERINFO); }
			set { SetData(TagValue.TAG_VERINFO, value); }
		}

		public DDJString.ByteString Duration
		{
			get { return GetData(TagValue.TAG_DURATION); }
			set { SetData(TagValue.TAG_DURATION, value); }
		}

		public DDJString.ByteString L1ATime
		{
			get { return GetData(TagValue.TAG_A1TIME); }
			set { SetData(TagValue.TAG_A1TIME, value); }
		}

		public DDJString.ByteString L2ATime
		{
			get { return GetData(TagValue.TAG_A2TIME); }
			set { SetData(TagValue.TAG_A2TIME, value); }
		}

		public DDJString.ByteString L1BTime
		{
			get { return GetData(TagValue.TAG_B1TIME); }
			set { SetData(TagValue.TAG_B1TIME, value); }
		}

		public DDJString.ByteString L2BTime
		{
			get { return GetData(TagValue.TAG_B2TIME); }
			set { SetData(TagValue.TAG_B2TIME, value); }
		}

		public DDJString.ByteString CueTime
		{
			get { return GetData(TagValue.TAG_CUETIME); }
			set { SetData(TagValue.TAG_CUETIME, value); }
		}

		public DDJString.ByteString PBPMA1
		{
			get { return GetData(TagValue.TAG_PBPMA1); }
			set { SetData(TagValue.TAG_PBPMA1, value); }
		}

		public DDJString.ByteString PBPMA2
		{
			get { return GetData(TagValue.TAG_PBPMA2); }
			set { SetData(TagValue.TAG_PBPMA2, value); }
		}

		public DDJString.ByteString SetupInfo
		{
			get { return GetData(TagValue.TAG_SETUPINFO); }
			set { SetData(TagValue.TAG_SETUPINFO, value); }
		}

		/// <summary>
		/// Indexes mark frames by serial number; the indexer is exposed as Mark to other languages.
		/// </summary>
		[IndexerName("Mark")]
		public DDJString.ByteString this[int serial]
		{
			get { return GetData(TagValue.TAG_MARK, serial); }
			set { SetData(TagValue.TAG_MARK, serial, value); }
		}

		public bool AEncord
		{
			get { return AEnc; }
		}

		/// <summary>
		/// mode is the field width in bytes; any width other than 3 or 4, or null input, gives 0.
		/// </summary>
		public static uint SynchsafeToUInt32(byte[] Bytes, int mode)
		{
			if (Bytes == null)
			{
				return 0u;
			}
			if (mode == 3)
			{
				return Synchsafe3ToUInt32(Bytes);
			}
			if (mode == 4)
			{
				return Synchsafe4ToUInt32(Bytes);
			}
			return 0u;
		}

		/// <summary>
		/// Joins four bytes 7 bits apart; 0,0,2,1 gives 2 * 128 + 1 = 257. High bits are not
		/// masked, so a byte of 128 or more overlaps its neighbour.
		/// </summary>
		public static uint Synchsafe4ToUInt32(byte[] synchsafe)
		{
			if (synchsafe.Length != 4)
			{
				throw new Exception("Synchsafe4ToUInt32()");
			}
			return ((((uint)synchsafe[0] << 7 | synchsafe[1]) << 7 | synchsafe[2]) << 7) | synchsafe[3];
		}

		public static uint Synchsafe3ToUInt32(byte[] synchsafe)
		{
			if (synchsafe.Length != 3)
			{
				throw new Exception("Synchsafe3ToUInt32()");
			}
			return (((uint)synchsafe[0] << 7 | synchsafe[1]) << 7) | synchsafe[2];
		}

		private byte[] UInt32ToSynchsafe(uint i, int mode)
		{
			if (mode == 3)
			{
				return UInt32ToSynchsafe3(i);
			}
			if (mode == 4)
			{
				return UInt32ToSynchsafe4(i);
			}
			return null;
		}

		/// <summary>
		/// Splits the value into four 7-bit groups, most significant first; 257 becomes 0,0,2,1,
		/// and bits above 28 are lost.
		/// </summary>
		private byte[] UInt32ToSynchsafe4(uint i)
		{
			byte[] buffer = new byte[4];
			buffer[3] = (byte)(i & 127u);
			buffer[2] = (byte)(i >> 7 & 127u);
			buffer[1] = (byte)(i >> 14 & 127u);
			buffer[0] = (byte)(i >> 21 & 127u);
			return buffer;
		}

		/// <summary>
		/// Three 7-bit groups, so only values below 2^21 survive the round trip.
		/// </summary>
		private byte[] UInt32ToSynchsafe3(uint i)
		{
			byte[] buffer = new byte[3];
			buffer[2] = (byte)(i & 127u);
			buffer[1] = (byte)(i >> 7 & 127u);
			buffer[0] = (byte)(i >> 14 & 127u);
			return buffer;
		}

		/// <summary>
		/// Plain big-endian decoding of 3- or 4-byte sizes; other widths and null give 0.
		/// </summary>
		private uint BytesToUInt32(byte[] bytes, int mode)
		{
			if (bytes == null)
			{
				return 0u;
			}
			if (mode == 3)
			{
				return Bytes3ToUInt32(bytes);
			}
			if (mode == 4)
			{
				return Bytes4ToUInt32(bytes);
			}
			return 0u;
		}

		private uint Bytes4ToUInt32(byte[] bytes)
		{
			if (bytes.Length != 4)
			{
				throw new Exception("Bytes4ToUInt32()");
			}
			return ((((uint)bytes[0] << 8 | bytes[1]) << 8 | bytes[2]) << 8) | bytes[3];
		}

		private uint Bytes3ToUInt32(byte[] bytes)
		{
			if (bytes.Length != 3)
			{
				throw new Exception("Bytes4ToUInt32()");
			}
			return (((uint)bytes[0] << 8 | bytes[1]) << 8) | bytes[2];
		}

		/// <summary>
		/// Nothing is held that needs releasing; the override point keeps the standard dispose
		/// pattern.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
