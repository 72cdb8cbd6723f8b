/*
 * Turns a list of ID3 frame items into raw tag bytes for the version held in
 * majorVer/minorVer/revision. GetItemBuffer builds one frame's bytes from an item's frame ID,
 * sub-tag, flags, character code and data. The ID and sub-tag it writes come from the TagToFrameID
 * and TagToSubTag lookups. The IsDummyData and GetDummyDataSubTag helpers pick out "DMY" items,
 * which are passed through without building a header. Major version 1 gives a 128-byte block, and
 * major version 2 gives 2.2, 2.3 or 2.4 frame layouts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using DDJSound;
using DDJUtility;
using DDJString;

namespace DDJContents
{
	[System.Reflection.DefaultMember("Item")]
	public class ID3FrameList : List<ID3FrameItem>, IDisposable
	{
		/// <summary>
		/// Version numbers that steer every lookup and layout choice; majorVer 2 with minorVer 2, 3
		/// or 4 selects an ID3v2 frame format, and the parameterless constructor sets 2.3.0.
		/// </summary>
		public int majorVer;
		public int minorVer;
		public int revision;
		
		public ID3FrameList(int majVer, int minVer, int rev)
		{
			this.majorVer = majVer;
			this.minorVer = minVer;
			this.revision = rev;
		}
		
		public ID3FrameList()
		{
			this.majorVer = 2;
			this.minorVer = 3;
			this.revision = 0;
		}
		
		private void Destruct()
		{
		}
		
		/// <summary>
		/// Returns null for an index at or past Count, for an item whose data is null, and for any
		/// version not handled below; a negative index is not checked here.
		/// </summary>
		public byte[] GetItemBuffer(int index)
		{
			ByteString byteString;
			if (index >= base.Count)
			{
				return null;
			}
			ID3FrameItem id3FrameItem = base[index];
			if (id3FrameItem.data == null)
			{
				return null;
			}
			switch (this.majorVer)
			{
			case 1:
				// Version 1 returns a zero-filled 128-byte block; the item's contents are not
				// copied into it.
				return new byte[128];
			case 2:
			{
				// Dummy items are returned as their stored data with no frame header, or null when
				// that data is empty.
				if (this.IsDummyData(id3FrameItem))
				{
					byte[] data = id3FrameItem.data;
					if (data.Length != 0)
					{
						return data;
					}
					return null;
				}
				else
				{
					byte[] data = id3FrameItem.data;
					int dataLength;
					if (data != null)
					{
						// The extra byte makes room for the character-code byte written just after
						// the header.
						dataLength = data.Length + 1;
					}
					else
					{
						dataLength = 1;
					}
					byte[] subTag = id3FrameItem.subTag;
					int subTagLength;
					if (subTag != null)
					{
						subTagLength = subTag.Length;
					}
					else
					{
						subTagLength = 0;
					}
					// Example: an 8-byte sub-tag and 5 bytes of data give frameSize 8 + 5 + 1 =
					// 14.
					uint frameSize = (uint)(subTagLength + dataLength);
					bool isEmpty;
					// With no sub-tag, data made only of zero bytes counts as empty, so no frame
					// is written for it.
					if (subTag == null)
					{
						byteString = new ByteString(data);
						try
						{
							isEmpty = (byteString.TrimEnd(0).GetLength() == 0);
						}
						finally
						{
							if (byteString != null)
							{
								byteString.Dispose();
							}
						}
					}
					else
					{
						isEmpty = false;
					}
					if (isEmpty)
					{
						return null;
					}
					int minor = this.minorVer;
					if (minor != 2)
					{
						if (minor == 3 || minor == 4)
						{
							// The 2.3/2.4 layout is a 10-byte header (4-byte ID, 4 size bytes,
							// status flag, format flag), then the character code at offset 10, the
							// sub-tag from offset 11 and the data after it. frameID must hold at
							// least 4 bytes, or Array.Copy throws.
							byte[] buffer = new byte[(int)frameSize + 10];
							Array.Copy(id3FrameItem.frameID, 0, buffer, 0, 4);
							int sizeFormat = this.minorVer;
							uint defaultOffset;
							if (sizeFormat != 3)
							{
								if (sizeFormat != 4)
								{
									defaultOffset = 11u;
								}
								else
								{
									// Version 2.4 writes the size as four 7-bit groups, high bit
									// clear; 14 gives 0,0,0,14 and 200 gives 0,0,1,72.
									buffer[4] = (byte)(frameSize >> 21 & 127u);
									buffer[5] = (byte)(frameSize >> 14 & 127u);
									buffer[6] = (byte)(frameSize >> 7 & 127u);
									buffer[7] = (byte)(frameSize & 127u);
									defaultOffset = 11u;
								}
							}
							else
							{
								// Version 2.3 writes the size as a plain big-endian 32-bit value.
								buffer[4] = (byte)(frameSize >> 24);
								buffer[5] = (byte)(frameSize >> 16);
								buffer[6] = (byte)(frameSize >> 8);
								buffer[7] = (byte)frameSize;
								defaultOffset = 11u;
							}
							buffer[8] = id3FrameItem.statusFlag;
							buffer[9] = id3FrameItem.formatFlag;
							buffer[10] = id3FrameItem.charCode;
							uint dataOffset;
							if (id3FrameItem.subTag != null)
							{
								if (!this.IsDummyData(id3FrameItem))
								{
									data = id3FrameItem.data;
									int length = data.Length;
									// A frame with a sub-tag but data that is empty or a single
									// zero byte is dropped.
									if (length == 0 || (length == 1 && data[0] == 0))
									{
										return null;
									}
								}
								Array.Copy(id3FrameItem.subTag, 0, buffer, 11, subTagLength);
								// With the example sizes, data starts at 11 + 8 = 19 and ends at
								// the last index of the 24-byte buffer.
								dataOffset = (uint)(subTagLength + 11);
							}
							else
							{
								dataOffset = defaultOffset;
							}
							byte[] frameData = id3FrameItem.data;
							if (frameData != null)
							{
								Array.Copy(frameData, 0, buffer, (int)dataOffset, frameData.Length);
							}
							return buffer;
						}
					}
					else
					{
						// The 2.2 layout is a 3-byte ID and a 3-byte big-endian size, with the
						// character code at offset 6 and the sub-tag from offset 7. Sizes above 24
						// bits lose their high bits.
						byte[] buffer = new byte[(int)frameSize + 6];
						Array.Copy(id3FrameItem.frameID, 0, buffer, 0, 3);
						buffer[3] = (byte)(frameSize >> 16);
						buffer[4] = (byte)(frameSize >> 8);
						buffer[5] = (byte)frameSize;
						buffer[6] = id3FrameItem.charCode;
						uint dataOffset;
						if (id3FrameItem.subTag != null)
						{
							if (!this.IsDummyData(id3FrameItem))
							{
								data = id3FrameItem.data;
								int length = data.Length;
								if (length == 0 || (length == 1 && data[0] == 0))
								{
									return null;
								}
							}
							Array.Copy(id3FrameItem.subTag, 0, buffer, 7, subTagLength);
							dataOffset = (uint)(subTagLength + 7);
						}
						else
						{
							dataOffset = 7u;
						}
						byte[] frameData = id3FrameItem.data;
						if (frameData != null)
						{
							Array.Copy(frameData, 0, buffer, (int)dataOffset, frameData.Length);
						}
						return buffer;
					}
					// Reached for major version 2 with a minor version other than 2, 3 or 4.
					return null;
				}
			}
			}
			return null;
		}
		
		/// <summary>
		/// Maps a tag kind to ASCII frame-ID bytes for the current version. Unmapped pairs return
		/// null, for example BPM under version 1 and TLEN under 2.2.
		/// </summary>
		public byte[] TagToFrameID(TagValue tv)
		{
			switch (this.majorVer)
			{
			case 1:
				switch (tv)
				{
				case TagValue.TAG_TITLE:
					return Encoding.ASCII.GetBytes("NAME");
				case TagValue.TAG_ARTIST:
					return Encoding.ASCII.GetBytes("ARTIST");
				case TagValue.TAG_ALBUM:
					return Encoding.ASCII.GetBytes("ALBUM");
				case TagValue.TAG_GENRE:
					return Encoding.ASCII.GetBytes("GENRE");
				case TagValue.TAG_YEAR:
					return Encoding.ASCII.GetBytes("YEAR");
				case TagValue.TAG_BPM:
					return null;
				case TagValue.TAG_TRACK:
					return Encoding.ASCII.GetBytes("TRACK");
				case TagValue.TAG_COMMENT:
					return Encoding.ASCII.GetBytes("COMMENT");
				}
				break;
			case 2:
			{
				int minor = this.minorVer;
				if (minor != 2)
				{
					if (minor != 3)
					{
						if (minor == 4)
						{
							// Version 2.4 maps TAG_RECYEAR to TDRC and has no TAG_YEAR entry, so
							// the year asks of 2.3 and 2.2 return null here.
							switch (tv)
							{
							case TagValue.TAG_TITLE:
								return Encoding.ASCII.GetBytes("TIT2");
							case TagValue.TAG_ARTIST:
								return Encoding.ASCII.GetBytes("TPE1");
							case TagValue.TAG_ALBUM:
								return Encoding.ASCII.GetBytes("TALB");
							case TagValue.TAG_GENRE:
								return Encoding.ASCII.GetBytes("TCON");
							case TagValue.TAG_RECYEAR:
								return Encoding.ASCII.GetBytes("TDRC");
							case TagValue.TAG_BPM:
								return Encoding.ASCII.GetBytes("TBPM");
							case TagValue.TAG_TRACK:
								return Encoding.ASCII.GetBytes("TRCK");
							case TagValue.TAG_COMMENT:
								return Encoding.ASCII.GetBytes("COMM");
							case TagValue.TAG_AENC:
								return Encoding.ASCII.GetBytes("AENC");
							case TagValue.TAG_EXTEND:
								return Encoding.ASCII.GetBytes("TXXX");
							case TagValue.TAG_TLEN:
								return Encoding.ASCII.GetBytes("TLEN");
							}
						}
					}
					else
					{
						switch (tv)
						{
						case TagValue.TAG_TITLE:
							return Encoding.ASCII.GetBytes("TIT2");
						case TagValue.TAG_ARTIST:
							return Encoding.ASCII.GetBytes("TPE1");
						case TagValue.TAG_ALBUM:
							return Encoding.ASCII.GetBytes("TALB");
						case TagValue.TAG_GENRE:
							return Encoding.ASCII.GetBytes("TCON");
						case TagValue.TAG_YEAR:
							return Encoding.ASCII.GetBytes("TYER");
						case TagValue.TAG_BPM:
							return Encoding.ASCII.GetBytes("TBPM");
						case TagValue.TAG_TRACK:
							return Encoding.ASCII.GetBytes("TRCK");
						case TagValue.TAG_COMMENT:
							return Encoding.ASCII.GetBytes("COMM");
						case TagValue.TAG_AENC:
							return Encoding.ASCII.GetBytes("AENC");
						case TagValue.TAG_EXTEND:
							return Encoding.ASCII.GetBytes("TXXX");
						case TagValue.TAG_TLEN:
							return Encoding.ASCII.GetBytes("TLEN");
						}
					}
				}
				else
				{
					switch (tv)
					{
					case TagValue.TAG_TITLE:
						return Encoding.ASCII.GetBytes("TT2");
					case TagValue.TAG_ARTIST:
						return Encoding.ASCII.GetBytes("TP1");
					case TagValue.TAG_ALBUM:
						return Encoding.ASCII.GetBytes("TAL");
					case TagValue.TAG_GENRE:
						return Encoding.ASCII.GetBytes("TCO");
					case TagValue.TAG_YEAR:
						return Encoding.ASCII.GetBytes("TYE");
					case TagValue.TAG_BPM:
						return Encoding.ASCII.GetBytes("TBP");
					case TagValue.TAG_TRACK:
						return Encoding.ASCII.GetBytes("TRC");
					case TagValue.TAG_COMMENT:
						return Encoding.ASCII.GetBytes("COM");
					case TagValue.TAG_AENC:
						return Encoding.ASCII.GetBytes("CRA");
					case TagValue.TAG_EXTEND:
						return Encoding.ASCII.GetBytes("TXX");
					}
				}
				break;
			}
			}
			return null;
		}
		
		/// <summary>
		/// Only a serial from 0 to 29 gives a sub-tag, numbered from 1 with two digits; serial 4
		/// gives "DDJ/MK05". Any other serial, tag or major version returns null.
		/// </summary>
		public byte[] TagToSubTag(TagValue tv, int serial)
		{
			if (this.majorVer != 2)
			{
				return null;
			}
			if (tv != TagValue.TAG_MARK)
			{
				return null;
			}
			for (int i = 0; i < 30; i++)
			{
				if (serial == i)
				{
					int markNumber = i + 1;
					return Encoding.ASCII.GetBytes("DDJ/MK" + markNumber.ToString("00"));
				}
			}
			return null;
		}
		
		/// <summary>
		/// Gives the fixed 8-byte sub-tag for each private tag kind, and only under major version
		/// 2. TAG_DURATION and every tag not listed return null.
		/// </summary>
		public byte[] TagToSubTag(TagValue tv)
		{
			if (this.majorVer != 2)
			{
				return null;
			}
			switch (tv)
			{
			case TagValue.TAG_VERINFO:
				// The version-info sub-tag is written out as a fixed byte array rather than
				// encoded from a string.
				return new byte[]
				{
					68,
					68,
					74,
					47,
					86,
					69,
					82,
					0
				};
			case TagValue.TAG_DURATION:
				break;
			case TagValue.TAG_A1TIME:
				return Encoding.ASCII.GetBytes("DDJ/L1AT");
			case TagValue.TAG_A2TIME:
				return Encoding.ASCII.GetBytes("DDJ/L2AT");
			case TagValue.TAG_B1TIME:
				return Encoding.ASCII.GetBytes("DDJ/L1BT");
			case TagValue.TAG_B2TIME:
				return Encoding.ASCII.GetBytes("DDJ/L2BT");
			case TagValue.TAG_CUETIME:
				return Encoding.ASCII.GetBytes("DDJ/CUET");
			case TagValue.TAG_PBPMA1:
				return Encoding.ASCII.GetBytes("DDJ/L1AP");
			case TagValue.TAG_PBPMA2:
				return Encoding.ASCII.GetBytes("DDJ/L2AP");
			case TagValue.TAG_SETUPINFO:
				return Encoding.ASCII.GetBytes("DDJ/STUP");
			}
			return null;
		}
		
		/// <summary>
		/// The dummy marker exists only for major version 2; every other version gets null.
		/// </summary>
		public static byte[] GetDummyDataSubTag(int _majorVer)
		{
			if (_majorVer != 2)
			{
				return null;
			}
			return Encoding.ASCII.GetBytes("DMY");
		}
		
		public byte[] GetDummyDataSubTag()
		{
			return ID3FrameList.GetDummyDataSubTag(this.majorVer);
		}
		
		/// <summary>
		/// An item is a dummy when its sub-tag matches the dummy marker under
		/// ID3FrameItem.BytesComp; a null item or a null sub-tag is never a dummy.
		/// </summary>
		public static bool IsDummyData(int _majorVer, ID3FrameItem _id3frameItem)
		{
			return _id3frameItem != null && _id3frameItem.subTag != null && ID3FrameItem.BytesComp(_id3frameItem.subTag, ID3FrameList.GetDummyDataSubTag(_majorVer));
		}
		
		public bool IsDummyData(ID3FrameItem _id3frameItem)
		{
			return ID3FrameList.IsDummyData(this.majorVer, _id3frameItem);
		}
		
		/// <summary>
		/// Compares only the first three bytes of raw data with the dummy marker, so any buffer
		/// shorter than three bytes, or null, is never a dummy.
		/// </summary>
		public static bool IsDummyData(int _majorVer, byte[] _data)
		{
			if (_data == null)
			{
				return false;
			}
			if (_data.Length < 3)
			{
				return false;
			}
			byte[] dummySubTag = ID3FrameList.GetDummyDataSubTag(_majorVer);
			byte[] head = new byte[3];
			Array.Copy(_data, 0, head, 0, 3);
			return ID3FrameItem.BytesComp(head, dummySubTag);
		}
		
		public bool IsDummyData(byte[] _data)
		{
			return ID3FrameList.IsDummyData(this.majorVer, _data);
		}
		
		/// <summary>
		/// Holds no resources to release; the public Dispose calls it with true and then suppresses
		/// finalization.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}
		
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
