/*
 * Command-line tool that builds a binary boot file from a target type, a bootloader hex file and
 * an application hex file. Both hex files are parsed as Intel HEX records: data (00), end (01) and
 * extended linear address (04). The bootloader bytes go into a RAM image and are written as
 * blocks, each with a 2-byte word address and a 2-byte length. The application bytes go into a
 * flash image, a CRC is computed over it and stored at the type's CRC address, and the image is
 * written as blocks with 4-byte addresses that skip erased 0xFFFF words. Each section ends with a
 * header that carries its lowest address and a zero length.
 */
using System;
using System.IO;

namespace ProcessBootImage
{
	/// <summary>
	/// Exit codes from Main; an unknown type also returns CANNOTCREATEFILE.
	/// </summary>
	enum ReturnValue
	{
		SUCCESS        = 0,
		USAGE          = 1,
		FILENOTFOUND   = 2,
		CANNOTCREATEFILE = 3,
	}
	class ProcessBootImage
	{
		static int Main(string[] args)
		{
			bool unsupported = true;
			uint crcValue;

			// For 2801 the flash image spans (0x3F6FFF - 0x3F4000) * 2 + 2 = 0x6000 bytes.
			Dsp[] DspSetup = new Dsp[13];
			for (int i = 0; i < DspSetup.Length; i++) {
				DspSetup[i] = new Dsp();
			}

			DspSetup[0].Initial("2801", 0x003F4000, 0x003F6FFF);
			DspSetup[1].Initial("28015", 0x003F4000, 0x003F6FFF);
			DspSetup[2].Initial("28016", 0x003F4000, 0x003F6FFF);
			DspSetup[3].Initial("2802", 0x003F0000, 0x003F5FFF);
			DspSetup[4].Initial("2806", 0x003F0000, 0x003F5FFF);
			DspSetup[5].Initial("2808", 0x003E8000, 0x003F3FFF);
			DspSetup[6].Initial("28030", 0x003F4000, 0x003F6FFF);
			DspSetup[7].Initial("28031", 0x003E0000, 0x003F6FFF);
			DspSetup[8].Initial("28032", 0x003F0000, 0x003F6FFF);
			DspSetup[9].Initial("28033", 0x003F0000, 0x003F6FFF);
			DspSetup[10].Initial("28034", 0x003E8000, 0x003F5FFF);
			DspSetup[11].Initial("28035", 0x003E8000, 0x003F5FFF);
			DspSetup[12].Initial("28033_2", 0x003F0000, 0x003F5FFF);

			Dsp cur_dspsetup = new Dsp();

			// The type in args[0] is checked before the argument count, so a single argument still
			// reports an unsupported type.
			if (args.Length == 0)
			{
				Console.Error.WriteLine("Usage:  ProcessBootImage 2801 bootloader.hex application.hex processed.bin");
				return (int) ReturnValue.USAGE;
			}

			// Matching ignores case, and the first matching entry is used.
			for (uint i = 0; i < DspSetup.Length; i++) {
				if (args[0].Equals(DspSetup[i].TypeName, StringComparison.OrdinalIgnoreCase)) {
					cur_dspsetup = DspSetup[i];
					unsupported = false;
					break;
				}
			}

			if (unsupported)
			{
				Console.Error.WriteLine("Sorry,this version does not support {0} conversion", args[0]);
				return (int) ReturnValue.CANNOTCREATEFILE;
			}

			if (args.Length != 4)
			{
				Console.Error.WriteLine("Usage:  ProcessBootImage 2801 bootloader.hex application.hex processed.bin");
				return (int) ReturnValue.USAGE;
			}

			if (! File.Exists(args[1]))
			{
				Console.Error.WriteLine("bootloader hex file {0} not found", args[1]);
				return (int) ReturnValue.FILENOTFOUND;
			}

			if (! File.Exists(args[2]))
			{
				Console.Error.WriteLine("application hex file {0} not found", args[2]);
				return (int) ReturnValue.FILENOTFOUND;
			}

			try
			{
				// The output file is created or truncated before either hex file is read.
				using (BinaryWriter writer = new BinaryWriter(File.Open(args[3], FileMode.Create)))
				{
					//
					//  load bootloader image into flash-as-RAM
					//
                RAMImageBuffer RAMImageData = new RAMImageBuffer(0);

					using(StreamReader bootread = new StreamReader(args[1]))
					{
						string     inline;
						Hex4       len  = new Hex4(0);
						Hex4       upper = new Hex4(0);
						Hex4       addr = new Hex4(0);
						Hex4       work = new Hex4(0);

						while (null != (inline = bootread.ReadLine()))
						{
							// Lines shorter than a minimal record, or not starting with ':', are
							// skipped.
							if (inline.Length < 11) continue;
							if (inline.Substring(0,1) != ":") continue;

							len.FromString(inline.Substring(1,2));
							addr.FromString(inline.Substring(3,4));

							if (inline.Substring(7,2) == "00")
							{    // data
								for (uint i = 0; i < len.value; i++)
								{
									work.FromString(inline.Substring(9 + 2*(int)i, 2));
									// The byte address is the upper 16 bits from the last 04
									// record plus the record address, which advances per byte;
									// upper 0x0001 with address 0x0000 gives 0x10000.
									RAMImageData.Insert((upper.value << 16) + addr.value++, (byte) work.value);
								}
							}
							else if (inline.Substring(7,2) == "01" && inline.Length == 11)
							{    // end
								// The end record counts only when the line is exactly 11
								// characters long.
								break;
							}
							else if (inline.Substring(7,2) == "04" && inline.Length == 15)
							{    // Extended Linear address
								upper.FromString(inline.Substring(9,4));
							}
						}
					}

					//
					//  Stream out the RAM image
					//
					uint start = RAMImageData.MinRAMAddress;
					// If nothing was inserted, Min is above Max and no block is written.
					while (start <= RAMImageData.MaxRAMAddress)
					{
						var length = RAMImageData.MaxRAMAddress - start + 1;
						// Blocks are capped at 256 bytes. A tail shorter than 10 bytes is padded
						// with 0xFF to 10 bytes, and an odd length is rounded up to whole words.
						if (length > 256) length = 256;

						else if (length < 10)
						{
							var fill = 10 - length;
							for (var i = 0; i < fill; i++)             // pad with 0xFF
							{
								RAMImageData.Buffer[(RAMImageData.MaxRAMAddress - 0x00010000 + 1) + i] = 0xFF;
							}
							length = 10;
						}
						else if ((length & 0x01) == 1)
						{
							length++;
						}

						// These two bytes hold the word address (start >> 1), high byte first;
						// start 0x10000 gives 0x80 then 0x00.
						writer.Write((byte) (start >> 9));
						writer.Write((byte) (start >> 1));
						writer.Write((byte) (length >> 8));
						writer.Write((byte) length);

						while (length-- != 0) writer.Write(RAMImageData.Buffer[start++ - (0x00010000)]);
					}

					// A zero-length header with the lowest address closes the bootloader section.
					writer.Write((byte) (RAMImageData.MinRAMAddress >> 9));
					writer.Write((byte) (RAMImageData.MinRAMAddress >> 1));
					writer.Write((byte) 0x00);
					writer.Write((byte) 0x00);

					//
					//  load application image into flash
					//
                FlashImageBuffer FlashImageData = new FlashImageBuffer(
				      (cur_dspsetup.App_Crc_Address
				       - cur_dspsetup.App_Entry_Address + 2), 0xFFFF);

					// The flash image covers the entry address through the two CRC bytes and is
					// prefilled with 0xFFFF.
					using(StreamReader appread = new StreamReader(args[2]))
					{
						string     inline;
						Hex4       len  = new Hex4(0);
						Hex4       upper = new Hex4(0);
						Hex4       addr = new Hex4(0);
						Hex4       work = new Hex4(0);

						while (null != (inline = appread.ReadLine()))
						{
							if (inline.Length < 11) continue;
							if (inline.Substring(0,1) != ":") continue;

							len.FromString(inline.Substring(1,2));
							addr.FromString(inline.Substring(3,4));

							if (inline.Substring(7,2) == "00")
							{    // data
								for (uint i = 0; i < len.value; i++)
								{
									work.FromString(inline.Substring(9 + 2*(int)i, 2));
									// Bytes outside the flash image's range are dropped.
									FlashImageData.DspInsert((upper.value << 16) + addr.value++, (byte) work.value, cur_dspsetup.App_Entry_Address);
								}
							}
							else if (inline.Substring(7,2) == "01" && inline.Length == 11)
							{    // end
								break;
							}
							else if (inline.Substring(7,2) == "04" && inline.Length == 15)
							{    // Extended Linear address
								upper.FromString(inline.Substring(9,4));
							}
						}
					}

					//
					// compute and insert crc at end of application image
					//
					CRC16 crc = new CRC16(0);

					// Words are fed from the entry address up to, but not including, the CRC
					// address; unwritten words are included as 0xFFFF.
					for (start  = cur_dspsetup.App_Entry_Address;
					     start < cur_dspsetup.App_Crc_Address; start+=2)
					{
						crc.Update(FlashImageData.DspWordAt(start, cur_dspsetup.App_Entry_Address));
					}

					// The CRC is stored low byte first, and inserting it extends MaxFlashAddress
					// to cover it.
					FlashImageData.DspInsert(cur_dspsetup.App_Crc_Address, (byte) (crc.value), cur_dspsetup.App_Entry_Address);
					FlashImageData.DspInsert(cur_dspsetup.App_Crc_Address + 1, (byte) (crc.value >> 8), cur_dspsetup.App_Entry_Address);
					crcValue = crc.value;

				//  16 bit compare to skip erased words
				start = FlashImageData.MinFlashAddress;
				// Erased words are skipped two bytes at a time until the first non-0xFFFF word.
				while ( start <= FlashImageData.MaxFlashAddress )
				  {
					if (FlashImageData.DspWordAt(start, cur_dspsetup.App_Entry_Address) == 0xFFFF)
					{
					  if ((start += 2) <= FlashImageData.MaxFlashAddress) continue;
					}
					if (start > FlashImageData.MaxFlashAddress) break;

					//Set the send size limit 256 bytes and padding 1 byte
					uint length    = FlashImageData.MaxFlashAddress - start + 1;
					// Blocks are capped at 256 bytes, and an odd length is rounded up to whole
					// words.
					if(length > 256) length=256;
					else if((length & 0x01)==1) length++;

					// Length of data which will be sent
					uint end       = start+length;

					// Find tail, Not include from 0xFFFF series
					for (  ; end > start; end-=2)
					{
					  // Trailing erased words are trimmed; with start 0x100, length 8 and a last
					  // word of 0xFFFF, end becomes 0x106 and length 6.
					  if (FlashImageData.DspWordAt(end-2, cur_dspsetup.App_Entry_Address) != 0xFFFF) break;
					}
					length    = end-start;

					// Send new Address
					writer.Write((byte) (start >> 25));
					// Together with the preceding byte this writes the 32-bit word address, high
					// byte first.
					writer.Write((byte) (start >> 17));
					writer.Write((byte) (start >> 9 ));
					writer.Write((byte) (start >> 1 ));

					// short block before the CRC address is padded to 10 bytes
					if (length < 10 && start < cur_dspsetup.App_Crc_Address)
					{
						// A short block ahead of the CRC address declares length 10, sends its
						// data, then adds 0xFF bytes to fill.
						uint i =10;
						writer.Write((byte) (i >> 8));
						writer.Write((byte)  i     );

						//  Pad with 0xFF to make length = 10
						i = 10-length;

						while(length-- != 0) writer.Write(FlashImageData.Buffer[start++ - cur_dspsetup.App_Entry_Address]);

						for (int j = 0; j<i; j++) writer.Write(((byte) 0xFF));
					}
					else
					{
						// Longer blocks, and blocks at or past the CRC address, are sent with
						// their real length.
						writer.Write((byte) (length >> 8));
						writer.Write((byte)  length     );
						while(length-- != 0) writer.Write(FlashImageData.Buffer[start++ - cur_dspsetup.App_Entry_Address]);
					}

					// start now points past the bytes written, so the loop ends after the last
					// data.
					if (start > FlashImageData.MaxFlashAddress) break;
				  }
				// A zero-length header with the lowest flash address closes the application
				// section.
				writer.Write((byte) (FlashImageData.MinFlashAddress >> 25));
				writer.Write((byte) (FlashImageData.MinFlashAddress >> 17));
				writer.Write((byte) (FlashImageData.MinFlashAddress >> 9 ));
				writer.Write((byte) (FlashImageData.MinFlashAddress >> 1 ));

				writer.Write((byte) 0x00);
				writer.Write((byte) 0x00);
				}

				// The CRC is shown low byte first, in the same order it was stored.
				Console.Error.WriteLine("{0} was Successfully created ---DSP Type is {1} (CRC:0x{2})", args[3],cur_dspsetup.TypeName,
					((byte)crcValue).ToString("X2")+((byte)(crcValue>>8)).ToString("X2"));
				return (int) ReturnValue.SUCCESS;

			}
			catch (Exception e)
			{
				// Any exception, including a failure to read a hex file, is reported here.
				Console.Error.WriteLine("Unable to create processed binary file {0}", args[3]);
				Console.Error.WriteLine(e.Message);
				return (int) ReturnValue.CANNOTCREATEFILE;
			}
		}
	}
}
