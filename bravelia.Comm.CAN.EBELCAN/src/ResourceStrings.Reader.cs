/*
 * Returns strings by integer id from an embedded resource. LookupString first checks a small
 * open-addressing cache. On a miss it opens the resource lazily and derives a per-run stream key
 * from state set in the static constructor, a clock reading and constants. It then seeks to a
 * position computed from the id and reads a key, a flag word and a payload, following redirect
 * records to other ids. The payload goes through Scrambler.Unscramble, optional mixing with the
 * public key token and optional Decompress, then becomes text one byte per char or as UTF-16. All
 * lookups run under a lock on the cache.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class ResourceStrings
{
	/// <summary>
	/// Either fixedKey or keyLength is used, as chosen by the resource header. seed and callerFlags
	/// are set by the static constructor and consumed on the first open. check accumulates values
	/// from caller inspection and later gates the output path.
	/// </summary>
	private static byte[] fixedKey;
	private static CallerFlags callerFlags;
	private static int streamKey;
	private static StringCache cache;
	private static byte[] publicKeyToken;
	private static ResourceReader reader;
	private static short keyLength;
	private static int seed;
	private static int check;

	/// <summary>
	/// Inspects the first frame of a stack trace that skips one frame. It records in callerFlags
	/// whether the caller's type is RuntimeMethodHandle, missing, from another assembly or from
	/// this one. Each branch XORs a different value into value, which is then added to seed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static ResourceStrings()
	{
		int baseValue = -2029123763;
		int mix = baseValue ^ 924155348;
		cache = new StringCache(15);
		int depth = 1;
		StackTrace stackTrace = new StackTrace(depth, false);
		depth--;
		StackFrame frame = stackTrace.GetFrame(depth);
		int value = -~-~~-(-~~(-2147367807 - baseValue - mix)) ^ -~-~-~~-~-~(-632234040 ^ baseValue ^ mix);
		MethodBase method = (frame == null) ? null : frame.GetMethod();
		if (frame != null)
		{
			value ^= ~-~-(-~-~~-~(-1002926926 - baseValue + mix));
		}
		Type type = (method == null) ? null : method.DeclaringType;
		if (type == typeof(RuntimeMethodHandle))
		{
			callerFlags |= CallerFlags.Reflection;
			value ^= (924155635 ^ baseValue ^ mix) + depth;
		}
		else if (type == null)
		{
			callerFlags |= CallerFlags.NoCaller;
			value ^= -~-~-~~-(-~~(baseValue + -925504154 + mix));
		}
		else if (type.Assembly != typeof(ResourceStrings).Assembly)
		{
			value ^= 574558141 - baseValue ^ mix;
			callerFlags = CallerFlags.ForeignAssembly | callerFlags;
		}
		else
		{
			callerFlags |= CallerFlags.OwnAssembly;
			value ^= ~-(-~~-(-~~-~(-925491148 + baseValue + mix))) - depth;
		}
		seed += value;
	}

	/// <summary>
	/// Back-reference expansion into a fixed-size output. A control byte is read before every eight
	/// items, and the initial bit value of 128 makes the first shift load one. A set bit reads two
	/// bytes: count is the top six bits plus 3 (3 to 66), and distance is the low 10 bits of the
	/// pair. Bytes 0x08 0x02 copy 5 bytes from 2 back, repeating the last two bytes. Copying byte
	/// by byte lets overlapping runs repeat. A source before the start stops decoding, leaving the
	/// rest zero.
	/// </summary>
	private static void Decompress(byte[] input, int index, byte[] output)
	{
		int position = 0;
		int flags = 0;
		int bit = 128;
		int length = output.Length;
		while (position < length)
		{
			bit <<= 1;
			if (bit == 256)
			{
				bit = 1;
				flags = input[index++];
			}
			if ((flags & bit) != 0)
			{
				int count = (input[index] >> 2) + 3;
				int distance = (input[index] << 8 | input[index + 1]) & 1023;
				index += 2;
				int source = position - distance;
				if (source < 0)
				{
					return;
				}
				while (--count >= 0 && position < length)
				{
					output[position++] = output[source++];
				}
			}
			else
			{
				output[position++] = input[index++];
			}
		}
	}

	/// <summary>
	/// The loop exits only to return a cached value or the fallback, or when a record's flag word
	/// is not the redirect marker. A redirect replaces id and starts over at the cache check.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string LookupString(int id)
	{
		int baseValue = 141831550;
		int offset = 13915844 - baseValue;
		lock (cache)
		{
			int streamValue;
			int position;
			int flags;
			byte[] key;
			while (true)
			{
				string cached = cache.Find(id);
				if (cached != null)
				{
					return cached;
				}
				if (reader == null)
				{
					Assembly executing = Assembly.GetExecutingAssembly();
					Assembly assembly = Assembly.GetCallingAssembly();
					check |= (baseValue ^ 265045058) + offset;
					// Each 32-bit value contributes two characters, its high and low 16 bits, in
					// the order written for that pair.
					StringBuilder resourceName = new StringBuilder();
					int chars = baseValue + -805971004 ^ offset;
					resourceName.Append((char)(chars >> 16)).Append((char)chars);
					chars = 550926023 - baseValue - offset;
					resourceName.Append((char)chars).Append((char)(chars >> 16));
					chars = (803134396 ^ baseValue) + offset;
					resourceName.Append((char)(chars >> 16)).Append((char)chars);
					chars = 267721683 + baseValue - offset;
					resourceName.Append((char)(chars >> 16)).Append((char)chars);
					chars = 806954048 - baseValue + offset;
					resourceName.Append((char)(chars >> 16)).Append((char)chars);
					chars = (270361648 ^ baseValue) - offset;
					resourceName.Append((char)chars).Append((char)(chars >> 16));
					Stream stream = executing.GetManifestResourceStream(resourceName.ToString());

					int depth = 1;
					StackTrace stackTrace = new StackTrace(depth, false);
					check ^= 13917566 - baseValue ^ offset | depth;
					depth--;
					StackFrame frame = stackTrace.GetFrame(depth);
					MethodBase method = (frame == null) ? null : frame.GetMethod();
					check ^= depth + (baseValue + -269747128 - offset);
					Type type = (method == null) ? null : method.DeclaringType;
					if (frame == null)
					{
						check ^= (265749011 ^ baseValue) + offset;
					}
					bool unknownCaller = type == typeof(RuntimeMethodHandle);
					check ^= 13916004 - baseValue - offset;
					if (!unknownCaller)
					{
						unknownCaller = type == null;
						if (unknownCaller)
						{
							check ^= (baseValue ^ 265749043) + offset;
						}
					}
					if (unknownCaller == (stackTrace != null))
					{
						check = 32 ^ check;
					}
					check ^= baseValue + -269745502 ^ offset | 1 + depth;

					// A non-zero first Int16 gives the length of one shared key read next. Zero
					// means a key length follows instead, and −1 there makes each record carry its
					// own length.
					reader = new ResourceReader(stream);
					short keySize = (short)(reader.ReadInt16() ^ (short)(-~-~~-~-~-~(269739946 - baseValue + offset)));
					if (keySize == 0)
					{
						keyLength = (short)(reader.ReadInt16() ^ (short)(-~~-~-~-~-~(baseValue + -269776614 - offset)));
					}
					else
					{
						fixedKey = reader.ReadBytes(keySize);
					}

					// The token comes from the executing assembly's name, parsed from FullName if
					// GetName throws. An empty token counts as none.
					assembly = executing;
					AssemblyName assemblyName;
					try
					{
						assemblyName = assembly.GetName();
					}
					catch
					{
						assemblyName = new AssemblyName(assembly.FullName);
					}
					publicKeyToken = assemblyName.GetPublicKeyToken();
					if (publicKeyToken != null && publicKeyToken.Length == 0)
					{
						publicKeyToken = null;
					}

					// seed is cleared once folded in, and the low 32 bits of the timestamp enter
					// the value. Storing it in streamKey lets later lookups skip this branch while
					// reader stays open.
					streamValue = seed;
					streamValue ^= baseValue ^ -1501105779 ^ offset;
					seed = 0;
					long timestamp = Clock.GetTimestamp();
					streamValue ^= (int)(uint)timestamp;
					streamValue ^= 851304026 - baseValue + offset;
					streamValue ^= (-266408694 ^ baseValue ^ offset) + -~~-(-~-~-~~(-13916148 + baseValue + offset));
					streamValue ^= -~-~-~~-~(-1622066410 - baseValue - offset);
					check = check & (baseValue ^ 535558994) + offset ^ (-269744572 + baseValue ^ offset);
					streamKey = streamValue;
					if (((int)callerFlags & -~~-(-~-~~((-267123639 ^ baseValue) - offset))) == 0)
					{
						check = 269791218 - baseValue + offset;
					}
				}
				else
				{
					streamValue = streamKey;
				}

				// For this check value, a fixed three-character string is returned and nothing is
				// read.
				if (check == (-269724290 + baseValue ^ offset))
				{
					char[] fallback = new char[3];
					fallback[0] = (char)(269747344 - baseValue + offset);
					fallback[1] = '0';
					fallback[2] = (char)(baseValue ^ -267123616 ^ offset);
					return new string(fallback);
				}

				// The record position comes from the id and streamValue through XORs only.
				position = id ^ baseValue + 1310610511 - offset ^ streamValue;
				position ^= (baseValue ^ 704802932) + offset;
				reader.GetStream().Position = (long)position;
				// A per-record key has each byte XORed with a byte of streamKey, cycling from low
				// to high: index 0 uses bits 0–7, index 3 uses bits 24–31, and index 4 wraps back
				// to bits 0–7.
				if (fixedKey != null)
				{
					key = fixedKey;
				}
				else
				{
					short size;
					if (keyLength == -1)
					{
						size = (short)(reader.ReadInt16() ^ (-13907579 + baseValue ^ offset) ^ position);
					}
					else
					{
						size = keyLength;
					}
					if (size == 0)
					{
						key = null;
					}
					else
					{
						key = reader.ReadBytes(size);
						for (int index = 0; index != key.Length; index++)
						{
							key[index] ^= (byte)(streamKey >> ((3 & index) << 3));
						}
					}
				}

				// If the decoded flag word equals the marker, the next four bytes hold the new id.
				// They are combined with redirect[2] as the lowest byte and redirect[1] as the
				// highest.
				flags = reader.ReadInt32() ^ position ^ -~~-~-~-~-~((1704774123 ^ baseValue) - offset) ^ streamValue;
				if (flags != (-13915846 + baseValue | offset))
				{
					break;
				}
				byte[] redirect = reader.ReadBytes(4);
				id = -1957979279 - baseValue - offset ^ streamValue;
				id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
			}

			// The flag word carries three option bits, and the bits left after masking give the
			// payload length.
			bool skipCache = (flags & (baseValue ^ -1880359996) + offset) != 0;
			bool singleByte = (flags & (-803994568 ^ baseValue ^ offset)) != 0;
			bool compressed = (flags & 1087657668 - baseValue - offset) != 0;
			flags &= baseValue + -1311801 - offset;
			byte[] data = Scrambler.Unscramble(key, reader.ReadBytes(flags));
			// Each byte is XORed with token byte index & 7, rotated left by 3 within 8 bits. For
			// example, 0x21 becomes 0x09.
			if ((publicKeyToken != null) != (check != (15519550 - baseValue ^ offset)))
			{
				for (int index = 0; index < flags; index++)
				{
					byte tokenByte = publicKeyToken[7 & index];
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					data[index] = (byte)(data[index] ^ tokenByte);
				}
			}

			int state = check - 12;
			int length;
			byte[] plain;
			if (!compressed)
			{
				length = flags;
				plain = data;
			}
			else
			{
				// Byte order here is data[2], data[3], data[0], data[1] from low to high, so 00 00
				// 10 00 gives a length of 16. The compressed stream starts at index 4.
				length = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
				plain = new byte[length];
				Decompress(data, 4, plain);
			}

			string text;
			// The single-byte path widens each byte to a char. Otherwise the whole buffer is
			// decoded as UTF-16 little-endian.
			if (singleByte && state == -12308042 + baseValue + offset)
			{
				char[] characters = new char[length];
				for (int index = 0; index < length; index++)
				{
					characters[index] = (char)plain[index];
				}
				text = new string(characters);
			}
			else
			{
				text = Encoding.Unicode.GetString(plain, 0, plain.Length);
			}

			// When state misses the expected value, the text is replaced by a number formatted
			// with a one-character format string.
			state += (-267123525 ^ baseValue) - offset + (3 & state) << 5;
			if (state != -12303914 + baseValue + offset)
			{
				int number = flags + id ^ 14852412 - baseValue - offset ^ state & (-267124427 ^ baseValue ^ offset);
				StringBuilder format = new StringBuilder();
				int formatChar = -269747168 + baseValue - offset;
				format.Append((char)(byte)formatChar);
				text = number.ToString(format.ToString());
			}

			// Strings are interned and cached unless skipCache is set. With StringCache(15), the
			// table has 32 slots and a limit of 16, so fifteen entries fit without growing.
			// Reaching fifteen drops the reader and key material, and the next miss runs the
			// opening branch again.
			if (!skipCache)
			{
				text = string.Intern(text);
				cache.Insert(id, text);
				if (cache.GetCount() == 15)
				{
					reader.Close();
					reader = null;
					publicKeyToken = null;
					fixedKey = null;
				}
			}
			return text;
		}
	}

	/// <summary>
	/// Reads little-endian integers through a 4-byte scratch buffer. The integer reads throw
	/// EndOfStreamException on a short stream, whereas ReadBytes returns a shorter array.
	/// </summary>
	private sealed class ResourceReader
	{
		private Stream stream;
		private byte[] buffer;

		public ResourceReader(Stream stream)
		{
			this.stream = stream;
			this.buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return this.stream;
		}

		public short ReadInt16()
		{
			this.Fill(2);
			return (short)(this.buffer[0] | this.buffer[1] << 8);
		}

		public int ReadInt32()
		{
			this.Fill(4);
			return this.buffer[0] | this.buffer[1] << 8 | this.buffer[2] << 16 | this.buffer[3] << 24;
		}

		private void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// A count of 1 uses ReadByte. Larger counts loop on Read until the buffer holds count
		/// bytes, because a single Read may return fewer.
		/// </summary>
		private void Fill(int count)
		{
			int offset = 0;
			int read;
			if (count == 1)
			{
				read = this.stream.ReadByte();
				if (read == -1)
				{
					this.ThrowEndOfStream();
				}
				this.buffer[0] = (byte)read;
				return;
			}
			do
			{
				read = this.stream.Read(this.buffer, offset, count - offset);
				if (read == 0)
				{
					this.ThrowEndOfStream();
				}
				offset += read;
			}
			while (offset < count);
		}

		/// <summary>
		/// The field is cleared before the stream is closed, so a repeated Close does nothing.
		/// </summary>
		public void Close()
		{
			Stream stream = this.stream;
			this.stream = null;
			if (stream != null)
			{
				stream.Close();
			}
			this.buffer = null;
		}

		/// <summary>
		/// count shrinks as bytes arrive, so each Read asks only for what remains. A request for 10
		/// that first gets 6 reads 4 more at offset 6. Hitting the end early trims the array to the
		/// bytes actually read.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] array = new byte[count];
			int total = 0;
			do
			{
				int read = this.stream.Read(array, total, count);
				if (read == 0)
				{
					break;
				}
				total += read;
				count -= read;
			}
			while (count > 0);
			if (total != array.Length)
			{
				byte[] shortened = new byte[total];
				Buffer.BlockCopy(array, 0, shortened, 0, total);
				array = shortened;
			}
			return array;
		}
	}

	/// <summary>
	/// Open addressing with linear probing over a power-of-two table, where the start slot is key
	/// &amp; (size − 1) and a null value marks an empty slot. Because empty slots hold key 0,
	/// Find(0) stopping at one returns null, the same as a miss.
	/// </summary>
	[DefaultMember("Item")]
	internal sealed class StringCache
	{
		private CacheEntry[] entries;
		private int count;

		public StringCache()
		{
			this.entries = new CacheEntry[16];
		}

		/// <summary>
		/// Doubles capacity and takes the smallest power of two from 16 that reaches it: 15 becomes
		/// 30, which gives 32 slots. If the doubling loop overflows, 16 slots are used.
		/// </summary>
		public StringCache(int capacity)
		{
			int size = 16;
			capacity <<= 1;
			while (size < capacity && size > 0)
			{
				size <<= 1;
			}
			if (size < 0)
			{
				size = 16;
			}
			this.entries = new CacheEntry[size];
		}

		public int GetCount()
		{
			return this.count;
		}

		/// <summary>
		/// Rehashes every entry into a table twice the size and recounts them. If the new size
		/// would overflow, the old table is kept.
		/// </summary>
		private void Grow()
		{
			CacheEntry[] oldEntries = this.entries;
			int oldSize = oldEntries.Length;
			int newSize = oldSize * 2;
			if (newSize <= 0)
			{
				return;
			}
			CacheEntry[] newEntries = new CacheEntry[newSize];
			int newCount = 0;
			for (int i = 0; i < oldSize; i++)
			{
				string text = oldEntries[i].value;
				if (text != null)
				{
					int key = oldEntries[i].key;
					int slot = key & newSize - 1;
					while (true)
					{
						if (newEntries[slot].value == null)
						{
							newEntries[slot].value = text;
							newEntries[slot].key = key;
							newCount++;
							break;
						}
						slot++;
						if (slot >= newSize)
						{
							slot = 0;
						}
					}
				}
			}
			this.entries = newEntries;
			this.count = newCount;
		}

		public string Find(int key)
		{
			CacheEntry[] table = this.entries;
			int size = table.Length;
			int slot = key & size - 1;
			string result = null;
			while (true)
			{
				if (table[slot].key == key)
				{
					result = table[slot].value;
					break;
				}
				if (table[slot].value == null)
				{
					break;
				}
				slot++;
				if (slot >= size)
				{
					slot = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// A matching key only has its value replaced, with no count change. A new key fills an
		/// empty slot, and the table grows once the count exceeds half the size: with 32 slots, the
		/// 17th new key doubles it to 64.
		/// </summary>
		public void Insert(int key, string text)
		{
			CacheEntry[] table = this.entries;
			int size = table.Length;
			int limit = size >> 1;
			int slot = key & size - 1;
			while (true)
			{
				int slotKey = table[slot].key;
				bool empty = table[slot].value == null;
				if (slotKey == key || empty)
				{
					table[slot].value = text;
					if (empty)
					{
						table[slot].key = key;
						this.count++;
						if (this.count > limit)
						{
							this.Grow();
						}
					}
					return;
				}
				slot++;
				if (slot >= size)
				{
					slot = 0;
				}
			}
		}

		internal struct CacheEntry
		{
			public int key;

			public string value;
		}
	}
}

/// <summary>
/// Reverses a byte-wise stream scramble in place and returns the same array; the key must hold at
/// least three bytes. previous starts as (length + 11) XOR (salt + 7). A linear congruential step
/// runs before each even index, and its bits 16–31 supply two masks: the low byte for the even
/// index, the high byte for the odd one. Each output byte is the input XOR salt XOR (previous + 3)
/// XOR mask, and previous becomes the input byte before it was overwritten.
/// </summary>
internal static class Scrambler
{
	public static byte[] Unscramble(byte[] sequence, byte[] data)
	{
		byte salt = sequence[1];
		int length = data.Length;
		byte previous = (byte)(length + 11 ^ salt + 7);
		uint state = (sequence[0] | (uint)sequence[2] << 8) + ((uint)previous << 3);
		ushort bits = 0;
		for (int i = 0; i < length; i++)
		{
			if ((i & 1) == 0)
			{
				state = state * 214013u + 2531011u;
				bits = (ushort)(state >> 16);
			}
			byte mask = (byte)bits;
			bits >>= 8;
			byte current = data[i];
			data[i] = (byte)(current ^ salt ^ previous + 3 ^ mask);
			previous = current;
		}
		return data;
	}
}
