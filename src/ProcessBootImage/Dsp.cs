/*
 * Holds the in-memory images and helpers that build the boot file. Dsp records one target type's
 * application entry and CRC addresses, Hex4 turns hex-digit text into numbers, RAMImageBuffer
 * collects the bootloader bytes in one fixed 8 KiB window, and FlashImageBuffer collects the
 * application bytes from the entry address onward. Both buffers track the lowest and highest
 * address written so that the caller emits only that span.
 */
using System;

namespace ProcessBootImage
{
	class Dsp
	{
		public string TypeName;
		public uint   App_Entry_Address;
		public uint   App_Crc_Address;

		/// <summary>
		/// Both addresses are stored doubled to match the byte addresses parsed from the hex files,
		/// e.g. 0x003F4000 becomes 0x007E8000.
		/// </summary>
		public void Initial(string typename, uint entryaddress, uint crcaddress)
		{
			TypeName    = typename;
			App_Entry_Address = entryaddress * 2;
			App_Crc_Address   = crcaddress * 2;
		}
	}

	// this class is for 16 bit hex numbers
	class Hex4
	{
		public uint value;

		/// <summary>
		/// Reads digits case-insensitively and stops at the first non-hex character, keeping the
		/// value built so far; an empty string gives 0.
		/// </summary>
		public void FromString(string s)
		{
			int c;
			s = s.ToUpper();
			value = 0;

			for (int i = 0; i < s.Length; i++)
			{
				if ((c = "0123456789ABCDEF".IndexOf(s.Substring(i,1))) < 0) return;

				value = value * 16 + (uint) c;
			}
		}

		public Hex4(string s)
		{
			FromString(s);
		}

		public Hex4(uint u)
		{
			value = u;
		}
	}

	class RAMImageBuffer
	{
		public byte[]   Buffer = new byte[8 * 1024];
		public uint     MinRAMAddress;
		public uint     MaxRAMAddress;

		/// <summary>
		/// Accepts only 0x10000 up to 0x11FFF, which maps to buffer offsets 0 to 0x1FFF; other
		/// bytes are dropped without error.
		/// </summary>
		public void     Insert(uint addr, byte b)
		{
			if ((addr >= (2 * 0x8000)) && (addr < (2 * (0x8000 + 0x1000))))
			{
				if (addr < MinRAMAddress) MinRAMAddress = addr;
				if (addr > MaxRAMAddress) MaxRAMAddress = addr;

				Buffer[addr - (0x10000)] = b;
			}
		}

		/// <summary>
		/// Each 16-bit fill word is written high byte first; Min starting above Max marks an empty
		/// image.
		/// </summary>
		public RAMImageBuffer(ushort fill)
		{
			uint i = 0;

			while (i < Buffer.Length)
			{
				Buffer[i++] = (byte) (fill >> 8);
				Buffer[i++] = (byte) fill;
			}

			MinRAMAddress = UInt32.MaxValue;
			MaxRAMAddress = 0;
		}
	}

	class FlashImageBuffer
	{
		public byte[]   Buffer = new byte[56 * 1024 * 2];
		public Dsp      DspSetup = new Dsp();
		public uint     MinFlashAddress;
		public uint     MaxFlashAddress;
		         uint   Size;

		/// <summary>
		/// Bytes outside [entry, entry + Size) are dropped.
		/// </summary>
		public void DspInsert(uint addr, byte b, uint entry)
		{

	      DspSetup.App_Entry_Address = entry;

	      if ((addr >= DspSetup.App_Entry_Address)
	       && (addr <  (DspSetup.App_Entry_Address + Size)))
	      {
			  if (addr < MinFlashAddress) MinFlashAddress = addr;
			  if (addr > MaxFlashAddress) MaxFlashAddress = addr;

 	          Buffer[addr - DspSetup.App_Entry_Address] = b;
	      }
		}

		public FlashImageBuffer(uint size, ushort fill)
		{
			Size = size;
			// The buffer grows only when the image is larger than the default.
			if (Size > Buffer.Length) Buffer = new byte[Size];
			uint i = 0;

			while (i < Size)
			{
				Buffer[i++] = (byte) (fill >> 8);
				Buffer[i++] = (byte) fill;
			}

			MinFlashAddress = UInt32.MaxValue;
			MaxFlashAddress = 0;
		}

		/// <summary>
		/// Combines two bytes high byte first; outside the range it returns 0xFFFF, the same value
		/// as unwritten fill.
		/// </summary>
		public uint DspWordAt(uint addr, uint entry)
		{
	      DspSetup.App_Entry_Address = entry;

	      if ((addr >= DspSetup.App_Entry_Address)
	       && (addr <  (DspSetup.App_Entry_Address + Size)))
	      {
		      return ((((uint) Buffer[addr - DspSetup.App_Entry_Address]) << 8)
		            + (  (uint) Buffer[addr - DspSetup.App_Entry_Address + 1]));
	      }
	      else
	      {
		      return 0xFFFF;
		  }
		}
	}
}
